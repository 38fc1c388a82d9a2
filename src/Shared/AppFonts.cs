using System.Drawing;

namespace Shared
{
    /// <summary>
    /// The program's fonts.
    /// </summary>
    static class AppFonts
    {
        public static readonly Font BaseFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);
        public static readonly Font BaseFontBold = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
        public static readonly Font LargeFontBold = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
        public static readonly Font SmallFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
    }
}
