/*
 * Shows a fixed title above the current item's category text, and hides the whole header when the
 * item has no category.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App.Views
{
    class HeaderViewer : Shared.ViewerBase
    {
        Panel panel;

        Label categoryLabel;

        public HeaderViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            int margin = 10;

            panel = new Panel
            {
                AutoSize = true
            };

            var titleLabel = Shared.FormFactory.CreateAutoLabel(
                App.Strings.StringTable.GetTopicTitleText(), margin, margin, 0, 0, Shared.AppFonts.LargeFontBold);

            titleLabel.ForeColor = Shared.ThemeColors.SecondaryGrey;
            panel.Controls.Add(titleLabel);

            // Positioned from the title label's Bottom, so the title label must be created first.
            categoryLabel = Shared.FormFactory.CreateAutoLabel(
                App.Strings.StringTable.GetText34(), titleLabel.Bottom + margin, margin, 10, 30, null);
            categoryLabel.AutoSize = true;
            panel.Controls.Add(categoryLabel);
        }

        public override void Release()
        {
            
        }

        public override Control GetControl()
        {
            return panel;
        }

        public override void Resize(int width, int height)
        {
            panel.Width = width;
            // Caps the category label's width at the panel width less its left offset on both
            // sides. The zero height leaves the height unbounded, so a long category wraps instead
            // of widening the panel.
            categoryLabel.MaximumSize = new Size(width - categoryLabel.Left * 2, 0);
        }

        public override void Load(Shared.QuizItem item)
        {
            categoryLabel.Text = item.Category;
            // A null or empty category hides the panel, although the label text is still assigned
            // first.
            panel.Visible = !string.IsNullOrEmpty(item.Category);
        }
    }
}
