using System.Drawing;
using App.CaptureCrypto;
using Shared;

namespace App.Background
{
    class Notifier
    {
        public static void ShowNotice(string title, string content, Image image = null)
        {
            // Allows one second per 15 characters, clamped to 6–20 s. For example, 150 characters
            // give 10000 ms and 30 give 6000.
            int timeout = content.Length / 15;
            timeout = System.Math.Max(6, System.Math.Min(20, timeout)) * 1000;
            NotificationBuilder data = new NotificationBuilder();
            data.setTitle(title).setContent(content);
            data.setIcon(image == null ? AppBranding.AppImage : image).setTimeout(timeout);
            NotificationCenter.addItem(400, Lib.ItemAlignment.Right).addData(data);
        }
    }
}
