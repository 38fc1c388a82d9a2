using System.Drawing;

namespace Shared
{
    /// <summary>
    /// The program's palette: the colours the screens draw with.
    /// </summary>
    static class ThemeColors
    {
        public static readonly Color SecondaryGrey = ColorTranslator.FromHtml("#37474F");
        public static readonly Color SecondaryGreyHover = ColorTranslator.FromHtml("#607D8B");
        public static readonly Color FocusColor = ColorTranslator.FromHtml("#1976D2");
        public static readonly Color SuccessColor = ColorTranslator.FromHtml("#2E7D32");
        public static readonly Color WarningColor = ColorTranslator.FromHtml("#EF6C00");
        public static readonly Color HeaderBackColor = ColorTranslator.FromHtml("#C62828");
        public static readonly Color ChartBlueColor = ColorTranslator.FromHtml("#4FC3F7");
        public static readonly Color TabBackColor = ColorTranslator.FromHtml("#ECEFF1");
        public static readonly Color BorderColor = ColorTranslator.FromHtml("#455A64");
        public static readonly Color GridLineColor = ColorTranslator.FromHtml("#E67E00");
        public static readonly Color AccentColor = ColorTranslator.FromHtml("#00897B");
        public static readonly Color AccentColorLight = ColorTranslator.FromHtml("#B2DFDB");
        public static readonly Color TextColor = ColorTranslator.FromHtml("#212121");
        public static readonly Color DarkGrayShade = ColorTranslator.FromHtml("#424242");
        public static readonly Color HighlightPanelColor = ColorTranslator.FromHtml("#F5F5F5");
        public static readonly Color PrimaryBlue = ColorTranslator.FromHtml("#0D47A1");
        public static readonly Color SelectionColor = ColorTranslator.FromHtml("#1565C0");
        public static readonly Color LinkColor = ColorTranslator.FromHtml("#1565C0");
        public static readonly Color LinkHoverColor = ColorTranslator.FromHtml("#0D47A1");
        public static readonly Color ButtonHoverTextColor = ColorTranslator.FromHtml("#9E9E9E");
        public static readonly Color ButtonForeColor = ColorTranslator.FromHtml("#FFFFFF");
        public static readonly Color ButtonBackColor = ColorTranslator.FromHtml("#E3F2FD");
        public static readonly Color ButtonColor = ColorTranslator.FromHtml("#E0F2F1");
        public static readonly Color ButtonTextColor = ColorTranslator.FromHtml("#FAFAFA");
        public static readonly Color ButtonBorderColor = ColorTranslator.FromHtml("#37474F");
        public static readonly Color DisabledTextColor = ColorTranslator.FromHtml("#BDBDBD");
    }
}
