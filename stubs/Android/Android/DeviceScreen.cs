// Stand-in only (no Android counterpart): the phone's screen and state, which the device program
// (stubs/Device) shows and answers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Device
{
    /// <summary>
    /// Something on the device screen that waits for an answer: an alert (its buttons), a text
    /// prompt (an alert with a text field) or a menu (its items).
    /// </summary>
    public interface IDevicePrompt
    {
        string Title { get; }

        string Message { get; }

        IReadOnlyList<string> Choices { get; }

        /// <summary>
        /// The text field to type into before answering, or null.
        /// </summary>
        EditText Input { get; }

        /// <summary>
        /// Picks the choice at this index and dismisses the prompt; any other index cancels it (an
        /// alert made not cancelable stays).
        /// </summary>
        void Answer(int choice);
    }

    /// <summary>
    /// What the phone shows and holds: the activity stack (top last), the prompts waiting for an
    /// answer (oldest first), every toast and opened URL so far, and whether it is on-line.
    /// Activities are started and finished one at a time on the main thread: a start asked for while
    /// another runs its lifecycle waits until that one is done.
    /// </summary>
    public static class DeviceScreen
    {
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<IDevicePrompt> prompts = new List<IDevicePrompt>();
        private static readonly List<string> toasts = new List<string>();
        private static readonly List<string> openedUrls = new List<string>();
        private static readonly List<string> logcat = new List<string>();
        private static MainThread mainThread = new MainThread();
        [ThreadStatic]
        private static bool running;

        /// <summary>
        /// Connectivity reports no network while this is false.
        /// </summary>
        public static bool IsOnline { get; set; } = true;

        public static IReadOnlyList<Activity> Activities => Copy(activities);

        public static Activity TopActivity => Activities.LastOrDefault();

        public static IReadOnlyList<IDevicePrompt> Prompts => Copy(prompts);

        public static IReadOnlyList<string> Toasts => Copy(toasts);

        public static IReadOnlyList<string> OpenedUrls => Copy(openedUrls);

        /// <summary>
        /// The device log, as "I/Tag: message" and "E/Tag: message" lines.
        /// </summary>
        public static IReadOnlyList<string> Logcat => Copy(logcat);

        public static DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// No callback runs or waits on the main thread.
        /// </summary>
        public static bool IsMainThreadIdle => mainThread.IsIdle;

        /// <summary>
        /// Starts the app as Android does: makes its [Application] class, calls OnCreate, then opens
        /// the activity marked MainLauncher.
        /// </summary>
        public static Application StartApp(Assembly appAssembly)
        {
            var types = appAssembly.GetTypes();
            var application = (Application)Activator.CreateInstance(
                types.First(type => type.IsDefined(typeof(ApplicationAttribute))), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            Start((Activity)Activator.CreateInstance(types.First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            return application;
        }

        /// <summary>
        /// Where shared preferences are kept between runs; null keeps them in memory only.
        /// </summary>
        public static string DataFolder { get; set; }

        /// <summary>
        /// A new device: its own main thread, nothing on screen or in the log, no shared preferences,
        /// on-line.
        /// </summary>
        public static void Reset()
        {
            mainThread = new MainThread();
            Change(activities, list => list.Clear());
            Change(prompts, list => list.Clear());
            Change(toasts, list => list.Clear());
            Change(openedUrls, list => list.Clear());
            Change(logcat, list => list.Clear());
            lock (Content.SharedPreferences.All)
            {
                Content.SharedPreferences.All.Clear();
            }

            IsOnline = true;
        }

        /// <summary>
        /// Opens the activity over the top one: the top one pauses, the new one is created, started
        /// and resumed, then the old one stops (or finishes when it keeps no history).
        /// </summary>
        public static void Start(Activity activity) => Run(() =>
        {
            var below = TopActivity;
            below?.MoveTo(LifecycleState.Started);
            Change(activities, list => list.Add(activity));
            activity.MoveTo(LifecycleState.Resumed);
            if (below?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                below.Finish();
            }
            else
            {
                below?.MoveTo(LifecycleState.Created);
            }
        });

        internal static void Finish(Activity activity) => Run(() =>
        {
            if (!Activities.Contains(activity))
            {
                return;
            }

            activity.IsFinishing = true;
            var wasTop = activity == TopActivity;
            activity.MoveTo(LifecycleState.Started);
            Change(activities, list => list.Remove(activity));
            if (wasTop)
            {
                TopActivity?.MoveTo(LifecycleState.Resumed);
            }

            activity.MoveTo(LifecycleState.Destroyed);
        });

        internal static void ShowPrompt(IDevicePrompt prompt) => Change(prompts, list => list.Add(prompt));

        internal static void DismissPrompt(IDevicePrompt prompt) => Change(prompts, list => list.Remove(prompt));

        internal static void ShowToast(string text) => Change(toasts, list => list.Add(text));

        internal static void OpenUrl(string url) => Change(openedUrls, list => list.Add(url));

        internal static int WriteLog(string line)
        {
            Change(logcat, list => list.Add(line));
            return line.Length;
        }

        /// <summary>
        /// Runs the work on the main thread (from another thread: posts it and waits for it, and
        /// throws its failure there) and returns its result.
        /// </summary>
        public static T OnMainThread<T>(Func<T> work)
        {
            var result = default(T);
            mainThread.Send(_ => result = work(), null);
            return result;
        }

        internal static void Run(Action operation)
        {
            if (!mainThread.IsCurrent)
            {
                mainThread.Send(_ => Run(operation), null);
            }
            else if (running)
            {
                mainThread.Post(_ => Run(operation), null);
            }
            else
            {
                running = true;
                try
                {
                    operation();
                }
                finally
                {
                    running = false;
                }
            }
        }

        private static IReadOnlyList<T> Copy<T>(List<T> list)
        {
            lock (list)
            {
                return list.ToList();
            }
        }

        private static void Change<T>(List<T> list, Action<List<T>> change)
        {
            lock (list)
            {
                change(list);
            }
        }

        /// <summary>
        /// Android's main thread (its looper): runs the callbacks posted to it one at a time, in
        /// order, as the synchronization context of the code it runs, so the app's awaits come back
        /// to it. A callback's uncaught failure goes to the log.
        /// </summary>
        private sealed class MainThread : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            private readonly Thread thread;
            private int pending;

            public MainThread()
            {
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }

            public bool IsCurrent => Thread.CurrentThread == thread;

            public bool IsIdle => Volatile.Read(ref pending) == 0;

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref pending);
                queue.Add((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                {
                    d(state);
                    return;
                }

                var done = new TaskCompletionSource<bool>();
                Post(_ =>
                {
                    try
                    {
                        d(state);
                        done.SetResult(true);
                    }
                    catch (Exception exception)
                    {
                        done.SetException(exception);
                    }
                }, null);
                done.Task.GetAwaiter().GetResult();
            }

            private void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        callback(state);
                    }
                    catch (Exception exception)
                    {
                        WriteLog($"E/AndroidRuntime: {exception}");
                    }
                    finally
                    {
                        Interlocked.Decrement(ref pending);
                    }
                }
            }
        }
    }
}
