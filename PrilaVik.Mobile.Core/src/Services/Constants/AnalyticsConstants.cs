/*
 * Names the analytics events, their property keys and the screens reported to the tracking
 * service. Event names and keys are lowercase snake_case; screen names are capitalised words.
 */
namespace PrilaVik.Mobile.Core.Services.Constants
{
    /// <summary>
    /// Event, property and screen names sent to the tracking service.
    /// </summary>
    public static class AnalyticsConstants
    {
        #region Events

        /// <summary>
        /// Because these are const, callers in other assemblies compile the values in, so a changed
        /// value takes effect only once those assemblies are rebuilt.
        /// </summary>
        public const string EventViewScreen = "view_screen";
        public const string EventViewOnWebsite = "view_on_website";
        public const string EventViewPrivacyPolicy = "view_privacy_policy";
        public const string EventViewTermsOfUse = "view_terms_of_use";
        public const string EventSignOut = "sign_out";
        public const string EventViewForgotPassword = "view_forgot_password";
        public const string EventForgotPassword = "forgot_password";
        public const string EventChangeDomain = "change_domain";
        public const string EventClearCache = "clear_cache";
        public const string EventChangeLanguage = "change_language";

        #endregion

        #region Event properties

        /// <summary>
        /// These keys go into AnalyticsEvent.WithProperty, where setting the same key again
        /// replaces the earlier value.
        /// </summary>
        public const string EventPropertyUrl = "url";
        public const string EventPropertyLanguageId = "language_id";
        public const string EventPropertyLanguageCode = "language_code";

        #endregion

        #region Screen names

        public const string ScreenNameAccount = "Account";
        public const string ScreenNameCard = "Card";
        public const string ScreenNameCategory = "Category";
        public const string ScreenNameCustomer = "Customer";
        public const string ScreenNameLanguages = "Languages";
        public const string ScreenNameOrder = "Order";
        public const string ScreenNameProduct = "Product";
        public const string ScreenNamePromotion = "Promotion";
        public const string ScreenNameService = "Service";
        public const string ScreenNameSettings = "Settings";
        public const string ScreenNameShowroom = "Showroom";
        /// <summary>
        /// This is the only screen name that contains a space.
        /// </summary>
        public const string ScreenNameSignIn = "Sign In";

        #endregion
    }
}
