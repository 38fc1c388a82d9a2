using System;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;
using Shared;

namespace App.Background
{
    /// <summary>
    /// One item of an ItemList strip (IconLabel, ClickableIconLabel, ToggleSwitch, ControlHost): the control that shows it,
    /// its text, icon, font, size and colours.
    /// </summary>
    abstract class ListItem
    {
        public string Text { get; set; }
        public Control HostControl { get; set; }
        public int ItemPadding { get; set; } = 4;
        public Font ItemFont { get; set; } = AppFonts.BaseFont;
        public Lib.ItemAlignment Alignment { get; set; } = Lib.ItemAlignment.Left;
        public Color NormalBackColor { get; set; } = ThemeColors.SecondaryGrey;
        public Color HoverBackColor { get; set; } = ThemeColors.AccentColor;
        public Color NormalForeColor { get; set; } = Color.WhiteSmoke;
        public Color HoverForeColor { get; set; } = Color.White;
        public Color CurrentBackColor { get; set; }
        public Color CurrentForeColor { get; set; }
        public bool IsHovered { get; set; }

        public event EventHandler Click;

        int itemHeight = 26;
        int cornerRadius;
        int iconSize;
        bool hoverEnabled = true;
        Image sourceIcon;
        Image icon;

        public int ItemHeight
        {
            get { return itemHeight; }
        }

        // A radius beyond half the height rounds the ends fully.
        public int CornerRadius
        {
            get { return Math.Min(cornerRadius, itemHeight / 2); }
            set { cornerRadius = value; }
        }

        public Image Icon
        {
            get { return icon; }
        }

        public void SetItemHeight(int height)
        {
            itemHeight = height;
            if (HostControl != null)
            {
                HostControl.Height = height;
            }
        }

        // The icon is drawn square: setTextView's size, else the height inside the padding.
        public void SetIcon(Image image)
        {
            sourceIcon = image;
            int size = iconSize > 0 ? iconSize : GetInnerHeight();
            icon = image == null ? null : ImageExtensions.ResizeImage(image, new Size(size, size), true);
        }

        public int GetInnerHeight()
        {
            return Math.Max(1, itemHeight - 2 * ItemPadding);
        }

        public Font GetSmallFont()
        {
            return AppFonts.SmallFont;
        }

        public void SetHoverEnabled(bool enabled)
        {
            hoverEnabled = enabled;
        }

        public bool IsHoverEnabled()
        {
            return hoverEnabled;
        }

        public void UpdateColors()
        {
            bool hovered = IsHovered && hoverEnabled;
            CurrentBackColor = hovered ? HoverBackColor : NormalBackColor;
            CurrentForeColor = hovered ? HoverForeColor : NormalForeColor;
        }

        public Brush CreateBackBrush()
        {
            return new SolidBrush(CurrentBackColor);
        }

        // The icon takes the text's colour while the pointer is over the item.
        public bool ShouldTintIcon()
        {
            return IsHovered && hoverEnabled;
        }

        // Tells the listeners, then redraws (a click may change what the item shows).
        protected void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            Redraw();
        }

        public void Redraw()
        {
            Refresh();
        }

        public virtual void Refresh()
        {
        }

        // strips
        public string getText()
        {
            return Text;
        }

        public void setText(string text)
        {
            Text = text;
        }

        public void updateItemView()
        {
            Refresh();
        }

        public void setTextFont(Font font)
        {
            ItemFont = font;
        }

        public void setTextHeight(int height)
        {
            SetItemHeight(height);
        }

        public void setTextView(int size)
        {
            iconSize = size;
            SetIcon(sourceIcon);
        }

        public void setImage(Image image)
        {
            SetIcon(image);
        }

        // FormFactory
        public void SetNormalBackColor(Color color)
        {
            NormalBackColor = color;
        }

        public void SetHoverBackColor(Color color)
        {
            HoverBackColor = color;
        }

        public void SetNormalForeColor(Color color)
        {
            NormalForeColor = color;
        }

        public void SetHoverForeColor(Color color)
        {
            HoverForeColor = color;
        }

        public void SetItemFont(Font font)
        {
            setTextFont(font);
        }

        public void SetAlignment(Lib.ItemAlignment alignment)
        {
            Alignment = alignment;
        }

        // The item's tooltip.
        public void SetToolTip(string hint)
        {
            if (!string.IsNullOrEmpty(hint) && HostControl != null)
            {
                FormFactory.ToolTipHelper.SetToolTip(HostControl, hint);
            }
        }

        public void SetCornerRadius(int radius)
        {
            CornerRadius = radius;
        }

        public void UpdateView()
        {
            updateItemView();
        }
    }
}
