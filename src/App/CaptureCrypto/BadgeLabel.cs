using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A label drawn as a pill of the colour given to SetBadgeColor, its text centred.
    /// </summary>
    class BadgeLabel : Label
    {
        Color badgeColor = Color.White;

        public BadgeLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public void SetBadgeColor(Color color)
        {
            badgeColor = color;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float radius = (Height - 1) / 2f;
            using (GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, Width - 1, Height - 1, radius, radius))
            using (Brush brush = new SolidBrush(badgeColor))
            {
                e.Graphics.FillPath(brush, path);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
