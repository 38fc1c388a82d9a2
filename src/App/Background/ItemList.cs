using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Background
{
    /// <summary>
    /// A strip of ListItems in one row (the status strips): left-aligned items from the left, right-aligned ones from
    /// the right, centred ones in the middle, each centred in the strip's height.
    /// </summary>
    class ItemList : Panel
    {
        readonly List<ListItem> items = new List<ListItem>();
        readonly int padding;
        bool refreshing;

        public ItemList(Color backColor, int height, int padding)
        {
            this.padding = padding;
            BackColor = backColor;
            Height = height;
            Margin = new Padding(0);
            Resize += (sender, e) => PlaceItems();
        }

        public void addItem(ListItem item)
        {
            items.Add(item);
            Controls.Add(item.HostControl);
            item.HostControl.SizeChanged += (sender, e) => PlaceItems();
            updateLayout();
        }

        public void removeItem(ListItem item)
        {
            if (!items.Remove(item))
            {
                return;
            }
            Controls.Remove(item.HostControl);
            item.HostControl.Dispose();
            updateLayout();
        }

        public void setBackColor(Color color)
        {
            BackColor = color;
        }

        // Redraws the items (their widths follow their text) and places them again.
        public void updateLayout()
        {
            refreshing = true;
            foreach (ListItem item in items)
            {
                item.Refresh();
            }
            refreshing = false;
            PlaceItems();
            Invalidate(true);
        }

        void PlaceItems()
        {
            if (refreshing)
            {
                return;
            }
            int left = padding;
            int right = ClientSize.Width - padding;
            int centreWidth = 0;
            foreach (ListItem item in items)
            {
                Control control = item.HostControl;
                control.Top = (ClientSize.Height - control.Height) / 2;
                if (item.Alignment == Lib.ItemAlignment.Left)
                {
                    control.Left = left;
                    left += control.Width + padding;
                }
                else if (item.Alignment == Lib.ItemAlignment.Right)
                {
                    right -= control.Width;
                    control.Left = right;
                    right -= padding;
                }
                else
                {
                    centreWidth += control.Width + padding;
                }
            }
            int centre = (ClientSize.Width - centreWidth + padding) / 2;
            foreach (ListItem item in items)
            {
                if (item.Alignment == Lib.ItemAlignment.Center)
                {
                    item.HostControl.Left = centre;
                    centre += item.HostControl.Width + padding;
                }
            }
        }
    }
}
