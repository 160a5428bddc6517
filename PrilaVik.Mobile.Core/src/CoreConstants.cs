/*
 * Collects shared strings: navigation bundle keys, the keys under which screens store reload flags
 * in the navigation state, and display formats for currency, dates and numbers. Apart from the
 * three const bundle keys, the members are static fields that are not readonly, so any code can
 * change them for the whole app.
 */
using System.Collections.Generic;

namespace PrilaVik.Mobile.Core
{
    public static class CoreConstants
    {
        public const string BundleResetStackKey = "ResetStack";

        // Nav Bundle Keys
        public const string BundlePresenterKey = "Presenter";
        public const string BundlePresenterRootValue = "Root";

        /// <summary>
        /// Each value is a dictionary key in the navigation state. A screen that sets a flag and
        /// the screen that reads it must use the same field, because the strings differ in style:
        /// some end in Key and some do not.
        /// </summary>
        public static string HomeShouldReloadKey = "HomeShouldReloadKey";
        public static string AccountShouldReloadKey = "AccountShouldReloadKey";
        public static string MainShouldReloadKey = "MainShouldReloadKey";
        public static string CurrentLanguageKey = "CurrentLanguageKey";
        public static string CardShouldReloadKey = "CardShouldReload";
        public static string CardDetailsShouldReloadKey = "CardDetailsShouldReload";
        public static string OrderShouldReloadKey = "OrderShouldReload";
        public static string ProductShouldReloadKey = "ProductShouldReload";
        public static string PromotionShouldReloadKey = "PromotionShouldReload";
        public static string PromotionDetailsShouldReloadKey = "PromotionDetailsShouldReload";
        public static string ServiceShouldReloadKey = "ServiceShouldReload";
        public static string CustomerShouldReloadKey = "CustomerShouldReload";
        public static string UserShouldReloadKey = "UserShouldReload";
        public static string ChangePasswordShouldReloadKey = "ChangePasswordShouldReload";
        public static string ServiceDetailsShouldReloadKey = "ServiceDetailsShouldReload";
        public static string ShowroomShouldReloadKey = "ShowroomShouldReload";
        public static string CustomerInformationShouldReloadKey = "CustomerInformationShouldReload";
        public static string LoginShouldReloadKey = "LoginShouldReloadKey";
        public static string CategoryShouldReloadKey = "CategoryShouldReload";

        public static string CurrencySymbol = "$";
        public static string DateFormatString = "dd/MM/yyyy";
        public static string DateFormatFullMonthString = "MMMM dd, yyyy";
        public static string DateTimeFormatString = "dd/MM/yyyy HH:mm:ss";
        /// <summary>
        /// This is a custom .NET format that uses the current culture's group separator. For
        /// example, 1234567 gives 1,234,567 and 1234.5 rounds to 1,235, while zero gives an empty
        /// string because # placeholders drop insignificant zeros.
        /// </summary>
        public static string NumberFormatString = "#,###";
        public static string SearchQuery = string.Empty;
        public static string CurrentDateType = "30d";

        /// <summary>
        /// Built at type initialization from the key values at that moment. Static initializers run
        /// in text order, so this must stay below the keys or it would fill with nulls. It lists 17
        /// keys and does not contain CurrentLanguageKey or CategoryShouldReloadKey.
        /// </summary>
        public static List<string> AllLoadKeys = new List<string>
        {
            HomeShouldReloadKey,
            AccountShouldReloadKey,
            MainShouldReloadKey,
            CardShouldReloadKey,
            CardDetailsShouldReloadKey,
            OrderShouldReloadKey,
            ProductShouldReloadKey,
            PromotionShouldReloadKey,
            PromotionDetailsShouldReloadKey,
            ServiceShouldReloadKey,
            CustomerShouldReloadKey,
            UserShouldReloadKey,
            ChangePasswordShouldReloadKey,
            ServiceDetailsShouldReloadKey,
            ShowroomShouldReloadKey,
            CustomerInformationShouldReloadKey,
            LoginShouldReloadKey
        };
    }
}
