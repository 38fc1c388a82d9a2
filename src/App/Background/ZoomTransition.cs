/*
 * Zooms between two images in a picture box. Going forward, the source shrinks toward the centre
 * to reveal the destination; going backward, the destination grows from a small size to cover the
 * source. A clone of the image behind the zoom becomes the centred background, and with zoomBoth
 * that background is also resized each frame the opposite way. Initialize works out per-frame size
 * steps that keep the box's aspect ratio, and Advance multiplies them by the elapsed frame count.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
    public class ZoomTransition : Transition
    {
        /// <summary>
        /// This is the shorter side, in pixels, of the growing image at frame zero.
        /// </summary>
        private int margin = 10;
        private int stepX = 10;
        private int stepY = 10;
        private int startWidth;
        private int startHeight;
        private bool zoomBoth;

        public ZoomTransition(int direction, bool zoomBoth = false)
            : base(direction)
        {
            this.zoomBoth = zoomBoth;
        }

        public override void Initialize(
            PictureBox pictureBox,
            System.Drawing.Image from,
            System.Drawing.Image to,
            int frames,
            int step,
            int durationMs)
        {
            base.Initialize(pictureBox, from, to, frames, step, durationMs);
            int width = pictureBox.Width;
            int height = pictureBox.Height;
            // The shorter side is stepped from margin up to its full length over the frames, and
            // the longer side is scaled by the aspect ratio using integer division. For a 400 by
            // 300 box and 10 frames, stepY is 29, stepX is 38, and the start size is 13 by 10. A
            // frame count of zero throws DivideByZeroException.
            if (width > height)
            {
                this.stepY = (height - this.margin) / frames;
                this.stepX = width * this.stepY / height;
                this.startHeight = this.margin;
                this.startWidth = width * this.startHeight / height;
            }
            else
            {
                this.stepX = (width - this.margin) / frames;
                this.stepY = height * this.stepX / width;
                this.startWidth = this.margin;
                this.startHeight = height * this.startWidth / width;
            }

            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.BackgroundImageLayout = ImageLayout.Center;
            if (this.direction >= 0)
                pictureBox.BackgroundImage = this.toImage.Clone() as System.Drawing.Image;
            else
                pictureBox.BackgroundImage = this.fromImage.Clone() as System.Drawing.Image;
        }

        public override void Advance()
        {
            base.Advance();
            // Shrinking sizes start from the source image size, while the steps come from the box
            // size. At frame 10 of the example the source is 20 by 10 and the growing image is 393
            // by 300.
            int shrinkWidth = this.fromImage.Width - this.stepX * this.elapsedFrames;
            int shrinkHeight = this.fromImage.Height - this.stepY * this.elapsedFrames;
            int growWidth = this.startWidth + this.stepX * this.elapsedFrames;
            int growHeight = this.startHeight + this.stepY * this.elapsedFrames;
            // The old frame is disposed before each new resized image is assigned.
            this.DisposeTargetImage();
            if (this.direction >= 0)
            {
                this.target.Image = ImageExtensions.ResizeImage(this.fromImage, new Size(shrinkWidth, shrinkHeight), true);
                if (!this.zoomBoth)
                    return;
                this.DisposeTargetBackground();
                this.target.BackgroundImage = ImageExtensions.ResizeImage(this.toImage, new Size(growWidth, growHeight), true);
            }
            else
            {
                this.target.Image = ImageExtensions.ResizeImage(this.toImage, new Size(growWidth, growHeight), true);
                if (!this.zoomBoth)
                    return;
                this.DisposeTargetBackground();
                this.target.BackgroundImage = ImageExtensions.ResizeImage(this.fromImage, new Size(shrinkWidth, shrinkHeight), true);
            }
        }
    }
}
