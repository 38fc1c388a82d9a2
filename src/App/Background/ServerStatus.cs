using System.Drawing;
using App.Strings;
using Shared;

namespace App.Background
{
    partial class ServerStatus
    {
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
                return clientInfo;
            }
        }

        public IconLabel HostItem
        {
            get
            {
                return serverInfo;
            }
        }

        public ServerStatus()
        {
            Color mainColor = ThemeColors.SecondaryGrey;
            strip = new ItemList(mainColor, itemHeight, 8);

            clientInfo = FormFactory.CreateImageTextItem(ClientSettings.ServerEndpoint, AppBranding.AppImage, Lib.ItemAlignment.Left, StringTable.GetText0(), 26);
            serverInfo = FormFactory.CreateImageItem(StringTable.GetCachedString895(),
                TestCentre.Properties.Resources.computer, Lib.ItemAlignment.Right, StringTable.GetText0(), 26);
            strip.addItem(clientInfo);
            strip.addItem(serverInfo);
        }

        public void RefreshItems()
        {
            if (!ClientSettings.ServerEndpoint.Equals(clientInfo.getText()))
            {
                clientInfo.setText(ClientSettings.ServerEndpoint);
                clientInfo.updateItemView();
            }
            string text = ClientSettings.IsOnline ? StringTable.GetCachedString896() : StringTable.GetCachedString895();
            if (!text.Equals(serverInfo.getText()))
            {
                serverInfo.setText(text);
                serverInfo.updateItemView();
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
