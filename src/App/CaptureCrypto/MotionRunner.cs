/*
 * Drives a Motion with a Windows Forms timer to move a control from one point to another. Start
 * puts the control at the start point. Unless the two points coincide, it sets Duration / 20
 * frames, initializes the motion and starts the timer. Each tick advances the motion one frame.
 * When the tick count reaches the frame count, Finish places the control exactly on the end point,
 * disposes the timer, resets the motion and raises completed. Pause and Resume only toggle the
 * timer and do nothing after Finish.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class MotionRunner
    {
        /// <summary>
        /// This interval in milliseconds applies to the first tick only; that tick then restores
        /// the 20 ms interval.
        /// </summary>
        public int pendingInterval;
        /// <summary>
        /// The default of 300 ms gives 15 frames at 20 ms each.
        /// </summary>
        public int Duration = 300;
        private readonly Control target;
        private readonly EventHandler completed;
        private readonly Motion motion;
        private readonly Point from;
        private readonly Point to;
        private const int FrameInterval = 20;
        private int tickCount;
        private int frameCount;
        private bool finished;
        private Timer timer;

        public bool IsFinished() => this.finished;

        public MotionRunner(
            Control target,
            Point from,
            Point to,
            Motion motion,
            EventHandler completed = null)
        {
            this.target = target;
            this.completed = completed;
            this.motion = motion;
            this.from = from;
            this.to = to;
            this.timer = new Timer();
            this.timer.Tick += OnTick;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (this.pendingInterval > 0)
            {
                this.timer.Interval = FrameInterval;
                this.pendingInterval = 0;
            }

            ++this.tickCount;
            this.timer.Enabled = false;
            // The timer is off while the motion moves the control, so the next interval starts
            // after this frame.
            this.motion.Advance();
            this.timer.Enabled = true;
            if (this.tickCount < this.frameCount)
                return;
            this.Finish();
        }

        public void Start()
        {
            this.timer.Interval = this.pendingInterval > 0 ? this.pendingInterval : FrameInterval;
            this.target.Left = this.from.X;
            this.target.Top = this.from.Y;
            // Equal points finish at once, so completed runs synchronously inside Start and the
            // motion is never initialized.
            if (0.0f == Motion.Distance(this.from, this.to))
            {
                this.Finish();
            }
            else
            {
                this.frameCount = this.Duration / FrameInterval;
                this.motion.Initialize(this.target, this.from, this.to, this.frameCount, FrameInterval, this.Duration);
                this.timer.Enabled = true;
            }
        }

        public void Finish()
        {
            // Snapping to the end point removes the rounding left by the per-frame integer casts.
            this.target.Left = this.to.X;
            this.target.Top = this.to.Y;
            this.timer.Enabled = false;
            this.timer.Dispose();
            this.timer = null;
            this.tickCount = 0;
            this.motion.Reset();
            if (this.completed != null)
                this.completed.Invoke(this.target, null);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // finished becomes true only after completed has run.
            this.finished = true;
        }

        public void Pause()
        {
            if (this.timer == null)
                return;
            this.timer.Enabled = false;
        }

        public void Resume()
        {
            if (this.timer == null)
                return;
            this.timer.Enabled = true;
        }
    }
}
