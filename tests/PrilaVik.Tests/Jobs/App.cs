using System;
using System.Threading.Tasks;
using Android.Device;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Tests.Server;

namespace PrilaVik.Tests.Jobs
{
    /// <summary>
    /// A fresh phone whose app was started and given the address of a fresh server stand-in, as a
    /// user does at first run; disposing stops the server.
    /// </summary>
    public sealed class App : IDisposable
    {
        public const string Mobile = "0901234567";
        public const string Password = "secret1";

        private App(string[] serverSettings)
        {
            Server = new TestServer(serverSettings);
        }

        public TestServer Server { get; }
        public Device Device { get; } = new Device();

        /// <summary>
        /// The address the user types at first run.
        /// </summary>
        public string Address => Server.Client.Url.AbsoluteUri;

        /// <summary>
        /// Starts the app, enters the server's address on the launch screen and, when asked, signs in
        /// with the sample customer.
        /// </summary>
        public static async Task<App> Start(bool signIn = false, params string[] serverSettings)
        {
            var app = new App(serverSettings);
            try
            {
                await app.Device.Start();
                await app.Device.Tap("SignInCommand");
                await app.Device.Answer("0", app.Address);
                await app.Until(() => app.Device.ViewModel is SignInViewModel);
                if (signIn)
                {
                    await app.SignIn(Mobile, Password);
                }

                return app;
            }
            catch
            {
                app.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Fills the sign-in form and taps its button.
        /// </summary>
        public async Task SignIn(string mobile, string password)
        {
            await Device.Type("UserName", mobile);
            await Device.Type("Password", password);
            await Device.Tap("SignInCommand");
        }

        /// <summary>
        /// Waits, up to ten seconds, until the app shows what the condition looks for.
        /// </summary>
        public async Task Until(Func<bool> condition)
        {
            for (var tries = 0; !condition() && tries < 100; tries++)
            {
                await Task.Delay(100);
                await Device.WaitUntilIdle();
            }

            Assert.True(condition(), Device.Screen() + string.Join("\n", DeviceScreen.Logcat) + string.Join("\n", Device.Traces));
        }

        public void Dispose() => Server.Dispose();
    }
}
