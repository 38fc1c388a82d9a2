namespace App.Background
{
    // The other half of StatusIndicator: its item that reads ready or busy.
    partial class StatusIndicator
    {
        ClickableIconLabel statusItem;
    }
}
