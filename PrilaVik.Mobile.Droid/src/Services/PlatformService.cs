/*
 * Carries out the shared code's requests for dialogs, toasts, haptics, tab switches, outside pages
 * and settings. Every member looks up the top activity through MvvmCross at the moment of the
 * call, so each dialog or intent belongs to whatever screen is showing then. The only state kept
 * here is the open loading dialog; a tab asked for before the main activity is on top is parked on
 * MainActivity instead.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android;
using PrilaVik.Mobile.Core.Helpers;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Core.ViewModels;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Core.ViewModels.Menu;
using PrilaVik.Mobile.Droid.Activities;
using PrilaVik.Mobile.Droid.Utilities;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Shows the shared code's alerts, toasts, menus and pages over the top activity; an alert
    /// answers once one of its buttons is chosen.
    /// </summary>
    public class PlatformService : IPlatformService
    {
        /// <summary>
        /// ShowTab(Type) casts a type's position here to TabIndex, so the order must follow
        /// TabIndex: HomeViewModel gives 0 and AccountViewModel 2, while an unlisted type gives -1.
        /// </summary>
        private static readonly Type[] tabViewModelTypes = { typeof(HomeViewModel), typeof(CustomerInformationViewModel), typeof(AccountViewModel) };

        /// <summary>
        /// The dialog shown by DisplayLoadingIndicator, kept so RemoveLoadingIndicator can dismiss
        /// it; it is null when none is open.
        /// </summary>
        private AlertDialog loadingIndicator;

        /// <summary>
        /// Resolved afresh on every use, so it follows the top activity as screens change instead
        /// of holding on to one.
        /// </summary>
        private static Activity Activity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public string ImageNotFoundImagePath => AndroidConstants.DefaultImagePath;

        public void DisplayNoResultAlert(string title, string message, string ok)
        {
            // The ok button only closes the dialog; the caller gets no answer.
            new AlertDialog.Builder(Activity).SetTitle(title).SetMessage(message).SetPositiveButton(ok, delegate { }).Show();
        }

        public Task<AlertAction> DisplayAlertAsync(string title, string message, string ok, string cancel = null)
        {
            // The task handed back to the caller, which completes only when a button is tapped.
            var answer = new TaskCompletionSource<AlertAction>();
            // Not cancelable, so back or an outside tap can't close the dialog and leave the task
            // pending forever.
            var builder = new AlertDialog.Builder(Activity).SetTitle(title).SetMessage(message).SetCancelable(false)
                .SetPositiveButton(ok, delegate { answer.TrySetResult(AlertAction.Ok); });
            // With no cancel text the dialog has just the ok button, so the answer can only be Ok.
            if (cancel != null)
            {
                // TrySetResult ignores any second completion instead of throwing.
                builder.SetNegativeButton(cancel, delegate { answer.TrySetResult(AlertAction.Cancel); });
            }

            builder.Show();
            return answer.Task;
        }

        /// <summary>
        /// The callback gets the typed text when ok is chosen.
        /// </summary>
        public void DisplayTextFieldAlert(string title, string message, string ok, string cancel = null, Func<string, Task> callback = null, string textFieldPlaceholder = null, string textFieldText = null, bool isSecure = true)
        {
            // With isSecure, the default, the typed text is masked as a password.
            var textField = new EditText(Activity)
            {
                Hint = textFieldPlaceholder,
                Text = textFieldText,
                InputType = isSecure ? InputTypes.ClassText | InputTypes.TextVariationPassword : InputTypes.ClassText
            };
            // The text is read when ok is tapped, so the callback gets what the user typed; cancel
            // or closing the dialog never calls it.
            var builder = new AlertDialog.Builder(Activity).SetTitle(title).SetMessage(message).SetView(textField)
                .SetPositiveButton(ok, delegate { callback?.Invoke(textField.Text); });
            if (cancel != null)
            {
                builder.SetNegativeButton(cancel, delegate { });
            }

            builder.Show();
        }

        public void DisplayToast(string message, double durationSeconds = 3d)
        {
            // Android offers only two toast lengths, so any duration over 2 seconds, such as the
            // default 3, picks Long and anything else picks Short.
            Toast.MakeText(Activity, message, durationSeconds > 2 ? ToastLength.Long : ToastLength.Short).Show();
        }

        public void DisplayLoadingIndicator()
        {
            // Closing any earlier dialog first keeps a second call from leaving an untracked one
            // on screen.
            RemoveLoadingIndicator();
            // Not cancelable, so only RemoveLoadingIndicator closes it.
            loadingIndicator = new AlertDialog.Builder(Activity).SetView(new ProgressBar(Activity)).SetCancelable(false).Show();
        }

        public void RemoveLoadingIndicator()
        {
            loadingIndicator?.Dismiss();
            loadingIndicator = null;
        }

        public void HapticFeedback(HapticType type)
        {
            // Selection maps to a light key tap and every other type to the long-press buzz;
            // nothing happens without an activity or window.
            Activity?.Window?.DecorView.PerformHapticFeedback(type == HapticType.Selection ? FeedbackConstants.KeyboardTap : FeedbackConstants.LongPress);
        }

        public void ShowTab(Type viewModelType)
        {
            ShowTab((TabIndex)Array.IndexOf(tabViewModelTypes, viewModelType));
        }

        /// <summary>
        /// Until the main activity is on top, the tab waits there for it to be created.
        /// </summary>
        public void ShowTab(TabIndex tabIndex)
        {
            // The tab switches at once only when the top activity is the main one.
            if (Activity is MainActivity mainActivity)
            {
                mainActivity.ShowTab(tabIndex);
            }
            else
            {
                MainActivity.PendingTab = tabIndex;
            }
        }

        public void DisplayUrl(string urlPath)
        {
            Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(urlPath)));
        }

        public void GoTo(AppGoToOptions goToApp)
        {
            // Settings opens this app's own details page by its package name; any other option
            // opens the location settings.
            Activity.StartActivity(goToApp == AppGoToOptions.Settings
                ? new Intent(Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Activity.PackageName))
                : new Intent(Settings.ActionLocationSourceSettings));
        }

        public void OpenMaps(double latitude, double longitude)
        {
            // Invariant formatting keeps a decimal point whatever the device language, so 52.5 and
            // 13.4 give geo:52.5,13.4 rather than commas that would split the numbers.
            DisplayUrl(FormattableString.Invariant($"geo:{latitude},{longitude}"));
        }

        /// <summary>
        /// A popup menu of the items, the selected one checked, at the anchor view (or the window).
        /// </summary>
        public void DisplayToolMenu(IToolMenu toolMenu, object anchorView = null)
        {
            // Anything that is not a View, null included, anchors the menu to the whole window.
            var popupMenu = new PopupMenu(Activity, anchorView as View ?? Activity.Window.DecorView);
            for (var index = 0; index < toolMenu.Items.Count; index++)
            {
                // Each item's id is its index, and MenuItemClick hands that index back to Select.
                popupMenu.Menu.Add(0, index, index, toolMenu.Items[index].Title).SetCheckable(true).SetChecked(toolMenu.Items[index].IsSelected);
            }

            popupMenu.MenuItemClick += (sender, e) => toolMenu.Select(e.Item.ItemId);
            // Fires on every close, whether or not an item was chosen.
            popupMenu.DismissEvent += (sender, e) => toolMenu.OnDismissHandler?.Invoke();
            popupMenu.Show();
        }

        /// <summary>
        /// Tells whether the app may use the precise location.
        /// </summary>
        public void RequestLocationAccessPermission(Action<bool> callback)
        {
            // Answers at once from the current grant state, so the callback runs before this
            // method returns.
            callback(Activity.CheckSelfPermission(Manifest.Permission.AccessFineLocation) == Permission.Granted);
        }

        /// <summary>
        /// Titles the main screen's bottom tabs in the current language and recolours them.
        /// </summary>
        public void UpdateAppTintColor()
        {
            (Activity as MainActivity)?.SetupBottom();
        }
    }
}
