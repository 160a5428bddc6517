// Stand-in only: the phone's console, and the app's start command. It starts the app on a new
// device, prints the top screen and takes the user's input until "quit" or the end of the input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Android.Device
{
    internal static class Program
    {
        private const string Help = @"type <Field> <text>       type into a field
tap <Command>|<tab>       tap a command or a bottom tab
row <List> <n>            tap row n of a list
scroll <List>             scroll a list to its end
answer <answer> [<text>]  answer the prompt, typing the text into its field first
back                      the back key
offline | online          switch the device's network
(empty line)              show the screen again once the app is idle
help | quit
Names are paths: Field, List.2.Command.";

        private static async Task Main()
        {
            var device = new Device();
            // The console phone keeps its preferences (server address, sign-in, language) between runs.
            DeviceScreen.DataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrilaVikDevice");
            var shown = new int[4];
            await Act(device.Start);
            Print(device, shown);
            for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
            {
                var words = line.Split(' ', 2);
                var rest = words.Length > 1 ? words[1] : string.Empty;
                var parts = rest.Split(' ', 2);
                switch (words[0])
                {
                    case "type":
                        await Act(() => device.Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty));
                        break;
                    case "tap":
                        await Act(() => device.Tap(rest));
                        break;
                    case "row":
                        await Act(() => device.TapRow(parts[0], int.Parse(parts[1])));
                        break;
                    case "scroll":
                        await Act(() => device.Scroll(rest));
                        break;
                    case "answer":
                        var whole = device.Prompt?.Choices.Any(choice => string.Equals(choice, rest, StringComparison.OrdinalIgnoreCase)) == true;
                        await Act(() => whole ? device.Answer(rest) : device.Answer(parts[0], parts.Length > 1 ? parts[1] : null));
                        break;
                    case "back":
                        await Act(device.Back);
                        break;
                    case "offline":
                    case "online":
                        device.IsOnline = words[0] == "online";
                        break;
                    case "":
                        await Act(device.WaitUntilIdle);
                        break;
                    default:
                        Console.WriteLine(Help);
                        Console.Write("> ");
                        continue;
                }

                Print(device, shown);
            }
        }

        private static async Task Act(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception exception)
            {
                Console.WriteLine($"! {exception.Message}");
            }
        }

        /// <summary>
        /// The screen, then what appeared since the last print: toasts, opened URLs, error log lines
        /// and traces.
        /// </summary>
        private static void Print(Device device, int[] shown)
        {
            Console.WriteLine(device.Screen());
            Print("toast", DeviceScreen.Toasts, ref shown[0]);
            Print("opened", DeviceScreen.OpenedUrls, ref shown[1]);
            Print("log", DeviceScreen.Logcat.Where(line => line.StartsWith("E/")).ToList(), ref shown[2]);
            Print("trace", device.Traces, ref shown[3]);
            Console.Write("> ");
        }

        private static void Print(string label, IReadOnlyList<string> lines, ref int shown)
        {
            foreach (var line in lines.Skip(shown))
            {
                Console.WriteLine($"{label}: {line}");
            }

            shown = lines.Count;
        }
    }
}
