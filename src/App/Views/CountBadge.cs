using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Shared;

namespace App.Views
{
    /// <summary>
    /// A question number in ButtonGridView/ButtonListView: selected (the question shown), active (answered),
    /// and with the shade the share of the mark earned along its foot and the mark in its corner.
    /// StatusTreeNode is the same thing as a tree node.
    /// </summary>
    class CountBadge : Control
    {
        private int number;
        private Color selectedColor = Color.SteelBlue;
        private Color activeColor = Color.LightSteelBlue;
        private Color inactiveColor = Color.WhiteSmoke;
        private int cornerRadius;
        private bool selected;
        private bool active;
        private bool shade;
        private float progress;
        private int grade;

        public CountBadge()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Font = AppFonts.BaseFontBold;
        }

        public void SetNumber(int number) { this.number = number; Invalidate(); }
        public void SetSelectedColor(Color color) { selectedColor = color; Invalidate(); }
        public void SetActiveColor(Color color) { activeColor = color; Invalidate(); }
        public void SetInactiveColor(Color color) { inactiveColor = color; Invalidate(); }
        public void SetCornerRadius(int radius) { cornerRadius = radius; Invalidate(); }
        public void SetSelected(bool value) { selected = value; Invalidate(); }
        public void SetActive(bool value) { active = value; Invalidate(); }
        public bool IsActive() => active;
        public void ShowShade(bool value) { shade = value; Invalidate(); }
        public void SetProgress(float value) { progress = value; Invalidate(); }
        public void SetGrade(int value) { grade = value; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Parent != null ? Parent.BackColor : BackColor);
            Rectangle box = new Rectangle(0, 0, Width - 1, Height - 1);
            Color fill = selected ? selectedColor : (active ? activeColor : inactiveColor);
            using (GraphicsPath path = RoundedBox(box, cornerRadius))
            using (SolidBrush brush = new SolidBrush(fill))
            {
                g.FillPath(brush, path);
                if (shade)
                {
                    Rectangle foot = new Rectangle(box.Left, box.Bottom - 6, box.Width, 6);
                    g.SetClip(path);
                    g.FillRectangle(Brushes.Gainsboro, foot);
                    using (SolidBrush earned = new SolidBrush(ThemeColors.SuccessColor))
                    {
                        g.FillRectangle(earned, foot.Left, foot.Top, foot.Width * progress, foot.Height);
                    }
                    g.ResetClip();
                }
            }
            Color text = (selected || active) ? Color.White : ThemeColors.TextColor;
            TextRenderer.DrawText(g, number.ToString(), Font, box, text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (shade)
            {
                TextRenderer.DrawText(g, grade.ToString(), AppFonts.SmallFont, new Rectangle(box.Right - 18, 2, 16, 16), text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        private static GraphicsPath RoundedBox(Rectangle box, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            if (radius <= 0)
            {
                path.AddRectangle(box);
                return path;
            }
            int d = radius * 2;
            path.AddArc(box.Left, box.Top, d, d, 180, 90);
            path.AddArc(box.Right - d, box.Top, d, d, 270, 90);
            path.AddArc(box.Right - d, box.Bottom - d, d, d, 0, 90);
            path.AddArc(box.Left, box.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
