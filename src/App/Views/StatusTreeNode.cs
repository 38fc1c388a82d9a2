using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.Views
{
    /// <summary>
    /// A question in TreeSelectionView: SetCurrent marks the question shown, SetAnswered an answered one; after the
    /// correction ShowResult shows its fraction of the mark (SetFraction) and its grade (SetGrade). Images of the view: 0 answered,
    /// 1 answered and current, 3 not answered, 4 not answered and current; state images 0 wrong, 1 right.
    /// </summary>
    class StatusTreeNode : TreeNode
    {
        private string label;
        private bool current;
        private bool answered;
        private bool showResult;
        private float fraction;
        private int grade;

        public void SetCurrent(bool value) { current = value; Refresh(); }
        public void SetAnswered(bool value) { answered = value; Refresh(); }
        public bool IsAnswered() => answered;
        public void ShowResult(bool value) { showResult = value; Refresh(); }
        public void SetFraction(float value) { fraction = value; Refresh(); }
        public void SetGrade(int value) { grade = value; Refresh(); }

        public void Refresh()
        {
            if (label == null)
            {
                label = Text;
            }
            ImageIndex = (answered ? 0 : 3) + (current ? 1 : 0);
            SelectedImageIndex = ImageIndex;
            StateImageIndex = showResult ? (fraction >= 1f ? 1 : 0) : -1;
            Text = showResult ? label + " (" + grade + ")" : label;
            NodeFont = current ? AppFonts.BaseFontBold : null;
            ForeColor = current ? ThemeColors.FocusColor : Color.Empty;
            if (current && TreeView != null)
            {
                EnsureVisible();
            }
        }
    }
}
