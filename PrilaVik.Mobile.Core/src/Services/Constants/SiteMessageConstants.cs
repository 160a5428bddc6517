/*
 * Pairs message keys with default texts: each Name field holds a key string, and the Default field
 * with the same suffix holds text passed through Localized. All fields are static readonly, so
 * every Localized call runs once, while the class initializes, and its result is kept from then
 * on.
 */
namespace PrilaVik.Mobile.Core.Services.Constants
{
    public class SiteMessageConstants
    {
        public static readonly string NameMobileAppAccountUnauthenticatedDescription = "MobileApp_Account_Unauthenticated_Description";
        public static readonly string NameMobileAppLaunchAppDescription = "MobileApp_Launch_AppDescription";
        public static readonly string NameMobileAppSignInAgreement = "MobileApp_SignIn_Agreement";
        public static readonly string NameMobileAppAlertNoInternet = "MobileApp_Alert_NoInternet";
        public static readonly string NameMobileAppAlertNoInternetDescription = "MobileApp_Alert_NoInternet_Description";
        public static readonly string NameMobileAppAlertCameraAccessDenied = "MobileApp_Alert_CameraAcess_Denied";
        public static readonly string NameMobileAppAlertCommunicationError = "MobileApp_Alert_Communication_Error";


        /// <summary>
        /// Has no Name counterpart, unlike every other Default field below it.
        /// </summary>
        public static readonly string DefaultNoResultsMessage = "Item(s) not found.".Localized();
        public static readonly string DefaultMobileAppAccountUnauthenticatedDescription = "To view previous orders, lists, and other features, please sign in to your account.".Localized();
        public static readonly string DefaultMobileAppLaunchAppDescription = "The purpose of this app is to allow existing customers to access their environments. If you are new to customer and interested in gaining access to the mobile app, please visit us at appvendor.example and we will be happy to assist you. Existing customers may proceed with login.".Localized();
        /// <summary>
        /// {0} and {1} are composite format placeholders for two further texts; Localized is
        /// applied to the pattern before string.Format fills them.
        /// </summary>
        public static readonly string DefaultMobileAppSignInAgreement = "By logging in, you agree to the {0} and {1}".Localized();
        public static readonly string DefaultMobileAppAlertNoInternet = "No Internet Connection".Localized();
        public static readonly string DefaultMobileAppAlertNoInternetDescription = "Please connect to a wifi network or a mobile data connection to continue.".Localized();
        public static readonly string DefaultMobileAppAlertCameraAccessDenied = "Access to camera has been denied. Please go to settings to enable access.".Localized();
        public static readonly string DefaultMobileAppAlertCommunicationError = "There was an error communicating with the server.".Localized();

        public static void ResetSiteMessageValues()
        {
        }
    }
}
