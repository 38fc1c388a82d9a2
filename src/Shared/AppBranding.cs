using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Shared
{
    /// <summary>
    /// The program's mark: its picture (drawn, the artwork is not part of this tree), its window icon and its second colour.
    /// </summary>
    static class AppBranding
    {
        public static readonly Color SecondaryColor = ThemeColors.AccentColor;

        static Image appImage;
        static Icon appIcon;

        public static Image AppImage
        {
            get
            {
                if (appImage == null)
                {
                    appImage = DrawMark(64);
                }
                return appImage;
            }
        }

        public static Icon AppIcon
        {
            get
            {
                if (appIcon == null)
                {
                    appIcon = Icon.FromHandle(DrawMark(32).GetHicon());
                }
                return appIcon;
            }
        }

        static Bitmap DrawMark(int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Brush back = new SolidBrush(ThemeColors.FocusColor))
            using (Font font = new Font(FontFamily.GenericSansSerif, size * 0.36f, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.FillEllipse(back, 0, 0, size - 1, size - 1);
                StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                graphics.DrawString("TC", font, Brushes.White, new RectangleF(0, 0, size, size), format);
            }
            return bitmap;
        }
    }
}
