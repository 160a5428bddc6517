using System.Drawing;

namespace PrilaVik.Mobile.Core
{
    /// <summary>
    /// These are mutable static fields, not constants, so any code can reassign them at runtime.
    /// </summary>
    public static class AppColors
    {
        /// <summary>
        /// Color is a struct, so this original value stays unchanged when PrimaryColor is
        /// reassigned.
        /// </summary>
        public static Color DefaultPrimaryColor = Color.FromArgb(237, 26, 35);
        /// <summary>
        /// Static initializers run top to bottom, so DefaultPrimaryColor must stay declared above
        /// this field. Otherwise this would copy an unset, empty Color.
        /// </summary>
        public static Color PrimaryColor = DefaultPrimaryColor;

        public static Color HeaderTextColor = Color.FromArgb(255, 255, 255);// FFFFFF
        public static Color CursorColor = Color.FromArgb(0x7F, 0x7F, 0x7F); // R:127 G:127 B:127

        public static Color DenyTextColor = Color.FromArgb(247, 99, 104); // R:247 G:99 B:104

        public static Color DividerColor = Color.FromArgb(199, 199, 199);          // #C7C7C7

        public static Color ListBackgroundColor = Color.FromArgb(244, 244, 244);   // #f4f4f4

        public static Color InStockColor = Color.FromArgb(0x33, 0x33, 0x33); // R:51 G:51 B:51
        public static Color LowStockColor = Color.FromArgb(208, 191, 0); // R:208 G:191 B:0
        public static Color OutOfStockColor = Color.FromArgb(255, 59, 48); // R:255 G:59 B:48

        public static Color DefaultBorderColor = Color.FromArgb(102, 102, 102);    // #666666     R:102 G:102 B:102
        public static Color ListBorderColor = Color.FromArgb(228, 228, 228);       // #e4e4e4

        public static Color DarkGrayTextColor = Color.FromArgb(51, 51, 51);        // R:51 G:51 B:51
        public static Color MediumGrayTextColor = Color.FromArgb(0x66, 0x66, 0x66); // R:102 G:102 B:102

        public static Color LightGrayTextColor = Color.FromArgb(0x33, 0x33, 0x33); // R:51 G:51 B:51
        public static Color UnselectedTextColor = Color.FromArgb(102, 102, 102);    // R:102 G:102 B:102
        public static Color SelectedTextColor = Color.FromArgb(0x99, 0x99, 0x99);  // R:153 G:153 B:153

        public static Color HintTextColor = Color.FromArgb(153, 153, 153);

        public static Color InvalidColor = Color.FromArgb(0xFF, 0x3B, 0x30);  // FF3B30
        public static Color SuccessColor = Color.FromArgb(0x77, 0xbc, 0x1f);  // #77BC1F	   R:119 G:188 B:31

        public static Color ButtonDisabledColor = Color.FromArgb(0xe4, 0xe4, 0xe4);            // #E4E4E4    R:228 G:228 B:228
        public static Color ButtonBorderColor = Color.FromArgb(153, 153, 153);     // #999999    R:153 G:153 B:153

        public static Color ButtonAddColor = Color.FromArgb(29, 185, 84);       // #1DB954    R:29 G:185 B:84
        public static Color ButtonDeleteColor = Color.FromArgb(0xFF, 0x3B, 0x30);     // #FF3B30    R:255 G:59 B:48
        public static Color ButtonLeaveColor = Color.FromArgb(208, 191, 0);       // #D0bF00    R:208 G:191 B:0
        public static Color ButtonRefreshColor = Color.FromArgb(0xcf, 0xcf, 0xcf);      // #CFCFCF    R:207 G:207 B:207
        public static Color ButtonEditColor = Color.FromArgb(3, 159, 56);         // #039F38    R:3 G:159 B:56

        public static Color NavIconUncheckedColor = Color.FromArgb(51, 51, 51);    // #333333    R:51 G:51 B:51

        public static Color GradientFirstColor = Color.White;
        public static Color GradientSecondColor = Color.FromArgb(234, 234, 234);    // #EAEAEA R:234 G:234 B:234

        /// <summary>
        /// Emits uppercase #RRGGBB and drops alpha; for example, (237, 26, 35) gives "#ED1A23".
        /// </summary>
        public static string ColorToHex(Color color)
        {
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
