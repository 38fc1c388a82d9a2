/*
 * Displays an item's image zoomed to fit a fixed-height picture box. It opens the file stream off
 * the UI thread and keeps the stream alive for as long as the image lives.
 */
using System.IO;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;

namespace App.Views
{
    class ImageViewer : Shared.ViewerBase
    {
        PictureBox pictureBox;
        /// <summary>
        /// Kept open because an Image created by Image.FromStream reads from its stream for as long
        /// as the image exists. Release disposes it after the image.
        /// </summary>
        Stream imageStream;

        public ImageViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            pictureBox = new PictureBox
            {
                SizeMode = PictureBoxSizeMode.Zoom,
                Height = 700
            };
        }

        public override void Release()
        {
            // An image is set only in the same try block that stores its stream, so this one check
            // guards both disposals.
            if (pictureBox.Image != null)
            {
                var image = pictureBox.Image;
                pictureBox.Image = null;
                image.Dispose();
                imageStream.Dispose();
            }
        }

        public override Control GetControl()
        {
            return pictureBox;
        }

        public override void Resize(int width, int height)
        {
            pictureBox.Width = width;
        }

        public override void Load(Shared.QuizItem item)
        {
            LoadAsync(item);
        }

        private async Task LoadAsync(Shared.QuizItem item)
        {
            if (File.Exists(item.GetLocalFilePath()))
            {
                var fileStream = await Task.Run(() => item.OpenStream());
                try
                {
                    pictureBox.Image = Image.FromStream(fileStream);
                    imageStream = fileStream;
                }
                catch
                {
                    // An unreadable image has its stream disposed, and the method returns without
                    // reporting progress, leaving the box empty.
                    fileStream.Dispose();
                    return;
                }

                context.ReportProgress(100);
            }
        }
    }
}
