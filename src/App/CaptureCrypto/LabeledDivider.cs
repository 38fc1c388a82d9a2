using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A heading with a line: its text on the left, then a line of LineColor (also set by SetLineColor) and LineThickness across the rest,
    /// TextGap pixels after the text. With no text and the line as thick as the control it is a plain bar.
    /// </summary>
    class LabeledDivider : Control
    {
        public int TextGap { get; set; } = 8;
        public Color LineColor { get; set; } = Color.Gray;
        public int LineThickness { get; set; } = 1;

        public LabeledDivider()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public void SetLineColor(Color color)
        {
            LineColor = color;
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
            int lineStart = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                Size textSize = TextRenderer.MeasureText(e.Graphics, Text, Font);
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(0, 0, textSize.Width, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                lineStart = textSize.Width;
            }
            lineStart += TextGap;
            int thickness = Math.Max(1, Math.Min(LineThickness, Height));
            using (Brush brush = new SolidBrush(LineColor))
            {
                e.Graphics.FillRectangle(brush, lineStart, (Height - thickness) / 2, Math.Max(0, Width - lineStart), thickness);
            }
        }
    }
}
