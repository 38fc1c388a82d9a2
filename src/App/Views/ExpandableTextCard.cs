using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using App.CaptureCrypto;
using Shared;

namespace App.Views
{
    class ExpandableTextCard : SectionHost
    {
        private Color _backgroundColor;
        private Color _fontColor;
        private Color _hoverColor;
        private Color _baseColor;
        private Color _groupTextColor;
        private string _Text;
        private string _Group;
        private Image _ArrowDown;
        private Image _ArrowRight;
        private Image _Arrow;
        private int _SmallTextSize;

        public ExpandableTextCard(string title)
        {
            _backgroundColor = Color.Green;
            _fontColor = Color.Black;

            string[] parts = title.Split(new string[] { StringTable.GetText293() }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1)
            {
                _Text = title;
            }
            else
            {
                string[] leadingParts = new string[parts.Length - 1];
                Array.Copy(parts, leadingParts, parts.Length - 1);

                _Text = parts[parts.Length - 1];
                _Group = string.Join(StringTable.GroupSeparator(), leadingParts);
            }
            _ArrowDown = ImageExtensions.ResizeImage(ImageExtensions.TintImage(TestCentre.Properties.Resources.arrow_down1, System.Drawing.Color.Black), new Size(32, 32), true);
            _ArrowRight = ImageExtensions.ResizeImage(ImageExtensions.TintImage(TestCentre.Properties.Resources.arrow_right1, System.Drawing.Color.Black), new Size(32, 32), true);
            _Arrow = _ArrowRight;

            _groupTextColor = ThemeColors.SecondaryGrey;
            _hoverColor = ThemeColors.ButtonColor;
            _baseColor = ThemeColors.ButtonTextColor;
            _backgroundColor = _baseColor;
        }
               

        private void _FillSizes()
        {
            int textWidth = _GetLabelWidth();
            int textHeight = ImageExtensions.MeasureTextWithBitmap(_Text, AppFonts.BaseFontBold, textWidth, int.MaxValue, TextFormatFlags.WordBreak).Height;
            height = textHeight + 40;
            if (!string.IsNullOrEmpty(_Group))
            {
                _SmallTextSize = ImageExtensions.MeasureTextWithBitmap(_Group, AppFonts.BaseFont, textWidth, int.MaxValue, TextFormatFlags.WordBreak).Height;
                _SmallTextSize += 4;
                height += _SmallTextSize;
            }
        }

        private int _GetLabelWidth()
        {
            return width - 20 - _Arrow.Width - 4;
        }

        override public Control CreateView()
        {
            _FillSizes();
            _fontColor = ThemeColors.ButtonBorderColor;
            Control panel = new Control();
            panel.Width = width;
            panel.Height = height;
            panel.Margin = new Padding(0);
            panel.Padding = new Padding(0);
            panel.Left = 0;
            panel.Top = 0;
            panel.Cursor = Cursors.Hand;
            panel.Click += _OnClick;
            panel.Paint += _OnPaint;
            panel.MouseEnter += _OnMouseEnter;
            panel.MouseLeave += _OnMouseLeave;

            var g = panel.CreateGraphics();
            _DrawItem(g);
            return panel;
        }

        private void _OnMouseLeave(object sender, EventArgs e)
        {
            _backgroundColor = _baseColor;
            _DrawItem(((Control)sender).CreateGraphics());
        }

        private void _OnMouseEnter(object sender, EventArgs e)
        {
            _backgroundColor = _hoverColor;
            _DrawItem(((Control)sender).CreateGraphics());
        }


        private void _OnClick(object sender, EventArgs e)
        {
            ActiveSection.Toggle();
        }

        private void _OnPaint(object sender, PaintEventArgs e)
        {
            _DrawItem(e.Graphics);
        }

        private Rectangle _GetMainTextBounding()
        {
            if (_SmallTextSize == 0)
            {
                return new Rectangle(10, 0, _GetLabelWidth(), height);
            }
            int topOffset = 20 + _SmallTextSize;
            return new Rectangle(10, topOffset, _GetLabelWidth(), height - topOffset - 20);
        }
        private Rectangle _GetSmallTextBounding()
        {
            int topOffset = 20;
            return new Rectangle(10, topOffset, _GetLabelWidth(), _SmallTextSize);
        }
        private void _DrawItem(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            Rectangle backgroundArea = new Rectangle(0, 0, width, height);
            Rectangle textArea = _GetMainTextBounding();
            SolidBrush backgroundBrush = new SolidBrush(_backgroundColor);
            g.FillRectangle(backgroundBrush, backgroundArea);
            if (!string.IsNullOrEmpty(_Group))
            {
                Rectangle tagArea = _GetSmallTextBounding();
                TextRenderer.DrawText(g, _Group, AppFonts.BaseFont, tagArea, _groupTextColor, Color.Transparent, TextFormatFlags.WordBreak);
            }

            TextFormatFlags labelFlags = TextFormatFlags.WordBreak;
            if (_SmallTextSize == 0)
            {
                labelFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
            }
            TextRenderer.DrawText(g, _Text, AppFonts.BaseFontBold, textArea, _fontColor, Color.Transparent, labelFlags);

            backgroundBrush.Dispose();
            g.DrawImage(_Arrow, new PointF(width - _Arrow.Width - 10, (height - _Arrow.Height) / 2));
            g.Dispose();
        }

        public override void SetExpanded(bool doIt)
        {
            _Arrow = doIt ? _ArrowDown : _ArrowRight;
            isOpen = doIt;
            Invalidate();
        }
        
        public override void Invalidate()
        {
            if (currentControl == null)
            {
                return;
            }
            currentControl.Invalidate();
            Graphics g = currentControl.CreateGraphics();
            _DrawItem(g);
        }
    }
}
