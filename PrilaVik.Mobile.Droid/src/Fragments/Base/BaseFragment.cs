/*
 * Base for MvvmCross fragments typed to a view model. It inflates the subclass's layout with
 * binding support and binds loading, offline banner, cart banner, data-loaded and overflow-menu
 * state to write-side properties on the fragment. Those setters change views found in the host
 * activity or the current top activity. It also tracks the soft keyboard for subclasses that call
 * AddGlobalLayoutListenerToRootView. While an EditText has focus and the keyboard appears, a
 * transparent full-size view over decorLayout dismisses the keyboard when tapped. That view is
 * removed again when focus leaves or the keyboard hides.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Droid;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels.Base;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Droid.Fragments.Base
{
    public abstract class BaseFragment<TViewModel> : MvxFragment, ViewTreeObserver.IOnGlobalLayoutListener where
    TViewModel : MvxViewModel
    {
        /// <summary>
        /// Transparent overlay added while the keyboard is shown; null when none is attached.
        /// </summary>
        private FrameLayout keyboardTouchView;
        /// <summary>
        /// Keyboard visibility from the last OnGlobalLayout pass. The overlay is added or removed
        /// only when this value changes.
        /// </summary>
        private bool isKeyboardShown;

        protected readonly IAppConfigurationService AppConfigurationService;
        
        protected BaseFragment()
        {
            // The fragment instance survives configuration changes, so fields such as
            // keyboardTouchView and previouslyFocusedView carry over to the recreated view.
            RetainInstance = true;
            // Resolved once per instance, so the service must be registered before any fragment is
            // constructed.
            AppConfigurationService = Mvx.IoCProvider.Resolve<IAppConfigurationService>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base result is discarded. The view comes from BindingInflate so bindings in the
            // layout attach to this fragment's binding context. A null root means it is not
            // attached to container here.
            return this.BindingInflate(FragmentId, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            DismissKeyboard();

            // Bound against ViewModelBase's properties, so these six bindings apply to every
            // subclass whatever TViewModel is.
            using (var bindingSet = this.CreateBindingSet<BaseFragment<TViewModel>, ViewModelBase>())
            {
                bindingSet.Bind(this).For(s => s.DataLoaded).To(vm => vm.DataLoaded);
                bindingSet.Bind(this).For(s => s.ShowOfflineBanner).To(vm => vm.ShowOfflineBanner);
                // String-named bindings must match the property names below, which are write-only.
                bindingSet.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
                bindingSet.Bind(this).For("ShowAddingToCartBanner").To(vm => vm.ShowAddingToCartBanner);
                bindingSet.Bind(this).For("HasOverflowMenu").To(vm => vm.HasOverflowMenu);
                bindingSet.Bind(this).For("OverflowMenuCommand").To(vm => vm.OverflowMenuCommand);
                bindingSet.Apply();
            }
        }

        public override void OnStop()
        {
            // Only the click handler is removed on stop. The overlay view itself stays in the
            // layout.
            if (keyboardTouchView != null)
            {
                keyboardTouchView.Click -= KeyboardTouchViewClick;
            }
            
            base.OnStop();
        }

        private bool showOfflineBanner;
        public bool ShowOfflineBanner
        {
            get => showOfflineBanner;
            set
            {
                // The banner is looked up in the current top activity, not necessarily this
                // fragment's host, so it affects whichever activity is on top.
                SetOfflineBannerVisibility(value);
                showOfflineBanner = value;
            }
        }

        private void SetOfflineBannerVisibility(bool visible)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var offlineContainer = (LinearLayout)activity?.FindViewById(Resource.Id.offlineContainer);
            if (offlineContainer != null)
            {
                offlineContainer.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public bool ShowAddingToCartBanner
        {
            set
            {
                var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                var addingToCartContainer = (LinearLayout)activity?.FindViewById(Resource.Id.addingToCartContainer);
                if (addingToCartContainer != null)
                {
                    addingToCartContainer.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        private bool dataLoaded;
        public bool DataLoaded
        {
            get => dataLoaded;
            set
            {
                // OnDataLoaded runs on every true assignment, including repeated ones. A false
                // value is only stored.
                dataLoaded = value;
                if (dataLoaded)
                {
                    OnDataLoaded();
                }
            }
        }

        public bool HasOverflowMenu
        {
            set
            {
                // Without a button nothing happens. When the value is false the button is hidden
                // but its handler stays attached.
                if (OverflowMenuButton != null)
                {
                    OverflowMenuButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                    // The handler is taken off before it is added, so repeated true sets keep one
                    // subscription and one tap executes the command once.
                    if (value)
                    {
                        OverflowMenuButton.Click -= OverflowMenuHandler;
                        OverflowMenuButton.Click += OverflowMenuHandler;
                    }
                }
            }
        }

        private MvxAsyncCommand<object> overflowMenuCommand;
        public MvxAsyncCommand<object> OverflowMenuCommand
        {
            // Only stored here. OverflowMenuHandler reads it at tap time, so a new command takes
            // effect without resubscribing.
            set => overflowMenuCommand = value;
        }

        public string IsLoading
        {
            // The value is ignored: any update of the view model's IsLoading hides the keyboard,
            // whether loading starts or stops.
            set => DismissKeyboard();
        }

        public new TViewModel ViewModel
        {
            // A direct cast, so a view model of another type throws InvalidCastException.
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Looked up in the host activity on each access. It is null while detached or when the
        /// layout has no such button.
        /// </summary>
        protected virtual ImageButton OverflowMenuButton => (ImageButton)Activity?.FindViewById(Resource.Id.overflowMenuButton);
        protected abstract int FragmentId { get; }
        protected abstract bool HasBackButton { get; }

        protected void SetToolbarText(string text)
        {
            // Activity is not null-checked here, so call this only while the fragment is attached.
            var titleLabel = (TextView)Activity.FindViewById(Resource.Id.textViewToolbarTitle);
            if (titleLabel != null)
            {
                titleLabel.Text = text;
            }
        }

        protected virtual void OnDataLoaded()
        {
        }

        protected void DismissKeyboard()
        {
            var inputMethodManager = (InputMethodManager)Activity?.GetSystemService(Android.Content.Context.InputMethodService);
            // Hides the keyboard only when input is accepting text and some view has focus,
            // because the window token comes from the focused view.
            if(inputMethodManager != null && inputMethodManager.IsAcceptingText)
            {
                if (Activity?.CurrentFocus != null)
                    inputMethodManager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        protected void RemoveKeyboardTouchViewIfNeeded()
        {
            if (keyboardTouchView != null)
            {
                keyboardTouchView.Click -= KeyboardTouchViewClick;
                if (keyboardTouchView.Parent != null)
                {
                    ((ViewGroup)keyboardTouchView.Parent).RemoveView(keyboardTouchView);
                }
            }
            
            // Focus is cleared even when no overlay existed. The next OnGlobalLayout then sees no
            // EditText focused.
            keyboardTouchView = null;
            Activity?.CurrentFocus?.ClearFocus();
        }

        private void AddKeyboardTouchView(FrameLayout rootLayout)
        {
            if (rootLayout == null)
            {
                return;
            }

            // Any earlier overlay is detached and unsubscribed first, so at most one overlay
            // exists.
            if(keyboardTouchView != null)
            {
                if (keyboardTouchView.Parent != null)
                {
                    ((ViewGroup)keyboardTouchView.Parent).RemoveView(keyboardTouchView);
                }

                keyboardTouchView.Click -= KeyboardTouchViewClick;
            }

            // Added last to the root layout, so it sits above the existing children and catches
            // taps anywhere over them.
            keyboardTouchView = new FrameLayout(Activity)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent)
            };
            keyboardTouchView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#00000000"));

            rootLayout.AddView(keyboardTouchView);
            keyboardTouchView.Click += KeyboardTouchViewClick;
        }

        private void KeyboardTouchViewClick(object sender, EventArgs e)
        {
            DismissKeyboardAction();
        }

        /// <summary>
        /// Subclasses can override this to do more on an overlay tap than hide the keyboard.
        /// </summary>
        protected virtual void DismissKeyboardAction()
        {
            DismissKeyboard();
        }

        protected void AddGlobalLayoutListenerToRootView()
        {
            // Reset so the first layout pass after registering compares against a hidden keyboard.
            isKeyboardShown = false;
            var rootView = Activity.Window?.DecorView;
            if (rootView == null)
            {
                return;
            }
            
            // Pair this with RemoveGlobalLayoutListenerFromRootView, or the decor view keeps
            // calling this fragment.
            rootView.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
        }

        protected void RemoveGlobalLayoutListenerFromRootView()
        {
            var rootView = Activity.Window?.DecorView;
            if (rootView == null)
            {
                return;
            }
            
            rootView.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
        }

        public virtual void OnGlobalLayout()
        {
            View currentFocus = Activity?.CurrentFocus;
            // When focus is not on an EditText, the overlay is removed only if focus has just left
            // one, and the state resets to hidden.
            if (!(currentFocus is EditText))
            {
                if (previouslyFocusedView is EditText)
                {
                    RemoveKeyboardTouchViewIfNeeded();
                }

                previouslyFocusedView = currentFocus;
                isKeyboardShown = false;
                return;
            }

            previouslyFocusedView = currentFocus;
            // The decor view's first child is used to measure the visible window frame.
            var rootLayout = (ViewGroup)((ViewGroup)Activity.Window.DecorView)?.GetChildAt(0);
            if (rootLayout == null || rootLayout.RootView == null)
            {
                return;
            }

            var outRect = new Android.Graphics.Rect();
            rootLayout.GetWindowVisibleDisplayFrame(outRect);
            int totalHeight = rootLayout.RootView.Height;
            // Example: root height 2000 and visible bottom 1200 leave 800 hidden, which is above
            // 300, so the keyboard counts as shown. A visible bottom of 1950 leaves 50, so it
            // counts as hidden.
            bool isShown = (totalHeight - outRect.Bottom) > (totalHeight * 0.15);
            if (isKeyboardShown != isShown)
            {
                if (isShown)
                {
                    // The overlay goes into this fragment's decorLayout. If that view is missing,
                    // AddKeyboardTouchView returns without adding anything.
                    var rootDecorView = (FrameLayout)View?.FindViewById(Resource.Id.decorLayout);
                    AddKeyboardTouchView(rootDecorView);
                }
                else
                {
                    RemoveKeyboardTouchViewIfNeeded();
                }
            }

            isKeyboardShown = isShown;
        }

        /// <summary>
        /// Focus seen in the previous OnGlobalLayout pass, used to detect focus leaving an
        /// EditText.
        /// </summary>
        private View previouslyFocusedView;

        private void OverflowMenuHandler(object sender, EventArgs args)
        {
            // The button itself is the command parameter. Nothing happens if no command has been
            // bound.
            overflowMenuCommand?.Execute(OverflowMenuButton);
        }

        public override void OnDestroyView()
        {
            // Errors from the lookup or the unsubscribe are swallowed, so base.OnDestroyView
            // always runs.
            try {
                if (OverflowMenuButton != null)
                {
                    OverflowMenuButton.Click -= OverflowMenuHandler;
                }
            }
            catch (Exception){}
            finally {
                base.OnDestroyView();
            }
        }
    }
}
