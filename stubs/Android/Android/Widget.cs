// Stands in for Mono.Android's Android.Widget types that the app and its layouts use.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text;

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Takes the text, hint and input type ("textPassword" or "phone") from the layout element.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            text = AppResources.Text(attrs?.GetAttributeValue(null, "text"));
            Hint = AppResources.Text(attrs?.GetAttributeValue(null, "hint"));
            // Only these two layout values set InputType, and any other value leaves it 0. Android
            // maps every inputType keyword to its flags.
            switch (attrs?.GetAttributeValue(null, "inputType"))
            {
                case "textPassword":
                    InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
                    break;
                case "phone":
                    InputType = Android.Text.InputTypes.ClassPhone;
                    break;
            }
        }

        public virtual string Text
        {
            get => text;
            set
            {
                // Setting the same text again raises no TextChanged in this stub. Android's text
                // watchers are called on every setText.
                if (text != value)
                {
                    text = value;
                    TextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public virtual string Hint { get; set; }

        /// <summary>
        /// Text with spans; the device screen shows its characters.
        /// </summary>
        public virtual Android.Text.SpannableStringBuilder TextFormatted
        {
            set => Text = value?.ToString();
        }

        public virtual Android.Text.Method.IMovementMethod MovementMethod { get; set; }

        /// <summary>
        /// The kind of text; a password variation is masked on the device screen.
        /// </summary>
        public virtual Android.Text.InputTypes InputType { get; set; }

        public event EventHandler TextChanged;

        /// <summary>
        /// Colours are not shown on the device screen.
        /// </summary>
        public virtual void SetTextColor(Color color)
        {
        }
    }

    /// <summary>
    /// A text field: the device types into it by setting Text.
    /// </summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual bool Checked { get; set; }
    }

    /// <summary>
    /// A button with a checked state; a tap flips it.
    /// </summary>
    public class CompoundButton : Button
    {
        private bool @checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The toggle is itself a Click handler here, so HasOnClickListeners is true for every
            // compound button and PerformClick returns true even with no app listener. Android
            // toggles inside performClick and reports only whether a listener ran.
            Click += (sender, e) => Checked = !Checked;
        }

        public virtual bool Checked
        {
            get => @checked;
            set
            {
                if (@checked != value)
                {
                    @checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The bitmap the view shows, for the device screen.
        /// </summary>
        public Bitmap ImageBitmap { get; private set; }

        public virtual void SetImageBitmap(Bitmap bm) => ImageBitmap = bm;

        /// <summary>
        /// Colours are not shown on the device screen.
        /// </summary>
        public void SetColorFilter(Color color)
        {
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A loading indicator.
    /// </summary>
    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Database.DataSetObserver observer);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver>();

        public abstract int Count { get; }

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void RegisterDataSetObserver(Database.DataSetObserver observer) => observers.Add(observer);

        public virtual void NotifyDataSetChanged() => observers.ToList().ForEach(observer => observer.OnChanged());
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Every row is on the device screen, so the last visible row is the last row.
        /// </summary>
        public virtual int LastVisiblePosition => ChildCount - 1;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// A tap on a row whose view does not handle clicks itself.
        /// </summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
            return ItemClick != null;
        }

        protected void OnItemSelected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    /// <summary>
    /// A drop-down choice; the device chooses with SetSelection.
    /// </summary>
    public class Spinner : AdapterView
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public void SetSelection(int position)
        {
            // Any position is taken without a range check, and ItemSelected is raised at once on
            // every call, including for the current position. Android raises it after layout and
            // only when the selection changes.
            SelectedItemPosition = position;
            OnItemSelected(position);
        }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        /// <summary>
        /// The device scrolls the list: the scroll comes to rest at once.
        /// </summary>
        public void SmoothScrollToPosition(int position) =>
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.Idle));

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState)
            {
                View = view;
                ScrollState = scrollState;
            }

            public AbsListView View { get; }

            public ScrollState ScrollState { get; }
        }
    }

    /// <summary>
    /// Shows one row view per adapter item, made again each time the adapter's data changes.
    /// </summary>
    public class ListView : AbsListView
    {
        private IListAdapter adapter;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                adapter?.RegisterDataSetObserver(new RowsObserver(this, value));
                ShowRows();
            }
        }

        private void ShowRows()
        {
            RemoveAllViews();
            for (var position = 0; position < (adapter?.Count ?? 0); position++)
            {
                // convertView is always null here, so every row is built afresh on each change.
                // Android may hand GetView a recycled row to reuse.
                AddView(adapter.GetView(position, null, this));
            }
        }

        private sealed class RowsObserver : Database.DataSetObserver
        {
            private readonly ListView listView;
            private readonly IListAdapter adapter;

            public RowsObserver(ListView listView, IListAdapter adapter)
            {
                this.listView = listView;
                this.adapter = adapter;
            }

            public override void OnChanged()
            {
                // Setting a new adapter leaves the old adapter's observer registered in this stub,
                // whereas Android unregisters it. This check keeps an old observer from rebuilding
                // the rows.
                if (listView.adapter == adapter)
                {
                    listView.ShowRows();
                }
            }
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    /// <summary>
    /// A short message shown on the device screen.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The duration is dropped. Android keeps a toast up for a shorter or longer time by it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public virtual void Show() => DeviceScreen.ShowToast(text);
    }

    /// <summary>
    /// A menu shown on the device screen until the device picks an item or dismisses it.
    /// </summary>
    public class PopupMenu : Java.Lang.Object, IDevicePrompt
    {
        public PopupMenu(Context context, View anchor)
        {
        }

        public IMenu Menu { get; } = new Views.Menu();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

        public string Title => null;

        public string Message => null;

        public IReadOnlyList<string> Choices => Enumerable.Range(0, Menu.Size()).Select(index => Menu.GetItem(index).ToString()).ToList();

        public EditText Input => null;

        public void Show() => DeviceScreen.ShowPrompt(this);

        public void Dismiss()
        {
            DeviceScreen.DismissPrompt(this);
            DismissEvent?.Invoke(this, new DismissEventArgs());
        }

        public void Answer(int choice)
        {
            if (choice >= 0 && choice < Menu.Size())
            {
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(Menu.GetItem(choice)));
            }

            Dismiss();
        }

        public class DismissEventArgs : EventArgs
        {
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }
    }
}
