/*
 * Runs any Transition on a picture box with a Windows Forms timer, whatever effect the transition
 * draws. The constructor scales both images to the picture box size, and Start derives the frame
 * count from Duration and initializes the transition. Each timer tick advances the transition one
 * frame. Once the tick count reaches the frame count, Finish disposes the timer, shows the
 * destination image, resets the transition and raises completed. Pause and Resume only toggle the
 * timer and do nothing after Finish.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class FadeTransition
    {
        private readonly PictureBox target;
        private readonly Image fromImage;
        private readonly Image toImage;
        private readonly bool disposeOnFinish;
        private readonly EventHandler completed;
        private readonly Transition transition;
        /// <summary>
        /// This interval in milliseconds applies to the first tick only; that tick restores the 20
        /// ms frame interval and clears this value.
        /// </summary>
        public int pendingInterval;
        public int Duration = 200;
        private const int FrameInterval = 20;
        private int tickCount;
        private int frameCount;
        private bool finished;
        private Timer timer;

        public bool IsFinished() => this.finished;

        public FadeTransition(PictureBox target, Image from, Image to, Transition transition, EventHandler completed = null, bool disposeOnFinish = false)
        {
            this.target = target;
            from = ImageExtensions.ResizeImage(from, target.Size, false);
            to = ImageExtensions.ResizeImage(to, target.Size, false);
            this.fromImage = from;
            this.toImage = to;
            this.disposeOnFinish = disposeOnFinish;
            this.completed = completed;
            this.transition = transition;
            this.timer = new Timer();
            this.timer.Tick += OnTick;
            this.timer.Interval = FrameInterval;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (this.pendingInterval > 0)
            {
                this.timer.Interval = FrameInterval;
                this.pendingInterval = 0;
            }

            ++this.tickCount;
            // The timer is switched off while the frame is drawn and back on afterwards, so the
            // next interval is counted from the end of this frame.
            this.timer.Enabled = false;
            this.transition.Advance();
            this.timer.Enabled = true;
            if (this.tickCount < this.frameCount)
                return;
            this.Finish();
        }

        public void Start()
        {
            this.timer.Interval = this.pendingInterval > 0 ? this.pendingInterval : FrameInterval;
            // With the default 200 ms this gives 10 frames; a Duration under 20 gives 0 frames.
            this.frameCount = this.Duration / FrameInterval;
            this.transition.Initialize(this.target, this.fromImage, this.toImage, this.frameCount, FrameInterval, this.Duration);
            this.timer.Enabled = true;
        }

        public void Finish()
        {
            this.timer.Enabled = false;
            this.timer.Dispose();
            this.timer = null;
            this.tickCount = 0;
            // With disposeOnFinish set, the last drawn frame and any background image are disposed
            // before the destination image is shown.
            if (this.disposeOnFinish && this.target.Image != null)
                this.target.Image.Dispose();
            if (this.disposeOnFinish && this.target.BackgroundImage != null)
            {
                this.target.BackgroundImage.Dispose();
                this.target.BackgroundImage = null;
            }
            // fromImage is the scaled copy made in the constructor; toImage stays in use as the
            // picture box's image.
            this.fromImage.Dispose();
            this.target.Image = this.toImage;
            this.transition.Reset();
            // completed receives the picture box as sender and null event args.
            if (this.completed != null)
                this.completed.Invoke(this.target, null);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // finished is set only after completed returns, so IsFinished is still false inside
            // that handler.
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
