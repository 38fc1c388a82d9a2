using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.Views
{
    /// <summary>
    /// A question in TreeSelectionView: Current marks the question shown, Flagged an answered one; after the
    /// correction HasCheckbox shows its Fraction of the mark and Rank its score. Images of the view: 0 answered,
    /// 1 answered and current, 3 not answered, 4 not answered and current; state images 0 wrong, 1 right.
    /// </summary>
    class StatusTreeNode : TreeNode
    {
        private string label;
        private bool current;
        private bool flagged;
        private bool checkbox;
        private float fraction;
        private int rank;

        public void Current(bool value) { current = value; Refresh(); }
        public void Flagged(bool value) { flagged = value; Refresh(); }
        public bool Flagged() => flagged;
        public void HasCheckbox(bool value) { checkbox = value; Refresh(); }
        public void Fraction(float value) { fraction = value; Refresh(); }
        public void Rank(int value) { rank = value; Refresh(); }

        public void Refresh()
        {
            if (label == null)
            {
                label = Text;
            }
            ImageIndex = (flagged ? 0 : 3) + (current ? 1 : 0);
            SelectedImageIndex = ImageIndex;
            StateImageIndex = checkbox ? (fraction >= 1f ? 1 : 0) : -1;
            Text = checkbox ? label + " (" + rank + ")" : label;
            NodeFont = current ? AppFonts.BaseFontBold : null;
            ForeColor = current ? ThemeColors.FocusColor : Color.Empty;
            if (current && TreeView != null)
            {
                EnsureVisible();
            }
        }
    }
}
