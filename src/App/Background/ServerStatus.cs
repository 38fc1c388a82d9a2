using System.Drawing;
using App.Strings;
using Shared;

namespace App.Background
{
    partial class ServerStatus
    {
        /// <summary>
        /// The shared instance is created on the first GetInstance call.
        /// </summary>
        static ServerStatus sharedInstance;

        ItemList strip;
        public ItemList ItemList
        {
            get
            {
                return strip;
            }
        }
        const int itemHeight = 48;

        public ClickableIconLabel ServerItem
        {
            get
            {
                return serverItem;
            }
        }

        public IconLabel HostItem
        {
            get
            {
                return hostItem;
            }
        }

        public ServerStatus()
        {
            Color mainColor = ThemeColors.SecondaryGrey;
            strip = new ItemList(mainColor, itemHeight, 8);

            serverItem = FormFactory.CreateImageTextItem(ClientSettings.ServerEndpoint, AppBranding.AppImage, Lib.ItemAlignment.Left, StringTable.GetText0(), 26);
            hostItem = FormFactory.CreateImageItem(StringTable.GetCachedString895(),
                TestCentre.Properties.Resources.computer, Lib.ItemAlignment.Right, StringTable.GetText0(), 26);
            strip.addItem(serverItem);
            strip.addItem(hostItem);
        }

        /// <summary>
        /// Items are touched only when their text changed, so a refresh with nothing new updates no
        /// view.
        /// </summary>
        public void RefreshItems()
        {
            if (!ClientSettings.ServerEndpoint.Equals(serverItem.getText()))
            {
                serverItem.setText(ClientSettings.ServerEndpoint);
                serverItem.updateItemView();
            }
            // Online and offline use different texts. The constructor starts with the offline one.
            string text = ClientSettings.IsOnline ? StringTable.GetCachedString896() : StringTable.GetCachedString895();
            if (!text.Equals(hostItem.getText()))
            {
                hostItem.setText(text);
                hostItem.updateItemView();
            }
        }

        public static ServerStatus GetInstance()
        {
            if (sharedInstance == null)
            {
                sharedInstance = new ServerStatus();
            }
            return sharedInstance;
        }
    }
}
