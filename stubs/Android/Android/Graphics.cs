// Stands in for Mono.Android's Android.Graphics, Android.Text, Android.Text.Style and Android.Webkit
// types that the app uses.
using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b, int a) : this(a << 24 | r << 16 | g << 8 | b)
        {
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        /// <summary>
        /// Reads "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex strings are read here. A colour name such as "red", which Android's
            // parseColor accepts, makes uint.Parse throw a FormatException instead.
            var value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
        }

        public int ToArgb() => argb;

        public static implicit operator int(Color color) => color.argb;
    }

    /// <summary>
    /// A picture of ARGB pixels, row by row.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] colors;

        private Bitmap(int[] colors, int width, int height)
        {
            this.colors = colors;
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) => new Bitmap((int[])colors.Clone(), width, height);

        /// <summary>
        /// No bounds are checked here, so an x past Width reads a pixel of the next row. Android's
        /// getPixel throws an IllegalArgumentException for a point outside the bitmap.
        /// </summary>
        public int GetPixel(int x, int y) => colors[y * Width + x];

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }

        public bool UnderlineText { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public int Bottom { get; set; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassPhone = 3,
        TextVariationPassword = 128
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public class TextPaint : Paint
    {
    }

    public abstract class Layout : Java.Lang.Object
    {
        public sealed class Alignment : Java.Lang.Object
        {
            private Alignment()
            {
            }

            public static Alignment AlignCenter { get; } = new Alignment();
        }
    }

    /// <summary>
    /// Text with spans; spans only style text, which the device screen does not show.
    /// </summary>
    public class SpannableStringBuilder : Java.Lang.Object
    {
        private readonly string text;

        public SpannableStringBuilder(string text)
        {
            this.text = text;
        }

        public virtual void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString() => text;
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    /// <summary>
    /// Lets taps reach a text's link spans; the device screen shows no spans.
    /// </summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(View widget);

        public virtual void UpdateDrawState(TextPaint ds)
        {
        }
    }

    public class AlignmentSpanStandard : Java.Lang.Object
    {
        public AlignmentSpanStandard(Layout.Alignment align)
        {
        }
    }
}

namespace Android.Webkit
{
    /// <summary>
    /// A web view; the device screen shows the HTML it was given.
    /// </summary>
    public class WebView : ViewGroup
    {
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Data { get; private set; }

        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Data = data;
    }
}

// PrilaVik.Mobile.Droid imports these namespaces without using anything in them.
namespace Android.Animation
{
    internal static class Unused
    {
    }
}

namespace Android.Media
{
    internal static class Unused
    {
    }
}

namespace Android.Views.Animations
{
    internal static class Unused
    {
    }
}
