using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// The option letter of a ScoreTile (A for Index 1, B for 2 ...): checked when the option is picked,
    /// and after the correction a tick (TickStyle) or a cross beside the letter (ShowMark).
    /// </summary>
    class LetterButton : Control
    {
        public Color HoverColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color CheckedColor { get; set; }
        public Color UncheckedColor { get; set; }
        public int Index { get; set; }
        public bool Checked { get; set; }
        public bool ShowMark { get; set; }
        public bool TickStyle { get; set; }

        private bool hovered;

        public LetterButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            // a click picks the option but leaves the focus where it is, so the runner's keys keep working
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            hovered = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            hovered = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackgroundColor);
            int size = Height - 4;
            Rectangle box = new Rectangle(2, 2, size, size);
            Color fill = Checked ? CheckedColor : (hovered ? HoverColor : UncheckedColor);
            using (SolidBrush brush = new SolidBrush(fill))
            {
                g.FillEllipse(brush, box);
            }
            TextRenderer.DrawText(g, char.ConvertFromUtf32(64 + Index), Font, box, Checked ? Color.White : ThemeColors.TextColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (!ShowMark)
            {
                return;
            }
            Rectangle mark = new Rectangle(box.Right + 6, 2 + size / 4, size / 2, size / 2);
            using (Pen pen = new Pen(TickStyle ? ThemeColors.SuccessColor : ThemeColors.WarningColor, 3))
            {
                if (TickStyle)
                {
                    g.DrawLines(pen, new Point[] { new Point(mark.Left, mark.Top + mark.Height / 2), new Point(mark.Left + mark.Width / 3, mark.Bottom), new Point(mark.Right, mark.Top) });
                }
                else
                {
                    g.DrawLine(pen, mark.Left, mark.Top, mark.Right, mark.Bottom);
                    g.DrawLine(pen, mark.Left, mark.Bottom, mark.Right, mark.Top);
                }
            }
        }
    }
}
