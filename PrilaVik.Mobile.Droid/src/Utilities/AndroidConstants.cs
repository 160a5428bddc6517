/*
 * Holds shared string constants: placeholder SVG image file names, with and without a white
 * border, the SVG file extension, a shortcut id key and a channel name.
 */
namespace PrilaVik.Mobile.Droid.Utilities
{
    public static class AndroidConstants
    {
        public const string DefaultImagePath = "no_image.svg";
        public const string DefaultImagePathWithWhiteBorder = "no_image_with_white_border.svg";

        public const string SvgExtension = ".svg";
        public const string ShortcutIdKey = "shortcut_id";
        public const string ChannelName = "channel_b2bmobile";
    }
}
