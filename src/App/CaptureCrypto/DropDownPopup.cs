using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    /// <summary>
    /// The menu a button opens under itself (CandidatePanel's arrow button).
    /// </summary>
    class DropDownPopup : ContextMenuStrip
    {
        public void showUnder(Control anchor, Point offset)
        {
            Show(anchor, offset);
        }
    }
}
