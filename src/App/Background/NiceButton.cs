using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Strings;
using Shared;

namespace App.Background
{
    class IconLabel : ListItem
    {
        public IconLabel(string text = null, Image icon = null, int height = 26)
        {
            Text = text;
            SetItemHeight(height);
            SetIcon(icon);
            HostControl = new Control() { Height = ItemHeight, Margin = new Padding(0), Padding = new Padding(0) };
            HostControl.Paint += new PaintEventHandler(OnHostPaint);
            HostControl.MouseEnter += new EventHandler(OnHostMouseEnter);
            HostControl.MouseLeave += new EventHandler(OnHostMouseLeave);
            HostControl.Click += new EventHandler(OnHostClick);
            CurrentBackColor = NormalBackColor;
            CurrentForeColor = NormalForeColor;
        }
        void OnHostPaint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics);
        }
        void OnHostClick(object sender, EventArgs e)
        {
            RaiseClick();
        }
        void OnHostMouseLeave(object sender, EventArgs e)
        {
            IsHovered = false;
            HostControl.Cursor = Cursors.Default;
            Redraw();
        }
        void OnHostMouseEnter(object sender, EventArgs e)
        {
            IsHovered = true;
            HostControl.Cursor = Cursors.Hand;
            Redraw();
        }
        void Draw(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateColors();
            // The width is measured before anything is drawn because the background path needs it.
            // For example, padding 8, a 16 px icon and 40 px of text give 8+16+40+8 = 72.
            int x = ItemPadding;
            int height = ItemHeight;
            int width = ItemPadding;
            if (Icon != null)
            {
                width += Icon.Width;
            }
            int textWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                textWidth = TextRenderer.MeasureText(Text, ItemFont).Width;
                width += textWidth;
            }
            width += ItemPadding;
            // One is subtracted from width and height so the rounded edge stays inside the
            // control's pixel bounds.
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, width - 1, height - 1, CornerRadius, CornerRadius);
            Brush brush = CreateBackBrush();
            graphics.FillPath(brush, path);
            if (Icon != null)
            {
                // Integer division centres the icon vertically. For example, height 26 and icon
                // height 16 give y = 5.
                graphics.DrawImage(ShouldTintIcon() ? ImageExtensions.TintImage(Icon, CurrentForeColor) : Icon, new PointF(x, (height - Icon.Height) / 2));
                x += Icon.Width;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                Rectangle textBounds = new Rectangle(x, 0, textWidth, height);
                TextRenderer.DrawText(graphics, Text, ItemFont, textBounds, CurrentForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            // The host control is sized to its content during every paint.
            HostControl.Width = width;
            HostControl.Height = height;
            brush.Dispose();
        }
        public override void Refresh()
        {
            // CreateGraphics on a disposed control would throw, so Refresh does nothing once the
            // host is gone.
            if (HostControl == null || HostControl.IsDisposed)
            {
                return;
            }
            // Invalidate queues a normal repaint. The direct draw below updates the control at
            // once without waiting for it.
            HostControl.Invalidate();
            Graphics graphics = HostControl.CreateGraphics();
            Draw(graphics);
            graphics.Dispose();
        }
    }
    class ControlHost : ListItem
    {
        /// <summary>
        /// Takes over an existing control. Its height is set to ItemHeight and its margins to zero
        /// so it lines up with the drawn items. Refresh only invalidates because the control paints
        /// itself.
        /// </summary>
        public ControlHost(Control control)
        {
            control.Height = ItemHeight;
            control.Margin = new Padding(0);
            control.Padding = new Padding(0);
            HostControl = control;
        }
        public override void Refresh()
        {
            if (HostControl == null || HostControl.IsDisposed)
            {
                return;
            }
            HostControl.Invalidate();
        }
    }
    class ClickableIconLabel : ListItem
    {
        public ClickableIconLabel(string text = null, Image icon = null, int height = 26)
        {
            Text = text;
            SetItemHeight(height);
            SetIcon(icon);
            // Hover is switched off here, so the enter and leave handlers return early and the
            // cursor never changes.
            SetHoverEnabled(false);
            HostControl = new Control() { Height = ItemHeight, Margin = new Padding(0), Padding = new Padding(0) };
            HostControl.Paint += new PaintEventHandler(OnHostPaint);
            HostControl.MouseEnter += new EventHandler(OnHostMouseEnter);
            HostControl.MouseLeave += new EventHandler(OnHostMouseLeave);
            HostControl.Click += new EventHandler(OnHostClick);
            CurrentBackColor = NormalBackColor;
            CurrentForeColor = NormalForeColor;
        }
        void OnHostPaint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics);
        }
        void OnHostClick(object sender, EventArgs e)
        {
            RaiseClick();
        }
        void OnHostMouseLeave(object sender, EventArgs e)
        {
            if (!IsHoverEnabled())
            {
                return;
            }
            IsHovered = false;
            HostControl.Cursor = Cursors.Default;
            Redraw();
        }
        void OnHostMouseEnter(object sender, EventArgs e)
        {
            if (!IsHoverEnabled())
            {
                return;
            }
            IsHovered = true;
            HostControl.Cursor = Cursors.Hand;
            Redraw();
        }
        /// <summary>
        /// Unlike IconLabel, no background path is filled; only the icon and text are drawn.
        /// </summary>
        void Draw(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateColors();
            int x = ItemPadding;
            int height = ItemHeight;
            int width = ItemPadding;
            if (Icon != null)
            {
                width += Icon.Width;
            }
            int textWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                textWidth = TextRenderer.MeasureText(Text, ItemFont).Width;
                width += textWidth;
            }
            width += ItemPadding;
            if (Icon != null)
            {
                graphics.DrawImage(ShouldTintIcon() ? ImageExtensions.TintImage(Icon, CurrentForeColor) : Icon, new PointF(x, (height - Icon.Height) / 2));
                x += Icon.Width;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                Rectangle textBounds = new Rectangle(x, 0, textWidth, height);
                TextRenderer.DrawText(graphics, Text, ItemFont, textBounds, CurrentForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            HostControl.Width = width;
            HostControl.Height = height;
        }
        public override void Refresh()
        {
            HostControl.Invalidate();
            Graphics graphics = HostControl.CreateGraphics();
            Draw(graphics);
            graphics.Dispose();
        }
    }
    class ToggleSwitch : ListItem
    {
        public int KnobInset { get; set; }
        public string OnText { get; set; }
        public string OffText { get; set; }
        public Color OffTrackColor { get; set; }
        public Color OnTrackColor { get; set; }
        public Color KnobColor { get; set; }
        public bool IsOn { get; set; }
        public ToggleSwitch(string text = null, int height = 26)
        {
            OffTrackColor = ColorTranslator.FromHtml(StringTable.GetToggleOffColor());
            OnTrackColor = ColorTranslator.FromHtml(StringTable.GetToggleOnColor());
            KnobColor = ColorTranslator.FromHtml(StringTable.GetToggleKnobColor());
            OnText = StringTable.GetToggleOnText();
            OffText = StringTable.GetToggleOffText();
            KnobInset = 6;
            Text = text;
            SetItemHeight(height);
            HostControl = new Control() { Height = ItemHeight, Margin = new Padding(0), Padding = new Padding(0) };
            HostControl.Paint += new PaintEventHandler(OnHostPaint);
            HostControl.MouseEnter += new EventHandler(OnHostMouseEnter);
            HostControl.MouseLeave += new EventHandler(OnHostMouseLeave);
            HostControl.Click += new EventHandler(OnHostClick);
            CurrentBackColor = NormalBackColor;
            CurrentForeColor = NormalForeColor;
        }
        void OnHostPaint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics);
        }
        void OnHostClick(object sender, EventArgs e)
        {
            // The state flips before RaiseClick so click handlers see the new value.
            IsOn = !IsOn;
            RaiseClick();
        }
        void OnHostMouseLeave(object sender, EventArgs e)
        {
            IsHovered = false;
            HostControl.Cursor = Cursors.Default;
            Redraw();
        }
        void OnHostMouseEnter(object sender, EventArgs e)
        {
            IsHovered = true;
            HostControl.Cursor = Cursors.Hand;
            Redraw();
        }
        void Draw(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateColors();
            int x = ItemPadding;
            int height = ItemHeight;
            int width = ItemPadding;
            // The track is 2.2 times the inner height. For example, an inner height of 18 gives a
            // 39 px track.
            int switchWidth = (int)(GetInnerHeight() * 2.2);
            int switchHeight = GetInnerHeight();
            width += switchWidth;
            int textWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                textWidth = TextRenderer.MeasureText(Text, ItemFont).Width;
                width += textWidth;
            }
            width += ItemPadding;
            GraphicsPath path = ImageExtensions.CreateRoundedRectanglePath(0f, 0f, width - 1, height - 1, CornerRadius, CornerRadius);
            // The host is resized before painting, unlike the icon labels, which resize
            // afterwards.
            HostControl.Width = width;
            HostControl.Height = height;
            Brush brush = CreateBackBrush();
            graphics.FillPath(brush, path);
            // The text is drawn first, so the switch always sits to the right of any text.
            if (!string.IsNullOrEmpty(Text))
            {
                Rectangle textBounds = new Rectangle(x, 0, textWidth, height);
                TextRenderer.DrawText(graphics, Text, ItemFont, textBounds, CurrentForeColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                x += textWidth;
            }
            Rectangle switchBounds = new Rectangle(x, ItemPadding, switchWidth, switchHeight);
            DrawSwitch(graphics, switchBounds);
            path.Dispose();
            brush.Dispose();
        }
        void DrawSwitch(Graphics graphics, Rectangle bounds)
        {
            // A radius of half the height turns the track into a pill.
            int trackRadius = bounds.Height / 2;
            GraphicsPath trackPath = ImageExtensions.CreateRoundedRectangleCorners(bounds, trackRadius, true, true, true, true);
            SolidBrush trackBrush = new SolidBrush(IsOn ? OnTrackColor : OffTrackColor);
            graphics.FillPath(trackBrush, trackPath);
            int insetY = KnobInset;
            int insetX = KnobInset;
            // The knob shrinks by the inset on both sides but is never smaller than 4 px. With
            // height 18 and inset 6 it is 6 px. It sits at x 6 when off and at 39-6-6 = 27 when
            // on.
            int knobSize = Math.Max(4, bounds.Height - 2 * insetY);
            int knobRadius = knobSize / 2;
            int knobX = IsOn ? bounds.Width - insetX - knobSize : insetX;
            GraphicsPath knobPath = ImageExtensions.CreateRoundedRectangleCorners(new Rectangle(knobX + bounds.X, insetY + bounds.Y, knobSize, knobSize), knobRadius, true, true, true, true);
            SolidBrush knobBrush = new SolidBrush(KnobColor);
            graphics.FillPath(knobBrush, knobPath);
            knobBrush.Dispose();
            knobPath.Dispose();
            trackBrush.Dispose();
            trackPath.Dispose();
            string label = IsOn ? OnText : OffText;
            // An empty label skips text drawing so the bare track and knob remain.
            if (label.Length == 0)
            {
                return;
            }
            // The label goes on the side away from the knob: left-aligned after the inset when on,
            // right-aligned when off. The inset is capped at half the track height.
            int labelInset = Math.Min(6, bounds.Height / 2);
            Rectangle labelBounds = new Rectangle(IsOn ? labelInset + bounds.X : bounds.X, bounds.Y, bounds.Width - labelInset, bounds.Height);
            TextRenderer.DrawText(graphics, label, GetSmallFont(), labelBounds, CurrentForeColor, Color.Transparent, (IsOn ? TextFormatFlags.Left : TextFormatFlags.Right) | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
        }
        public override void Refresh()
        {
            if (HostControl == null || HostControl.IsDisposed)
            {
                return;
            }
            HostControl.Invalidate();
            Graphics graphics = HostControl.CreateGraphics();
            Draw(graphics);
            graphics.Dispose();
        }
    }
}
