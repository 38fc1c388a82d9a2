using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class CircleControl : Control
    {
        private Color backColor = Color.Gray;
        private Color borderColor = Color.Empty;
        private Image displayImage;
        private int borderWidth = 2;

        public CircleControl(Color? fillColor = null)
        {
            SetFillColor(fillColor ?? backColor);
        }

        public Color GetFillColor()
        {
            return backColor;
        }

        public void SetFillColor(Color value)
        {
            if (value == Color.Transparent) return;
            backColor = value;
            Invalidate();
        }

        public Color GetBorderColor()
        {
            return borderColor;
        }

        public void SetBorderColor(Color value)
        {
            borderColor = value;
            Invalidate();
        }

        public int GetBorderWidth()
        {
            return borderWidth;
        }

        public void SetBorderWidth(int value)
        {
            borderWidth = value;
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            DrawRoundControl(e.Graphics);
        }

        private void DrawRoundControl(Graphics g)
        {
            var brush = new SolidBrush(backColor);
            var rectangle = new Rectangle(new Point(0, 0), new Size(Width - 1, Height - 1));

            g.FillEllipse(brush, rectangle);
            brush.Dispose();

            if (borderColor != Color.Empty)
            {
                var pen = new Pen(borderColor, borderWidth) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset };

                g.DrawEllipse(pen, rectangle);
                pen.Dispose();
            }

            if (displayImage != null)
            {
                ImageExtensions.DrawImageFit(g, displayImage, rectangle);
            }

            if (Text.Length > 0)
            {
                TextRenderer.DrawText(g, Text, Font, rectangle, ForeColor, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }
    }
}
