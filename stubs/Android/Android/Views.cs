// Stands in for Mono.Android's Android.Views and Android.Views.InputMethods types that the app uses:
// the view tree that layouts build and that the device screen reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Start = 8388611,
        End = 8388613
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16,
        AdjustPan = 32
    }

    public interface IViewParent
    {
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        KeyboardTap = 3
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    /// <summary>
    /// A touch on the device screen at an x position.
    /// </summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float x;

        private MotionEvent(MotionEventActions action, float x)
        {
            Action = action;
            this.x = x;
        }

        public MotionEventActions Action { get; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x);

        public float GetX() => x;
    }

    public class View : Java.Lang.Object
    {
        private EventHandler click;
        private ViewTreeObserver viewTreeObserver;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Takes the id and visibility from the layout element.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
            Id = AppResources.Id(attrs?.GetAttributeValue(null, "id"));
            Enum.TryParse(attrs?.GetAttributeValue(null, "visibility"), true, out ViewStates visibility);
            Visibility = visibility;
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public virtual int Id { get; set; } = -1;

        public virtual Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public IViewParent Parent { get; internal set; }

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>
        /// The device screen has no pixels, so every view is 0 wide and high.
        /// </summary>
        public int Width => 0;

        public int Height => 0;

        public virtual View RootView => Parent is View parent ? parent.RootView : this;

        public virtual IBinder WindowToken => null;

        /// <summary>
        /// One observer per view tree, kept by its root.
        /// </summary>
        public virtual ViewTreeObserver ViewTreeObserver =>
            RootView == this ? viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver()) : RootView.ViewTreeObserver;

        public event EventHandler Click
        {
            add => click += value;
            remove => click -= value;
        }

        public bool HasOnClickListeners => click != null;

        /// <summary>
        /// A tap on the view.
        /// </summary>
        public virtual bool PerformClick()
        {
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        /// <summary>
        /// Makes this view its activity's focused view; the window then lays out again.
        /// </summary>
        public bool RequestFocus()
        {
            SetFocus(this);
            return true;
        }

        public virtual void ClearFocus()
        {
            if ((Context as Activity)?.CurrentFocus == this)
            {
                SetFocus(null);
            }
        }

        /// <summary>
        /// A touch ending on an enabled view is a tap.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => e.Action == MotionEventActions.Up && Enabled && PerformClick();

        /// <summary>
        /// The device screen cannot vibrate; the feedback counts as given.
        /// </summary>
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// Colours are not shown on the device screen.
        /// </summary>
        public virtual void SetBackgroundColor(Color color)
        {
        }

        /// <summary>
        /// Nothing covers the window on the device, so the frame is the whole root view.
        /// </summary>
        public virtual void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            outRect.Bottom = RootView.Height;
        }

        protected internal virtual void OnFinishInflate()
        {
        }

        /// <summary>
        /// The device screen does not measure views.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        private void SetFocus(View view)
        {
            if (Context is Activity activity)
            {
                activity.CurrentFocus = view;
                activity.Window.DecorView.ViewTreeObserver.DispatchOnGlobalLayout();
            }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public virtual int ChildCount => children.Count;

        public virtual View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            children.ToList().ForEach(RemoveView);
        }

        public override View FindViewById(int id) =>
            base.FindViewById(id) ?? children.Select(child => child.FindViewById(id)).FirstOrDefault(view => view != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    /// <summary>
    /// An activity's window: its decor view holds the content view in the framework's content id.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Activity activity)
        {
            DecorView = new FrameLayout(activity) { Id = Resource.Id.Content };
        }

        public View DecorView { get; }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Add(listener);

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => listeners.Remove(victim);

        public void DispatchOnGlobalLayout() => listeners.ToList().ForEach(listener => listener.OnGlobalLayout());

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null, null);

        /// <summary>
        /// Builds the views of the layout file; created sees each view as soon as it is made,
        /// before its children. A fragment element becomes a frame with its id in which the
        /// activity shows a new fragment of the named class.
        /// </summary>
        internal View Inflate(int resource, ViewGroup root, bool attachToRoot, Action<View, IAttributeSet> created)
        {
            var view = Create(AppResources.Layout(resource), created);
            if (root == null || !attachToRoot)
            {
                return view;
            }

            root.AddView(view);
            return root;
        }

        private View Create(System.Xml.Linq.XElement element, Action<View, IAttributeSet> created)
        {
            var attrs = new AppResources.ElementAttributes(element);
            if (element.Name.LocalName == "fragment")
            {
                var container = new FrameLayout(context) { Id = AppResources.Id(attrs.GetAttributeValue(null, "id")) };
                var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(AppResources.ViewType(attrs.GetAttributeValue(null, "name")));
                ((AndroidX.Fragment.App.FragmentActivity)context).SupportFragmentManager.Add(container, fragment);
                return container;
            }

            var view = (View)Activator.CreateInstance(AppResources.ViewType(element.Name.LocalName), context, attrs);
            created?.Invoke(view, attrs);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Create(child, created));
                }
            }

            view.OnFinishInflate();
            return view;
        }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    /// <summary>
    /// A menu item; its ToString is its title, as on Android.
    /// </summary>
    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetTitle(string title);
    }

    internal sealed class Menu : IMenu
    {
        private readonly List<Item> items = new List<Item>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new Item(this, itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.FirstOrDefault(item => item.ItemId == id);

        public IMenuItem GetItem(int index) => items[index];

        public int Size() => items.Count;

        private sealed class Item : IMenuItem
        {
            private readonly Menu menu;
            private string title;

            public Item(Menu menu, int itemId, string title)
            {
                this.menu = menu;
                ItemId = itemId;
                this.title = title;
            }

            public int ItemId { get; }

            public bool IsChecked { get; private set; }

            public IMenuItem SetCheckable(bool checkable) => this;

            /// <summary>
            /// Items of one menu are checked one at a time, as in a navigation bar.
            /// </summary>
            public IMenuItem SetChecked(bool @checked)
            {
                if (@checked)
                {
                    menu.items.ForEach(item => item.IsChecked = false);
                }

                IsChecked = @checked;
                return this;
            }

            public IMenuItem SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public override string ToString() => title;
        }
    }

    /// <summary>
    /// Fills a menu from a menu file: each item element gives an id and a title.
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            var items = AppResources.Menu(menuRes).Elements().Where(element => element.Name.LocalName == "item");
            foreach (var attrs in items.Select(item => new AppResources.ElementAttributes(item)))
            {
                menu.Add(0, AppResources.Id(attrs.GetAttributeValue(null, "id")), menu.Size(), AppResources.Text(attrs.GetAttributeValue(null, "title")));
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    /// <summary>
    /// The device's keyboard is up while a text field of the top activity has the focus.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsAcceptingText => DeviceScreen.TopActivity?.CurrentFocus is EditText;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => IsAcceptingText;
    }
}
