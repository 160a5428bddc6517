/*
 * Presents the login screen as a dialog-style activity. OnCreate inflates the layout, builds the
 * bottom navigation and hooks one keyboard-dismiss handler to the click of four container views.
 * OnDestroy looks up the same four views and unhooks that handler, so the two lists must stay in
 * step. The view model's ShowReloadLocalization flag drives a write-only property that rebuilds
 * the bottom navigation when it becomes true. Bottom navigation colors are overridden so checked
 * and unchecked items share the primary color, and item taps open the service, showroom or
 * promotion dialog.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace PrilaVik.Mobile.Droid.Activities
{
    [Activity(Label = "LoginActivity", Theme = "@style/AppTheme", MainLauncher = false, NoHistory = false, WindowSoftInputMode=SoftInput.AdjustResize, LaunchMode = LaunchMode.SingleInstance)]
    public class LoginActivity : BaseDialogActivity<LoginInViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LoginLayout);
            // Builds the bottom bar once here. The ShowReloadLocalization setter may call
            // SetupBottom again later.
            SetupBottom();

            // Tapping these containers outside the input fields hides the keyboard. Each view is
            // optional, and a missing id is simply skipped.
            var webWidgetContentContainer = FindViewById(Resource.Id.webWidgetContentContainer);
            if (webWidgetContentContainer != null)
            {
                webWidgetContentContainer.Click += DismissKeyboardHandler;
            }
            
            var actionButtonsContainer = FindViewById(Resource.Id.actionButtonsContainer);
            if (actionButtonsContainer != null)
            {
                actionButtonsContainer.Click += DismissKeyboardHandler;
            }
            
            var fragmentContentLayout = FindViewById(Resource.Id.fragmentContentLayout);
            if (fragmentContentLayout != null)
            {
                fragmentContentLayout.Click += DismissKeyboardHandler;
            }
            
            var contentLayout = FindViewById(Resource.Id.contentLayout);
            if (contentLayout != null)
            {
                contentLayout.Click += DismissKeyboardHandler;
            }
            
            using (var bindingSet = this.CreateBindingSet<LoginActivity, LoginInViewModel>())
            {
                // Bound by name string, so renaming the property is not caught by the compiler and
                // the binding would silently stop updating.
                bindingSet.Bind(this).For("ShowReloadLocalization").To(vm => vm.ShowReloadLocalization);
                bindingSet.Apply();
            }
        }

        protected override void OnDestroy()
        {
            // Same four ids as in OnCreate. An id added there must be added here too, or its
            // handler stays attached.
            var webWidgetContentContainer = FindViewById(Resource.Id.webWidgetContentContainer);
            if (webWidgetContentContainer != null)
            {
                webWidgetContentContainer.Click -= DismissKeyboardHandler;
            }
            
            var actionButtonsContainer = FindViewById(Resource.Id.actionButtonsContainer);
            if (actionButtonsContainer != null)
            {
                actionButtonsContainer.Click -= DismissKeyboardHandler;
            }
            
            var fragmentContentLayout = FindViewById(Resource.Id.fragmentContentLayout);
            if (fragmentContentLayout != null)
            {
                fragmentContentLayout.Click -= DismissKeyboardHandler;
            }
            
            var contentLayout = FindViewById(Resource.Id.contentLayout);
            if (contentLayout != null)
            {
                contentLayout.Click -= DismissKeyboardHandler;
            }
                
            // Handlers are removed before base.OnDestroy, while the views can still be found by
            // id.
            base.OnDestroy();
        }

        public bool ShowReloadLocalization
        {
            set
            {
                // A false value does nothing. Each true value rebuilds the bottom bar again.
                if (value)
                {
                    SetupBottom();
                }
            }
        }

        public override void SetBottomNavigationColors()
        {
            // The first entry matches checked items and the empty array matches every other state.
            // The empty array must stay last, because a ColorStateList uses the first matching
            // entry.
            var colorStates = new[]
            {
                new[] { Android.Resource.Attribute.StateChecked },
                new int[] { }
            };
 
            var colors = new []
            {
                AppColors.PrimaryColor.ToNativeColor().ToArgb(),
                AppColors.PrimaryColor.ToNativeColor().ToArgb() //Make sure this color is same with active item color.
            };
 
            var navigationViewColorList = new Android.Content.Res.ColorStateList(colorStates, colors);

            // Icons and labels share one list, so both show the primary color whether selected or
            // not.
            bottomNavigation.ItemIconTintList = navigationViewColorList;
            bottomNavigation.ItemTextColor = navigationViewColorList;
        }

        /// <summary>
        /// async void: exceptions from the dialogs are not observed by the caller.
        /// </summary>
        public override async void NavigateActions(int selectedItemId)
        {
            // Ids other than these three are ignored.
            switch (selectedItemId)
            {
                case Resource.Id.navigationService:
                    await ViewModel.ShowServiceDialog();
                    break;
                case Resource.Id.navigationShowroomLocator:
                    await ViewModel.ShowShowroomDialog();
                    break;
                case Resource.Id.navigationPromotions:
                    await ViewModel.ShowPromotionDialog();
                    break;
            }
        }
    }
}
