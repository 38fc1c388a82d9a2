using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Shared
{
    /// <summary>
    /// Icons of the study activities, drawn: a page marked with the file's extension, a test sheet, a completion tick.
    /// </summary>
    static class FileIcons
    {
        const int IconSize = 48;

        public static Image GetFileIcon(string extension)
        {
            string label = (extension ?? "").TrimStart('.').ToUpperInvariant();
            return DrawPage(ThemeColors.FocusColor, label);
        }

        public static Image GetTestIcon()
        {
            return DrawPage(ThemeColors.WarningColor, "TEST");
        }

        public static Image GetCompleteIcon()
        {
            Bitmap bitmap = new Bitmap(IconSize, IconSize);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Brush back = new SolidBrush(ThemeColors.SuccessColor))
            using (Pen tick = new Pen(Color.White, IconSize / 8f))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillEllipse(back, 1, 1, IconSize - 2, IconSize - 2);
                graphics.DrawLines(tick, new[]
                {
                    new PointF(IconSize * 0.27f, IconSize * 0.52f),
                    new PointF(IconSize * 0.43f, IconSize * 0.68f),
                    new PointF(IconSize * 0.74f, IconSize * 0.34f)
                });
            }
            return bitmap;
        }

        static Image DrawPage(Color color, string label)
        {
            Bitmap bitmap = new Bitmap(IconSize, IconSize);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Brush page = new SolidBrush(Color.White))
            using (Pen border = new Pen(color, 2f))
            using (Brush band = new SolidBrush(color))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                Rectangle sheet = new Rectangle(8, 2, IconSize - 16, IconSize - 4);
                graphics.FillRectangle(page, sheet);
                graphics.DrawRectangle(border, sheet);
                Rectangle strip = new Rectangle(4, IconSize / 2, IconSize - 8, 14);
                graphics.FillRectangle(band, strip);
                StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                graphics.DrawString(label, font, Brushes.White, strip, format);
            }
            return bitmap;
        }
    }
}
