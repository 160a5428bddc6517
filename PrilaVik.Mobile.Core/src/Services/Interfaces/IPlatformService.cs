/*
 * Gathers the platform-specific UI operations that shared code calls. These cover alerts,
 * text-field prompts, toasts, loading indicators, haptics, tab switching, URL and map display,
 * settings navigation, tool menus, location permission and tint updates. DisplayAlertAsync returns
 * the chosen AlertAction, while the text-field alert passes its input to an async callback.
 */
using System;
using System.Threading.Tasks;
using PrilaVik.Mobile.Core.Helpers;

namespace PrilaVik.Mobile.Core.Services.Interfaces
{
    public interface IPlatformService
    {
        /// <summary>
        /// Gives the fallback image path that MakeImageUrl returns for an empty path.
        /// </summary>
        string ImageNotFoundImagePath { get; }
        void DisplayNoResultAlert(string title, string message, string ok);

        Task<AlertAction> DisplayAlertAsync(string title, string message, string ok, string cancel = null);

        void DisplayTextFieldAlert(string title, string message, string ok, string cancel = null, Func<string, Task> callback = null, string textFieldPlaceholder = null, string textFieldText = null, bool isSecure = true);

        void DisplayToast(string message, double durationSeconds = 3d);

        void DisplayLoadingIndicator();

        void RemoveLoadingIndicator();

        void HapticFeedback(HapticType type);

        void ShowTab(Type viewModelType);

        void ShowTab(ViewModels.Menu.TabIndex tabIndex);

        void DisplayUrl(string urlPath);

        /// <summary>
        /// Goes to application settings or location settings.
        /// </summary>
        void GoTo(AppGoToOptions goToApp);

        void OpenMaps(double latitude, double longitude);

        void DisplayToolMenu(IToolMenu toolMenu, object anchorView = null);

        void RequestLocationAccessPermission(Action<bool> callback);

        void UpdateAppTintColor();
    }
}
