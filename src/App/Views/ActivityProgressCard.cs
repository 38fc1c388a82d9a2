using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TestCentre;
using App.CaptureCrypto;
using Shared;

namespace App.Views
{
    class ActivityProgressCard : SectionItem
    {
        private static int ImageBorder;

        private Color _textColor;
        private Color _hoverTextColor;
        private Color _backgroundColor;
        private Color _selectedColor;
        private Color _baseColor;
        private Color _hoverColor;
        private Color _activityProgressColor;
        private Font _font;
        private string _text;
        private Image _image;
        private QuizItem _doc;
        private LectureActivityTable _activity;

        static ActivityProgressCard()
        {
            ImageBorder = 8;
        }

        public ActivityProgressCard(QuizItem activity, LectureActivityTable activityTable, Action<QuizItem> onClicked)
        {
            _textColor = ThemeColors.LinkColor;
            _hoverTextColor = ThemeColors.LinkHoverColor;
            _doc = activity;
            _activity = activityTable;

            _text = _doc.Name;
            _image = _doc.IsFileItem() ? FileIcons.GetFileIcon(_doc.LectureFile.FileExtension) : FileIcons.GetTestIcon();

            onSelected = (sender, e) =>
            {
                onClicked.Invoke(activity);
            };

            _font = AppFonts.BaseFont;
            _selectedColor = ThemeColors.ButtonHoverTextColor;
            _baseColor = ThemeColors.ButtonForeColor;
            _hoverColor = ThemeColors.ButtonBackColor;
            _backgroundColor = _baseColor;
            _activityProgressColor = ThemeColors.AccentColor;

            _FillSizes();
        }

        /// <summary>
        /// Вычислить размер лейбла
        /// </summary>
        private void _FillSizes()
        {
            height = ImageExtensions.MeasureTextWithBitmap(_text, _font, _GetLabelWidth(), int.MaxValue, TextFormatFlags.WordBreak).Height + 48;
        }

        private int _GetLabelWidth()
        {
            return width - _GetStatBoxWidth() - ImageBorder - 20 - 20;
        }

        private int _GetStatBoxWidth()
        {
            return _image.Width + 14;
        }

        private Rectangle _GetImageBounding()
        {
            int borderStart = ImageBorder + 20;
            int borderSize = _GetStatBoxWidth();
            int top = (height - borderSize) / 2;
            return new Rectangle(borderStart, top, borderSize, borderSize);
        }

        private Rectangle _GetImageBoundingArea()
        {
            Rectangle boundingRect = _GetImageBounding();
            int actualImageSize = _image.Width;
            int left = boundingRect.X + (boundingRect.Width - actualImageSize) / 2;
            int top = boundingRect.Y + (boundingRect.Height - actualImageSize) / 2;
            return new Rectangle(left, top, actualImageSize, actualImageSize);
        }

        private Rectangle _GetCheckmarkImageBoundingArea()
        {
            Rectangle boundingRect = _GetImageBounding();
            int borderWidth = 9;
            int left = boundingRect.Right - borderWidth;
            int top = boundingRect.Top - (14 - borderWidth);
            return new Rectangle(left, top, 14, 14);
        }

        private Rectangle _GetActivityProgressBoundingArea()
        {
            Rectangle boundingRect = _GetImageBounding();
            int progressbarWidth = 5;
            int top = boundingRect.Bottom - progressbarWidth;
            return new Rectangle(boundingRect.X, top, Math.Min(boundingRect.Width, (boundingRect.Width * _activity.CompletionLevel) / 100), progressbarWidth);
        }

        private Rectangle _GetTextBoundingArea()
        {
            int left = _GetImageBounding().Right + 10;
            int top = 0;
            int labelWidth = _GetLabelWidth();
            return new Rectangle(left, top, labelWidth, height);
        }

        override public Control BuildControl()
        {
            _FillSizes();
            Control panel = new Control();
            panel.Width = width;
            panel.Height = height;
            panel.Cursor = Cursors.Hand;
            panel.Margin = new Padding(0);
            panel.Padding = new Padding(0);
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
            if (isSelected)
            {
                return;
            }
            _backgroundColor = _baseColor;
            _DrawItem(((Control)sender).CreateGraphics());
        }

        private void _OnMouseEnter(object sender, EventArgs e)
        {
            if (isSelected)
            {
                return;
            }
            _backgroundColor = _hoverColor;
            _DrawItem(((Control)sender).CreateGraphics());
        }


        private void _OnClick(object sender, EventArgs e)
        {
            Select();
        }

        private void _OnPaint(object sender, PaintEventArgs e)
        {
            _DrawItem(e.Graphics);
        }

        private void _DrawItem(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            SolidBrush backgroundBrush = new SolidBrush(_backgroundColor);
            g.FillRectangle(backgroundBrush, new RectangleF(0, -1, width, height + 1));
            backgroundBrush.Dispose();


            if (isSelected)
            {
                SolidBrush selectionBarBrush = new SolidBrush(ThemeColors.DisabledTextColor);
                g.FillRectangle(selectionBarBrush, new RectangleF(0, 0, ImageBorder, height));
                selectionBarBrush.Dispose();
            }

            g.DrawImage(_image, _GetImageBoundingArea());

            Pen imageBorderPen = new Pen(System.Drawing.Color.DarkGray);
            imageBorderPen.Width = 1;
            g.DrawRectangle(imageBorderPen, _GetImageBounding());
            imageBorderPen.Dispose();

            if (_activity.IsCompleted())
            {
                g.DrawImage(FileIcons.GetCompleteIcon(), _GetCheckmarkImageBoundingArea());
            }

            SolidBrush progressBarFill = new SolidBrush(_activityProgressColor);
            g.FillRectangle(progressBarFill, _GetActivityProgressBoundingArea());
            progressBarFill.Dispose();



            Rectangle textArea = _GetTextBoundingArea();

            TextRenderer.DrawText(g, _text, _font, textArea, _textColor, Color.Transparent, TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            g.Dispose();
        }

        public override void Refresh()
        {
            if (itemControl == null)
            {
                return;
            }
            itemControl.Invalidate();
            Graphics g = itemControl.CreateGraphics();
            _DrawItem(g);
        }
        public override void ApplyState(bool doIt)
        {
            isSelected = doIt;
            if (doIt)
            {
                _backgroundColor = _selectedColor;
            } else
            {
                _backgroundColor = _baseColor;
            }
        }
    }
}
