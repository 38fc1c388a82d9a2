namespace App.Background
{
    // The other half of ServerStatus: its two items (the server's address, and the online/offline state).
    partial class ServerStatus
    {
        ClickableIconLabel serverItem;
        IconLabel hostItem;
    }
}
