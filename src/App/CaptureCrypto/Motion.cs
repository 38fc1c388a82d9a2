/*
 * Base class for moving a control from one point to another over a fixed number of frames.
 * Initialize places the control at the start and zeroes the counters. Each Advance adds one frame,
 * and frameStep milliseconds to offset, until totalFrames is reached, and subclasses turn offset
 * into a position. Reset zeroes the counters and the motion values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class Motion
    {
        protected Control target;
        protected int totalFrames;
        protected int elapsedFrames;
        protected int frameStep;
        /// <summary>
        /// Elapsed time in milliseconds, increased by frameStep on each frame.
        /// </summary>
        protected int offset;
        protected int duration;
        protected double totalDistance;
        protected double deceleration;
        protected double finalVelocity;
        protected Point startPoint;
        protected Point endPoint;
        protected Point currentPoint;

        public virtual void Initialize(Control control, Point from, Point to, int frames, int step, int durationMs)
        {
            this.target = control;
            this.startPoint = from;
            this.endPoint = to;
            this.totalFrames = frames;
            this.elapsedFrames = 0;
            this.frameStep = step;
            this.duration = durationMs;
            this.totalDistance = Motion.Distance(from, to);
            this.currentPoint = from;
            control.Left = from.X;
            control.Top = from.Y;
            this.offset = 0;
        }

        /// <summary>
        /// This is the Euclidean distance; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        public static float Distance(Point first, Point second)
        {
            return (float) Math.Sqrt(Math.Pow(first.X - second.X, 2.0) + Math.Pow(first.Y - second.Y, 2.0));
        }

        public virtual void Advance()
        {
            if (this.IsComplete())
                return;
            ++this.elapsedFrames;
            this.offset += this.frameStep;
        }

        /// <summary>
        /// Because totalFrames becomes 0, IsComplete returns true afterwards and Advance does
        /// nothing until Initialize runs again.
        /// </summary>
        public void Reset()
        {
            this.elapsedFrames = 0;
            this.totalFrames = 0;
            this.offset = 0;
            this.deceleration = 0.0;
            this.finalVelocity = 0.0;
        }

        public bool IsComplete() => this.elapsedFrames >= this.totalFrames;
    }
}
