using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A label drawn as a rounded button: a fill colour, its image on the left or right of the text, lighter while the
    /// pointer is over it, and optionally a bar along its bottom (a button that opens something below it).
    /// setMask and SetCornerRadius set the corner radius; SetFillColor the fill, SetInnerPadding the inner padding, SetHoverEffect the hover effect, SetImageGap the image-text gap.
    /// </summary>
    class ImageButton : Label
    {
        Color fillColor = Color.SteelBlue;
        int cornerRadius;
        int innerPadding = 4;
        int imageGap;
        bool hoverEffect = true;
        bool imageOnLeft = true;
        bool itemBelow;
        int maskHeight = 4;
        bool hovered;

        public ImageButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public void SetImageOnLeft(bool onLeft)
        {
            imageOnLeft = onLeft;
            Invalidate();
        }

        public void setMask(int radius)
        {
            cornerRadius = radius;
            Invalidate();
        }

        public void SetCornerRadius(int radius)
        {
            setMask(radius);
        }

        public void SetFillColor(Color color)
        {
            fillColor = color;
            Invalidate();
        }

        public void SetInnerPadding(int padding)
        {
            innerPadding = padding;
            Invalidate();
        }

        public void SetHoverEffect(bool enabled)
        {
            hoverEffect = enabled;
            Invalidate();
        }

        public void SetImageGap(int gap)
        {
            imageGap = gap;
            Invalidate();
        }

        public void setMaskHeight(int height)
        {
            maskHeight = height;
            Invalidate();
        }

        public void showItemBelow(bool show)
        {
            itemBelow = show;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hovered = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Color fill = !Enabled ? Color.Silver : (hovered && hoverEffect ? ControlPaint.Light(fillColor) : fillColor);
            int radius = Math.Min(cornerRadius, Math.Min(Width, Height) / 2);
            using (GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, Width - 1, Height - 1, radius, radius))
            using (Brush brush = new SolidBrush(fill))
            {
                graphics.FillPath(brush, path);
                if (itemBelow && maskHeight > 0)
                {
                    graphics.SetClip(path);
                    using (Brush bar = new SolidBrush(ControlPaint.Dark(fill)))
                    {
                        graphics.FillRectangle(bar, 0, Height - maskHeight, Width, maskHeight);
                    }
                    graphics.ResetClip();
                }
            }
            Rectangle content = new Rectangle(innerPadding, 0, Math.Max(0, Width - 2 * innerPadding), Height);
            if (Image != null)
            {
                int imageSide = Math.Min(Image.Height, Height - 2 * innerPadding);
                int imageWidth = imageSide * Image.Width / Math.Max(1, Image.Height);
                int x = imageOnLeft ? content.Left : content.Right - imageWidth;
                if (string.IsNullOrEmpty(Text))
                {
                    x = (Width - imageWidth) / 2;
                }
                graphics.DrawImage(Image, new Rectangle(x, (Height - imageSide) / 2, imageWidth, imageSide));
                int used = imageWidth + imageGap;
                content = new Rectangle(imageOnLeft ? content.Left + used : content.Left, 0, Math.Max(0, content.Width - used), Height);
            }
            if (!string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(graphics, Text, Font, content, ForeColor, TextFlags(TextAlign) | TextFormatFlags.EndEllipsis);
            }
        }

        static TextFormatFlags TextFlags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.VerticalCenter;
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                flags |= TextFormatFlags.Right;
            }
            return flags;
        }
    }
}
