/*
 * Slides the source and destination images past each other inside a picture box along a vertical,
 * horizontal or diagonal path. Initialize picks the travel distance for the path and the
 * decelerating motion that covers it in the given duration. Each Advance turns the elapsed
 * milliseconds into a shift, places the two images, and paints them into a new bitmap that the
 * picture box shows. A positive direction pushes the source out to reveal the destination, with
 * moveBoth dragging the destination in behind it. A negative direction pulls the destination in
 * over the source, with moveBoth pushing the source along.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace App.Background
{
    public class SlideTransition : Transition
    {
        private double velocity;
        private double deceleration;
        /// <summary>
        /// This is a default only; Initialize overwrites it from the picture box size.
        /// </summary>
        private double distance = 90.0;
        private Transition.SlidePath path;
        private bool moveBoth;
        private double angle;
        private double sine;
        private double cosine;

        public SlideTransition(int direction, Transition.SlidePath path, bool moveBoth = false)
            : base(direction)
        {
            this.path = path;
            this.moveBoth = moveBoth;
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
            // The distance is the height for a vertical path, the width for a horizontal one, and
            // the diagonal length otherwise, for example 500 for a 400 by 300 box.
            if (this.path == Transition.SlidePath.Vertical)
                this.distance = height;
            else if (this.path == Transition.SlidePath.Horizontal)
                this.distance = width;
            else
                this.distance = Math.Sqrt(width * width + height * height);
            this.deceleration = Transition.ComputeDeceleration(this.distance, durationMs);
            this.velocity = Transition.ComputeFinalVelocity(this.distance, durationMs);
            // atan(width / height) makes sine equal width / diagonal and cosine equal height /
            // diagonal, so a shift s along the diagonal moves by (s·sine, s·cosine). For 400 by
            // 300 these are 0.8 and 0.6, so s = 250 lands at (200, 150).
            this.angle = Math.Atan((double) width / (double) height);
            this.sine = Math.Sin(this.angle);
            this.cosine = Math.Cos(this.angle);
        }

        private double CurrentShift() => Transition.ComputeDisplacement(this.velocity, this.deceleration, this.offset);

        public override void Advance()
        {
            base.Advance();
            // The shift runs from 0 to distance over the duration and takes the sign of direction.
            double shift = this.direction * this.CurrentShift();
            // The picture box is showing the previous resultImage, so disposing it here must be
            // followed by the new assignment at the end of this method.
            if (this.resultImage != null)
                this.resultImage.Dispose();
            this.resultImage = new System.Drawing.Bitmap(this.fromImage.Width, this.fromImage.Height);
            Graphics graphics = Graphics.FromImage(this.resultImage);
            Point fromPoint = new Point(0, 0);
            Point toPoint = new Point(0, 0);
            Size size = new Size(this.fromImage.Width, this.fromImage.Height);
            Rectangle fromRect;
            Rectangle toRect;
            if (this.path == Transition.SlidePath.Vertical)
            {
                if (this.direction >= 0)
                {
                    // Going forward, the source moves by the shift, and with moveBoth the
                    // destination follows one full distance behind it.
                    fromPoint = new Point(0, (int) shift);
                    if (this.moveBoth)
                        toPoint = new Point(0, (int) shift - (int) this.distance);
                }
                else
                {
                    // Going backward, the shift is negative, so the destination starts one
                    // distance away and moves in to the origin.
                    toPoint = new Point(0, (int) this.distance + (int) shift);
                    if (this.moveBoth)
                        fromPoint = new Point(0, (int) shift);
                }
            }
            else if (this.path == Transition.SlidePath.Horizontal)
            {
                if (this.direction >= 0)
                {
                    fromPoint = new Point((int) shift, 0);
                    if (this.moveBoth)
                        toPoint = new Point((int) shift - (int) this.distance, 0);
                }
                else
                {
                    toPoint = new Point((int) this.distance + (int) shift, 0);
                    if (this.moveBoth)
                        fromPoint = new Point((int) shift, 0);
                }
            }
            else if (this.direction >= 0)
            {
                fromPoint = new Point((int) (shift * this.sine), (int) (shift * this.cosine));
                if (this.moveBoth)
                {
                    double behind = shift - this.distance;
                    toPoint = new Point((int) (behind * this.sine), (int) (behind * this.cosine));
                }
            }
            else
            {
                double ahead = this.distance + shift;
                toPoint = new Point((int) (ahead * this.sine), (int) (ahead * this.cosine));
                if (this.moveBoth)
                    fromPoint = new Point((int) (shift * this.sine), (int) (shift * this.cosine));
            }

            fromRect = new Rectangle(fromPoint, size);
            toRect = new Rectangle(toPoint, size);
            // Drawing order decides which image ends up on top. Forward paints the source over the
            // destination so it uncovers it, and backward paints the destination over the source
            // so it covers it.
            if (this.direction >= 0)
            {
                ImageExtensions.DrawImageFit(graphics, this.toImage, toRect);
                ImageExtensions.DrawImageFit(graphics, this.fromImage, fromRect);
            }
            else
            {
                ImageExtensions.DrawImageFit(graphics, this.fromImage, fromRect);
                ImageExtensions.DrawImageFit(graphics, this.toImage, toRect);
            }

            graphics.Dispose();
            this.target.Image = this.resultImage;
        }
    }
}
