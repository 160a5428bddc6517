/*
 * Starts the server as a separate dotnet process on a free loopback port, connects the app's
 * client, authentication and data services to it, and blocks until it answers. The process's
 * output lines are gathered under a lock as they arrive, so tests can read what the server
 * printed, such as verification codes. Storage and Tracking are in-memory versions of the app's
 * interfaces that the services are given. Disposing kills the process and its children and waits
 * for them to exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using MvvmCross.Plugin.Messenger;
using PrilaVik.Mobile.API.Services;
using PrilaVik.Mobile.API.Services.Interfaces;

namespace PrilaVik.Tests.Server
{
    /// <summary>
    /// Runs the built stubs/Server on 127.0.0.1 at a free port with the given settings, and the
    /// app's services against it. Disposing stops the server.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly Process process;
        private readonly List<string> output = new List<string>();

        public TestServer(params string[] settings)
        {
            // Port 0 makes the system choose a free port. The listener is stopped so the server
            // can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // The server is built beside the tests, in the same configuration.
            var bin = new DirectoryInfo(AppContext.BaseDirectory);
            // The last two folders of the test output are reused for the server's build. For
            // example, if the tests run from bin/Debug/X, the server is looked for under
            // stubs/Server/bin/Debug/X.
            var dll = Path.Combine(bin.FullName, "../../../../../stubs/Server/bin", bin.Parent.Name, bin.Name, "Server.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // Extra settings follow the port as name and value pairs, such as "--CodeLifetime" and
            // "00:00:02".
            foreach (var argument in new[] { dll, "--Port", port.ToString() }.Concat(settings))
            {
                start.ArgumentList.Add(argument);
            }
            process = Process.Start(start);
            // The handler runs on another thread, and the last event carries null, which Output
            // filters out.
            process.OutputDataReceived += (sender, e) => { lock (output) output.Add(e.Data); };
            process.BeginOutputReadLine();

            // Storage, Tracking and Messenger are property initialisers, so they already exist
            // when this constructor body runs.
            Client = new IscClientService(Storage) { Host = "127.0.0.1:" + port };
            Authentication = new AuthenticationService(Client, null, Tracking, null, Messenger);
            Data = new BrilanixService(Client, null, Tracking, null, new AccessTokenService(Client, null, Tracking, null, Authentication));

            using var http = new HttpClient();
            // The loop retries every 200 ms, about 20 seconds at most, while the process is alive.
            // After that, or if the process exits, the request error propagates.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    http.GetStringAsync(Client.Url + "api/settings").GetAwaiter().GetResult();
                    break;
                }
                catch (HttpRequestException) when (tries < 100 && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public Storage Storage { get; } = new Storage();
        public Tracking Tracking { get; } = new Tracking();
        public MvxMessengerHub Messenger { get; } = new MvxMessengerHub();
        public IscClientService Client { get; }
        public AuthenticationService Authentication { get; }
        public BrilanixService Data { get; }

        /// <summary>
        /// The last verification code the server printed for the number.
        /// </summary>
        public string CodeSentTo(string mobile) => Output.Last(line => line.StartsWith($"Verification code for {mobile} ")).Split(' ').Last();

        /// <summary>
        /// The lines the server has printed so far.
        /// </summary>
        public IReadOnlyList<string> Output
        {
            get
            {
                lock (output)
                {
                    // The copy is taken under the lock, so callers can read it while output keeps
                    // arriving.
                    return output.Where(line => line != null).ToList();
                }
            }
        }

        public void Dispose()
        {
            // Passing true also kills the process's child processes.
            process.Kill(true);
            process.WaitForExit();
        }
    }

    public class Storage : ISecureStorageService
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// A key that was never saved loads as null.
        /// </summary>
        public string Load(string key) => values.TryGetValue(key, out var value) ? value : null;

        public void Save(string key, string value) => values[key] = value;

        public void ClearAll() => values.Clear();
    }

    public class Tracking : ITrackingService
    {
        /// <summary>
        /// Each exception the services report is kept here in order.
        /// </summary>
        public List<Exception> Exceptions { get; } = new List<Exception>();

        public void TrackEvent(AnalyticsEvent analyticsEvent) { }

        public void TrackException(Exception exception, IDictionary<string, string> properties = null) => Exceptions.Add(exception);
    }
}
