/*
 * Offers a lecture file as a centred download button that saves a copy through a save dialog.
 * BuildControls creates the panel and the button. Load accepts the item only when its local file
 * exists, then reports full progress. A click exports that item to the chosen path, and Release
 * clears the item so that later clicks do nothing.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TestCentre.Properties;

namespace App.Views
{
    class DownloadViewer : Shared.ViewerBase
    {
        Panel panel;
        App.CaptureCrypto.ImageButton downloadButton;
        Shared.QuizItem item;

        public DownloadViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            panel = new Panel
            {
                Height = 100
            };
            int buttonWidth = 180;
            int buttonHeight = 50;
            // The button has a fixed 180 by 50 size, and Resize later centres it in the
            // 100-pixel-high panel.
            downloadButton = Shared.FormFactory.CreateClickableLabel(App.Strings.StringTable.GetDownloadText(), buttonWidth, buttonHeight, 0, 0, Shared.ThemeColors.SuccessColor, Resources.download);

            downloadButton.TextAlign = ContentAlignment.MiddleLeft;
            downloadButton.SetImageOnLeft(true);
            downloadButton.Font = Shared.AppFonts.LargeFontBold;
            downloadButton.ImageAlign = ContentAlignment.MiddleLeft;
            panel.Controls.Add(downloadButton);
            downloadButton.Click += OnDownloadClick;
        }

        /// <summary>
        /// Does nothing until Prepare has accepted an item. The filter wraps the file extension
        /// twice in StringTable text, and ExportTo runs only when the dialog returns OK.
        /// </summary>
        void SaveCopy()
        {
            if (item == null)
                return;

            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = App.Strings.StringTable.GetFilterPrefix() + item.LectureFile.FileExtension + App.Strings.StringTable.GetFilterMiddle() + 
                item.LectureFile.FileExtension + App.Strings.StringTable.GetText284()
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var fileName = dialog.FileName;
                item.ExportTo(fileName);
            }
        }

        public override void Release()
        {
            item = null;
        }

        public override Control GetControl()
        {
            return panel;
        }

        public override void Resize(int width, int height)
        {
            panel.Width = width;
            // Centres the button: a 600-wide panel gives Left (600 - 180) / 2 = 210, and the fixed
            // panel height gives Top (100 - 50) / 2 = 25.
            downloadButton.Left = (panel.Width - downloadButton.Width) / 2;
            downloadButton.Top = (panel.Height - downloadButton.Height) / 2;
        }

        public override void Load(Shared.QuizItem item)
        {
            Prepare(item);
        }

        void Prepare(Shared.QuizItem item)
        {
            if (!File.Exists(item.GetLocalFilePath()))
                return;

            this.item = item;

            context.ReportProgress(100);
        }

        void OnDownloadClick(object sender, System.EventArgs e)
        {
            SaveCopy();
        }
    }
}
