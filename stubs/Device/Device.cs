// Stand-in only (no Android counterpart): the phone's part that its user plays, for the device
// program and the tests: it starts the app, reads the top screen as text and acts on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using Android.Views;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using PrilaVik.Mobile.Droid;
using Splat;
using Activity = Android.App.Activity;

namespace Android.Device
{
    /// <summary>
    /// A phone with the app on it. Start opens the app as Android does; Screen reads the top screen
    /// (its activity and top fragment, their view models' values, lists and commands, the bottom
    /// tabs and the prompts); the actions work as the user's hand would, on the main thread, and
    /// each returns once the app is idle. Names on screen are paths: property names and list
    /// positions joined by dots ("DataSource.0.ActionsSectionList"), looked for in the fragment's
    /// view model, then the activity's.
    /// </summary>
    public sealed class Device
    {
        private const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase;
        private static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        private static readonly Requests requests = new Requests();
        private static readonly TraceLines traces = new TraceLines();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));

        static Device()
        {
            Trace.Listeners.Add(traces);
        }

        /// <summary>
        /// A new phone: an empty screen, no stored preferences, on-line, and a new folder for the
        /// app's files.
        /// </summary>
        public Device()
        {
            DeviceScreen.Reset();
            traces.Clear();
        }

        public Activity Activity => DeviceScreen.TopActivity;

        /// <summary>
        /// The fragment last shown in the top activity.
        /// </summary>
        public Fragment Fragment => (Activity as FragmentActivity)?.SupportFragmentManager.Fragments.LastOrDefault();

        /// <summary>
        /// The view model of the fragment, else of the activity.
        /// </summary>
        public IMvxViewModel ViewModel => ViewModels.FirstOrDefault();

        /// <summary>
        /// The oldest prompt waiting for an answer (the loading indicator waits for none).
        /// </summary>
        public IDevicePrompt Prompt => DeviceScreen.Prompts.FirstOrDefault(prompt => prompt.Choices.Count > 0);

        public bool IsOnline
        {
            get => DeviceScreen.IsOnline;
            set => DeviceScreen.IsOnline = value;
        }

        /// <summary>
        /// The warnings and errors traced (such as MvvmCross's binding failures and failed async
        /// commands) since the device was made.
        /// </summary>
        public IReadOnlyList<string> Traces => traces.Lines;

        private IEnumerable<IMvxViewModel> ViewModels => new object[] { Fragment, Activity }.OfType<IMvxView>()
            .Select(view => view.ViewModel).Where(viewModel => viewModel != null).Distinct();

        private BottomNavigationView Tabs => Views(Activity?.Window.DecorView).OfType<BottomNavigationView>().FirstOrDefault();

        /// <summary>
        /// Opens the app as Android does (its application class, then its launcher activity), with
        /// the app's cache files in this phone's folder.
        /// </summary>
        public Task Start()
        {
            _ = BlobCache.ApplicationName;
            Locator.CurrentMutable.RegisterConstant(new AppFiles(folder), typeof(IFilesystemProvider));
            return Act(() =>
            {
                DeviceScreen.StartApp(typeof(MainApplication).Assembly);
                return null;
            });
        }

        /// <summary>
        /// The top screen as text: the activity and fragment, each view model with its values,
        /// commands, app objects and lists, then the bottom tabs and the prompts.
        /// </summary>
        public string Screen()
        {
            var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            var text = new StringBuilder().AppendLine(string.Join(" > ", new object[] { Activity, Fragment }.Where(view => view != null).Select(view => view.GetType().Name)));
            foreach (var viewModel in ViewModels)
            {
                text.AppendLine(viewModel.GetType().Name);
                Write(text, viewModel, "  ", 0, 0, false, seen);
            }

            var tabs = Tabs;
            if (tabs != null)
            {
                text.AppendLine("tabs: " + string.Join(" | ", Items(tabs.Menu).Select(item => item.IsChecked ? $"[{item}]" : item.ToString())));
            }

            foreach (var prompt in DeviceScreen.Prompts)
            {
                text.AppendLine(prompt.Choices.Count == 0 ? "loading" : "prompt: " + string.Join(": ", new[] { prompt.Title, prompt.Message }.Where(part => !string.IsNullOrEmpty(part))));
                if (prompt.Input != null)
                {
                    text.AppendLine($"  field: {Show(prompt.Input.Text)} {prompt.Input.Hint}".TrimEnd());
                }

                if (prompt.Choices.Count > 0)
                {
                    text.AppendLine("  answers: " + string.Join(" | ", prompt.Choices));
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// Types into a field: sets the view model's property, which its binding shows in the view.
        /// </summary>
        public Task Type(string field, string text) => Act(() =>
        {
            var (owner, property) = Find(field);
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(owner, type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            return null;
        });

        /// <summary>
        /// Taps the bottom tab of this title, or else runs the command of this name; a disabled
        /// command is not run. An async command's failure is thrown.
        /// </summary>
        public Task Tap(string name) => Act(() =>
        {
            var tabs = Tabs;
            var tab = tabs == null ? null : Items(tabs.Menu).FirstOrDefault(item => string.Equals(item.ToString(), name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (tab != null)
            {
                tabs.SelectedItemId = tab.ItemId;
                return null;
            }

            var (owner, property) = Find(name);
            var command = property.GetValue(owner) as ICommand ?? throw new ArgumentException($"{name} is not a command");
            if (!command.CanExecute(null))
            {
                throw new InvalidOperationException($"{name} is disabled");
            }

            if (command is IMvxAsyncCommand asyncCommand)
            {
                return asyncCommand.ExecuteAsync();
            }

            command.Execute(null);
            return null;
        });

        /// <summary>
        /// Taps the row at this position of a list, in the list view that shows it: the row's own
        /// click handler if it has one, else the list's item click.
        /// </summary>
        public Task TapRow(string list, int position) => Act(() =>
        {
            var (listView, shown) = Shown(list, position);
            var row = listView.GetChildAt(shown);
            var clickable = Views(row).FirstOrDefault(view => view.HasOnClickListeners);
            if (clickable != null)
            {
                clickable.PerformClick();
            }
            else
            {
                listView.PerformItemClick(row, shown, shown);
            }

            return null;
        });

        /// <summary>
        /// Scrolls the list view that shows the list to its last row.
        /// </summary>
        public Task Scroll(string list) => Act(() =>
        {
            var listView = Shown(list, ((IEnumerable)Value(list)).Cast<object>().Count() - 1).ListView;
            listView.SmoothScrollToPosition(listView.ChildCount - 1);
            return null;
        });

        /// <summary>
        /// Answers the oldest prompt with the choice of this title or number, typing the text into
        /// its field first when one is given.
        /// </summary>
        public Task Answer(string choice, string text = null) => Act(() =>
        {
            var prompt = Prompt ?? throw new InvalidOperationException("No prompt is waiting for an answer");
            if (text != null)
            {
                (prompt.Input ?? throw new InvalidOperationException("The prompt has no field")).Text = text;
            }

            var index = int.TryParse(choice, out var number) ? number
                : prompt.Choices.ToList().FindIndex(title => string.Equals(title, choice.Trim(), StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index >= prompt.Choices.Count)
            {
                throw new ArgumentException($"The prompt has no answer {choice}");
            }

            prompt.Answer(index);
            return null;
        });

        /// <summary>
        /// The back key: it dismisses the prompt waiting for an answer, else the top activity goes back.
        /// </summary>
        public Task Back() => Act(() =>
        {
            if (Prompt != null)
            {
                Prompt.Answer(-1);
            }
            else
            {
                Activity?.OnBackPressed();
            }

            return null;
        });

        /// <summary>
        /// Waits until the app is idle: no request to a server in flight, nothing to run on the main
        /// thread, no screen being opened (unless a prompt waits for an answer) and the screen
        /// unchanged for a moment.
        /// </summary>
        public Task WaitUntilIdle() => WaitUntilIdle(null);

        /// <summary>
        /// Waits until the app is idle, or throws the work's failure as soon as it fails.
        /// </summary>
        private async Task WaitUntilIdle(Task work)
        {
            string last = null;
            var waited = Stopwatch.StartNew();
            var steady = Stopwatch.StartNew();
            while (true)
            {
                if (work?.IsFaulted == true)
                {
                    await work;
                }

                string now;
                try
                {
                    now = $"{requests.InFlight} {DeviceScreen.Toasts.Count} {DeviceScreen.OpenedUrls.Count}\n{Screen()}";
                }
                catch (InvalidOperationException)
                {
                    // A list changed while it was read.
                    now = null;
                }

                if (now == null || now != last || requests.InFlight > 0 || !DeviceScreen.IsMainThreadIdle || MvxNavigationService.Showing > 0 && Prompt == null)
                {
                    last = now;
                    steady.Restart();
                }
                else if (steady.Elapsed >= Settle)
                {
                    return;
                }

                if (waited.Elapsed > Timeout)
                {
                    throw new TimeoutException($"The app is still busy:\n{last}");
                }

                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Does the user's action on the main thread, then waits until the app is idle, or throws the
        /// failure of the work the action started.
        /// </summary>
        private Task Act(Func<Task> action) => WaitUntilIdle(DeviceScreen.OnMainThread(action));

        /// <summary>
        /// The property a path names, in the first view model on screen that has it.
        /// </summary>
        private (object Owner, PropertyInfo Property) Find(string path)
        {
            var steps = path.Trim().Split('.');
            foreach (var viewModel in ViewModels)
            {
                var owner = steps.Take(steps.Length - 1).Aggregate((object)viewModel, (current, step) => current == null ? null
                    : int.TryParse(step, out var index) ? (current as IEnumerable)?.Cast<object>().ElementAtOrDefault(index)
                    : Property(current.GetType(), step)?.GetValue(current));
                var property = owner == null ? null : Property(owner.GetType(), steps.Last());
                if (property != null)
                {
                    return (owner, property);
                }
            }

            throw new ArgumentException($"Nothing on screen is called {path}");
        }

        private object Value(string path)
        {
            var (owner, property) = Find(path);
            return property.GetValue(owner);
        }

        /// <summary>
        /// The list view on screen that shows the list's item at this position, and where it shows it.
        /// </summary>
        private (MvxListView ListView, int Position) Shown(string list, int position)
        {
            var item = ((IEnumerable)Value(list)).Cast<object>().ElementAt(position);
            foreach (var listView in Views(Activity?.Window.DecorView).OfType<MvxListView>())
            {
                var shown = listView.ItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
                if (shown >= 0)
                {
                    return (listView, shown);
                }
            }

            throw new InvalidOperationException($"No list on screen shows {list}");
        }

        /// <summary>
        /// The view and the views inside it that are not gone, depth first.
        /// </summary>
        private static IEnumerable<View> Views(View view)
        {
            if (view == null || view.Visibility == ViewStates.Gone)
            {
                yield break;
            }

            yield return view;
            for (var index = 0; index < ((view as ViewGroup)?.ChildCount ?? 0); index++)
            {
                foreach (var child in Views(((ViewGroup)view).GetChildAt(index)))
                {
                    yield return child;
                }
            }
        }

        private static IEnumerable<IMenuItem> Items(IMenu menu) => Enumerable.Range(0, menu.Size()).Select(menu.GetItem);

        /// <summary>
        /// The public property of that name declared nearest to the type.
        /// </summary>
        private static PropertyInfo Property(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, Declared);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the app's public properties of the object: its values (on one line for a list
        /// row) and commands, then below them the view model's app objects and the lists, two
        /// lists deep (so the cells of an app object's sections too); an app object written before
        /// is only named.
        /// </summary>
        private static void Write(StringBuilder text, object source, string indent, int depth, int lists, bool row, HashSet<object> seen)
        {
            seen.Add(source);
            var values = new List<string>();
            var commands = new List<string>();
            var below = new StringBuilder();
            foreach (var property in Members(source.GetType()))
            {
                object value;
                try
                {
                    value = property.GetValue(source);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }

                if (value is ICommand command)
                {
                    commands.Add(command.CanExecute(null) ? property.Name : property.Name + " (disabled)");
                }
                else if (IsSimple(property.PropertyType))
                {
                    values.Add($"{property.Name}: {Show(value)}");
                }
                else if (value is IEnumerable list && lists < 2)
                {
                    var items = list.Cast<object>().ToList();
                    below.AppendLine($"{indent}{property.Name} ({items.Count})");
                    for (var index = 0; index < items.Count; index++)
                    {
                        below.Append($"{indent}  {index}:");
                        if (IsApp(items[index]))
                        {
                            Write(below, items[index], indent + "    ", depth + 1, lists + 1, true, seen);
                        }
                        else
                        {
                            below.AppendLine(" " + Show(items[index]));
                        }
                    }
                }
                else if (IsApp(value) && seen.Contains(value))
                {
                    values.Add($"{property.Name}: {value.GetType().Name}");
                }
                else if (IsApp(value) && depth == 0)
                {
                    below.AppendLine($"{indent}{property.Name}:");
                    Write(below, value, indent + "  ", depth + 1, lists, false, seen);
                }
            }

            var commandsText = commands.Count == 0 ? string.Empty : $"commands: {string.Join(", ", commands)}";
            if (row)
            {
                text.AppendLine($" {string.Join(", ", values.Append(commandsText).Where(part => part.Length > 0))}");
            }
            else
            {
                values.Append(commandsText).Where(part => part.Length > 0).ToList().ForEach(line => text.AppendLine(indent + line));
            }

            text.Append(below);
        }

        /// <summary>
        /// The readable public properties that the app's own classes declare, nearest first.
        /// </summary>
        private static IEnumerable<PropertyInfo> Members(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(property => property.CanRead && property.GetIndexParameters().Length == 0 && IsAppType(property.DeclaringType))
            .GroupBy(property => property.Name).Select(properties => properties.OrderBy(property => Depth(type, property.DeclaringType)).First());

        private static int Depth(Type type, Type baseType) => type == baseType ? 0 : 1 + Depth(type.BaseType, baseType);

        private static bool IsAppType(Type type) => type.Namespace?.StartsWith("PrilaVik") == true;

        private static bool IsApp(object value) => value != null && IsAppType(value.GetType());

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        private static string Show(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string text:
                    text = text.Replace("\r", string.Empty).Replace("\n", "\\n");
                    return $"\"{(text.Length > 300 ? text.Substring(0, 300) + "..." : text)}\"";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Akavache's file system on the phone: the app's caches go into the phone's folder.
        /// </summary>
        private sealed class AppFiles : IFilesystemProvider
        {
            private readonly string folder;

            public AppFiles(string folder)
            {
                this.folder = folder;
            }

            public string GetDefaultLocalMachineCacheDirectory() => Path.Combine(folder, "BlobCache");
        }

        /// <summary>
        /// Counts the HTTP requests in flight, from the events of .NET's HTTP client.
        /// </summary>
        private sealed class Requests : EventListener
        {
            private int inFlight;

            public int InFlight => inFlight;

            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                if (eventSource.Name == "System.Net.Http")
                {
                    EnableEvents(eventSource, EventLevel.Informational);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                if (eventData.EventName == "RequestStart")
                {
                    Interlocked.Increment(ref inFlight);
                }
                else if (eventData.EventName == "RequestStop")
                {
                    Interlocked.Decrement(ref inFlight);
                }
            }
        }

        /// <summary>
        /// Keeps the warnings and errors traced (Trace.TraceWarning, Trace.TraceError).
        /// </summary>
        private sealed class TraceLines : TraceListener
        {
            private readonly List<string> lines = new List<string>();

            public IReadOnlyList<string> Lines
            {
                get
                {
                    lock (lines)
                    {
                        return lines.ToList();
                    }
                }
            }

            public void Clear()
            {
                lock (lines)
                {
                    lines.Clear();
                }
            }

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
            {
                if (eventType <= TraceEventType.Warning)
                {
                    lock (lines)
                    {
                        lines.Add($"{eventType}: {message}");
                    }
                }
            }

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args) =>
                TraceEvent(eventCache, source, eventType, id, string.Format(CultureInfo.InvariantCulture, format, args));

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }
        }
    }
}
