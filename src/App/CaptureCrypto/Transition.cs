/*
 * Base class for image transitions drawn into a picture box. Initialize stores the two images and
 * the frame count, step and duration. Each Advance adds one frame, and frameStep milliseconds to
 * offset, until totalFrames is reached, and subclasses draw from those counters. The static
 * helpers describe a motion that starts at speed 2d/T and slows evenly to rest, covering distance
 * d in time T.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class Transition
    {
        protected PictureBox target;
        protected System.Drawing.Image fromImage;
        protected System.Drawing.Image toImage;
        protected int totalFrames;
        protected int elapsedFrames;
        protected int duration;
        protected int offset;
        protected int frameStep;
        protected System.Drawing.Image resultImage;
        protected int direction;

        public void SetDirection(int value)
        {
            // Any negative value becomes -1, and zero or any positive value becomes 1.
            direction = value < 0 ? -1 : 1;
        }

        public Transition(int direction)
        {
            this.SetDirection(direction);
        }

        public virtual void Initialize(
            PictureBox pictureBox,
            System.Drawing.Image from,
            System.Drawing.Image to,
            int frames,
            int step,
            int durationMs)
        {
            this.target = pictureBox;
            this.fromImage = from;
            this.toImage = to;
            this.totalFrames = frames;
            this.frameStep = step;
            this.duration = durationMs;
            this.offset = 0;
            this.elapsedFrames = 0;
        }

        public bool IsComplete() => this.elapsedFrames >= this.totalFrames;

        public virtual void Advance()
        {
            if (this.IsComplete())
                return;
            ++this.elapsedFrames;
            this.offset += this.frameStep;
        }

        /// <summary>
        /// Returns -2d/T²; for d = 300 and 300 ms that is about -6666.7 per second squared.
        /// </summary>
        public static double ComputeDeceleration(double distance, double time, bool milliseconds = true)
        {
            if (milliseconds)
                time /= 1000.0;
            return -2.0 * distance / Math.Pow(time, 2.0);
        }

        /// <summary>
        /// Returns 2d/T, the starting speed: 2000 per second for d = 300 and 300 ms.
        /// </summary>
        public static double ComputeFinalVelocity(double distance, double time, bool milliseconds = true)
        {
            if (milliseconds)
                time /= 1000.0;
            return 2.0 * distance / time;
        }

        /// <summary>
        /// Computes v·t + a·t²/2 clamped at zero. With the two example values above it gives 225 at
        /// 150 ms and exactly 300 at 300 ms, the peak of the curve.
        /// </summary>
        public static double ComputeDisplacement(double velocity, double acceleration, double time, bool milliseconds = true)
        {
            if (milliseconds)
                time /= 1000.0;
            return Math.Max(0.0, velocity * time + 0.5 * acceleration * time * time);
        }

        public void Reset()
        {
            this.offset = 0;
            this.elapsedFrames = 0;
            if (this.resultImage == null)
                return;
            this.resultImage.Dispose();
        }

        /// <summary>
        /// Disposes the picture box's image without clearing the property, so the caller must
        /// assign a new image before the box repaints.
        /// </summary>
        protected void DisposeTargetImage()
        {
            if (this.target.Image == null)
                return;
            this.target.Image.Dispose();
        }

        protected void DisposeTargetBackground()
        {
            if (this.target.BackgroundImage == null)
                return;
            this.target.BackgroundImage.Dispose();
        }

        public enum SlidePath
        {
            Vertical,
            Horizontal,
            Diagonal,
        }
    }
}
