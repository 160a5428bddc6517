// Stands in for Mono.Android's Android.App types that the app uses: activities with their
// lifecycle on the device's activity stack, the application, and alert dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Device;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    internal enum LifecycleState
    {
        Destroyed,
        Created,
        Started,
        Resumed
    }

    public class Activity : ContextWrapper
    {
        private Window window;

        public Window Window => window ?? (window = new Window(this));

        public Application Application => (Application)Application.Context;

        public virtual View CurrentFocus { get; internal set; }

        public bool IsFinishing { get; internal set; }

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        internal LifecycleState State { get; private set; }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public virtual void SetContentView(View view)
        {
            var decorView = (ViewGroup)Window.DecorView;
            decorView.RemoveAllViews();
            decorView.AddView(view);
        }

        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// The device's back key; by default it finishes the activity.
        /// </summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => DeviceScreen.Finish(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Steps the lifecycle up or down to the target state, telling the application's callbacks.
        /// </summary>
        internal void MoveTo(LifecycleState target)
        {
            while (State < target)
            {
                State++;
                Step(State, true);
            }

            while (State > target)
            {
                Step(State, false);
                State--;
            }
        }

        internal virtual void Step(LifecycleState state, bool up)
        {
            var callbacks = Application?.Callbacks ?? new List<Application.IActivityLifecycleCallbacks>();
            switch (state)
            {
                case LifecycleState.Created when up:
                    // The stub always passes a null bundle, so a created activity never gets back
                    // saved state; Android passes the saved bundle when it recreates an activity.
                    OnCreate(null);
                    callbacks.ForEach(callback => callback.OnActivityCreated(this, null));
                    break;
                case LifecycleState.Started when up:
                    OnStart();
                    callbacks.ForEach(callback => callback.OnActivityStarted(this));
                    break;
                case LifecycleState.Resumed when up:
                    OnResume();
                    callbacks.ForEach(callback => callback.OnActivityResumed(this));
                    break;
                case LifecycleState.Resumed:
                    OnPause();
                    callbacks.ForEach(callback => callback.OnActivityPaused(this));
                    break;
                // Stopping here never calls OnActivitySaveInstanceState on the callbacks, which
                // Android calls as an activity stops.
                case LifecycleState.Started:
                    OnStop();
                    callbacks.ForEach(callback => callback.OnActivityStopped(this));
                    break;
                case LifecycleState.Created:
                    OnDestroy();
                    callbacks.ForEach(callback => callback.OnActivityDestroyed(this));
                    break;
            }
        }
    }

    /// <summary>
    /// The app's process: made once by the device before its first activity.
    /// </summary>
    public class Application : ContextWrapper
    {
        internal readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            Context = this;
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Context = this;
        }

        public static Context Context { get; private set; }

        public virtual void OnCreate()
        {
        }

        public virtual void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Add(callback);

        public virtual void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Remove(callback);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        /// <summary>
        /// The activity the device opens when it starts the app.
        /// </summary>
        public bool MainLauncher { get; set; }

        /// <summary>
        /// The activity is finished once another one is opened over it.
        /// </summary>
        public bool NoHistory { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    /// <summary>
    /// An alert shown on the device screen until the device answers it with one of its buttons; a
    /// text prompt is an alert whose view holds a text field.
    /// </summary>
    public class AlertDialog : Java.Lang.Object, IDevicePrompt
    {
        private readonly Builder builder;

        private AlertDialog(Builder builder)
        {
            this.builder = builder;
        }

        public string Title => builder.title;

        public string Message => builder.message;

        public IReadOnlyList<string> Choices => Buttons.Select(button => button.Text).ToList();

        public EditText Input => builder.view as EditText ?? Find(builder.view);

        /// <summary>
        /// The positive button first, then the negative one.
        /// </summary>
        private List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons =>
            builder.buttons.OrderByDescending(button => button.Which).ToList();

        public void Show() => DeviceScreen.ShowPrompt(this);

        public void Dismiss() => DeviceScreen.DismissPrompt(this);

        /// <summary>
        /// Taps the button at this index of Choices; any other index cancels the alert, unless it
        /// was made not cancelable.
        /// </summary>
        public void Answer(int choice)
        {
            var buttons = Buttons;
            if (choice >= 0 && choice < buttons.Count)
            {
                Dismiss();
                buttons[choice].Handler?.Invoke(this, new DialogClickEventArgs(buttons[choice].Which));
            }
            else if (builder.cancelable)
            {
                Dismiss();
            }
        }

        private static EditText Find(View view) => view is ViewGroup group
            ? Enumerable.Range(0, group.ChildCount).Select(index => group.GetChildAt(index) as EditText ?? Find(group.GetChildAt(index))).FirstOrDefault(field => field != null)
            : null;

        public class Builder : Java.Lang.Object
        {
            internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
            internal string title;
            internal string message;
            internal View view;
            internal bool cancelable = true;

            /// <summary>
            /// The context is ignored in this stub; Android uses it for the dialog's theme.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, DialogButtonType.Positive, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, DialogButtonType.Negative, handler);

            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            public AlertDialog Create() => new AlertDialog(this);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder SetButton(string text, DialogButtonType which, EventHandler<DialogClickEventArgs> handler)
            {
                // Setting the same button type twice adds a second entry here, whereas Android
                // keeps only the last text and handler for each button type.
                buttons.Add((text, (int)which, handler));
                return this;
            }
        }
    }
}
