using System.Collections.Generic;
using System.Drawing;
using App.CaptureCrypto;
using App.Strings;
using Shared;

namespace App.Background
{
    partial class StatusIndicator
    {
        private ItemList strip;
        private static StatusIndicator sharedInstance;
        const int horiPadding = 4;
        const int vertPadding = 4;
        const int itemHeight = 16;
        /// <summary>
        /// 16 + 2 × 4 = 24 pixels.
        /// </summary>
        const int stripHeight = itemHeight + vertPadding * 2;

        public int RowHeight
        {
            get
            {
                return stripHeight;
            }
        }

        public ItemList ItemList
        {
            get
            {
                return strip;
            }
        }

        Image readyImage;
        Image busyImage;
        Color readyColor;
        Color busyColor;
        /// <summary>
        /// Holds only items added through AddItem. The permanent status item is not stored here, so
        /// an empty dictionary means ready.
        /// </summary>
        private Dictionary<string, ListItem> stateItems;

        public StatusIndicator()
        {
            readyColor = ThemeColors.BorderColor;
            busyColor = ThemeColors.GridLineColor;
            // Both icons are tinted white and scaled to 16 × 16.
            readyImage = ImageExtensions.ResizeImage(ImageExtensions.TintImage(TestCentre.Properties.Resources.no_signal, Color.White), new Size(itemHeight, itemHeight), true);
            busyImage = ImageExtensions.ResizeImage(ImageExtensions.TintImage(TestCentre.Properties.Resources.signal, Color.White), new Size(itemHeight, itemHeight), true);

            strip = new ItemList(readyColor, RowHeight, horiPadding);
            stateItems = new Dictionary<string, ListItem>();
            statusItem = FormFactory.CreateImageTextItem(StringTable.GetCachedString893(), readyImage, Lib.ItemAlignment.Left, StringTable.GetText0(), 26);
            setupStatusItem(statusItem);
            strip.addItem(statusItem);
        }

        void setupStatusItem(ListItem item)
        {
            item.setTextFont(AppFonts.SmallFont);
            item.setTextHeight(itemHeight + vertPadding);
            item.setTextView(itemHeight);
        }

        private static string generateId()
        {
            // Produces a random 8.3-style name, used only as an opaque key.
            return System.IO.Path.GetRandomFileName();
        }

        public ListItem FindItem(string key)
        {
            if (!stateItems.ContainsKey(key))
            {
                return null;
            }
            else
            {
                return stateItems[key];
            }
        }

        public string AddItem(string text, Image image = null, Lib.ItemAlignment align = Lib.ItemAlignment.Center, string key = null)
        {
            if(image != null)
            {
                image = ImageExtensions.TintImage(image, Color.White);
            }
            // A null or empty key gets a generated one. An existing key returns at once, leaving
            // its item unchanged and ignoring the new text and image.
            if (key == null || key.Length == 0)
            {
                key = generateId();
            } else
            {
                if (stateItems.ContainsKey(key))
                {
                    return key;
                }
            }
            ClickableIconLabel newItem = FormFactory.CreateImageTextItem(text, image, align, StringTable.GetText0(), itemHeight);
            setupStatusItem(newItem);
            stateItems[key] = newItem;
            strip.addItem(newItem);
            updateState();
            return key;
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void RemoveItem(string key)
        {
            if(!stateItems.ContainsKey(key))
            {
                return;
            }
            strip.removeItem(stateItems[key]);
            stateItems.Remove(key);
            updateState();
        }

        /// <summary>
        /// Any added item switches the strip to the busy colour, image and text. Removing the last
        /// item returns it to ready.
        /// </summary>
        private void updateState()
        {
            if(stateItems.Count == 0)
            {
                strip.setBackColor(readyColor);
                statusItem.setImage(readyImage);
                statusItem.setText(StringTable.GetCachedString893());
            } else
            {
                strip.setBackColor(busyColor);
                statusItem.setImage(busyImage);
                statusItem.setText(StringTable.GetCachedString894());
            }
            strip.updateLayout();
        }

        public static StatusIndicator GetInstance()
        {
            if (sharedInstance == null)
            {
                sharedInstance = new StatusIndicator();
            }
            return sharedInstance;
        }
    }
}
