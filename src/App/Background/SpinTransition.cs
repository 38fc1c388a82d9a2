/*
 * Rotates the source image away over the destination image. Each frame clones the destination and
 * draws the source on it at an angle that grows from 0 to 90, fast at first and slowing to a stop,
 * with the sign set by the direction.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
    public class SpinTransition : Transition
    {
        private double velocity;
        private double deceleration;
        /// <summary>
        /// This is the total sweep passed to the motion formulas, so CurrentAngle reaches this
        /// value when the elapsed time equals the duration.
        /// </summary>
        private double totalAngle = 90.0;

        public SpinTransition(int direction)
            : base(direction)
        {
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
            this.deceleration = Transition.ComputeDeceleration(this.totalAngle, durationMs);
            this.velocity = Transition.ComputeFinalVelocity(this.totalAngle, durationMs);
        }

        private double CurrentAngle() => Transition.ComputeDisplacement(this.velocity, this.deceleration, this.offset);

        public override void Advance()
        {
            base.Advance();
            double angle = this.direction * this.CurrentAngle();
            // From the second frame on, the previous frame and the image the picture box shows are
            // disposed. On the first frame the picture box's existing image is left alone.
            if (this.resultImage != null)
            {
                this.resultImage.Dispose();
                this.target.Image.Dispose();
            }

            this.resultImage = (System.Drawing.Image) this.toImage.Clone();
            Graphics graphics = Graphics.FromImage(this.resultImage);
            ImageExtensions.DrawRotatedImage(graphics, this.fromImage, (float) angle, new Point(0, 0));
            this.target.Image = this.resultImage;
            graphics.Dispose();
        }
    }
}
