using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A box laid over its parent (it adds itself to it) showing a text over a bar split at a percentage:
    /// SetPercent where the split falls, SetSplitColor the filled part, SetTextPadding the text's inset.
    /// </summary>
    class PercentSplitBox : Control
    {
        int percent;
        int textPadding;
        Color splitColor = Color.Gray;

        public PercentSplitBox(Control parent)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            parent.Controls.Add(this);
            BringToFront();
        }

        public void SetPercent(int percent)
        {
            this.percent = Math.Max(0, Math.Min(100, percent));
            Invalidate();
        }

        public void SetTextPadding(int padding)
        {
            textPadding = padding;
            Invalidate();
        }

        public void SetSplitColor(Color color)
        {
            splitColor = color;
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(splitColor))
            {
                e.Graphics.FillRectangle(brush, 0, 0, Width * percent / 100, Height);
            }
            Rectangle textBounds = new Rectangle(textPadding, 0, Math.Max(0, Width - 2 * textPadding), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }
}
