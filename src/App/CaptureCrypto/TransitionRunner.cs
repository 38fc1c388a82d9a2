/*
 * Swaps a container's content behind an animated overlay. The constructor captures the container
 * as the source image and lays a picture box of the same size over it. It then replaces the
 * container's children with the new content, raises contentChanged, and captures the result as the
 * destination image. Start initializes the transition on the overlay and starts a timer, and each
 * tick advances one frame. After Duration / 20 ticks, Finish disposes the overlay, its images and
 * both captures, resets the transition and raises completed with the container as sender.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace App.CaptureCrypto
{
    public class TransitionRunner
    {
        public int pendingInterval;
        public int Duration = 200;
        private readonly Control container;
        private readonly Control content;
        private readonly PictureBox overlay;
        private readonly EventHandler completed;
        private readonly EventHandler contentChanged;
        private readonly Transition transition;
        private readonly Image fromImage;
        private readonly Image toImage;
        private const int FrameInterval = 20;
        private Timer timer;
        private int tickCount;
        private int frameCount;

        public TransitionRunner(Control container, Control content, Transition transition, EventHandler completed = null, EventHandler contentChanged = null)
        {
            this.container = container;
            this.content = content;
            this.completed = completed;
            this.contentChanged = contentChanged;
            this.transition = transition;
            this.fromImage = ImageExtensions.CaptureControl(container);
            this.overlay = new PictureBox()
            {
                Width = container.Width,
                Height = container.Height,
                Top = container.Top,
                Left = container.Left,
                SizeMode = PictureBoxSizeMode.Normal,
                BackgroundImageLayout = ImageLayout.None
            };
            // The overlay shows a copy, so the transition can dispose the picture box's image
            // without touching fromImage.
            this.overlay.Image = this.fromImage.Clone() as Image;
            // The overlay is added to the container's parent at the container's position, so the
            // container must already have a parent.
            container.Parent.Controls.Add(this.overlay);
            this.overlay.BringToFront();
            // The children are swapped while the overlay hides the container. contentChanged runs
            // before the second capture, so any changes it makes appear in the destination image.
            container.Controls.Clear();
            container.Controls.Add(content);
            if (this.contentChanged != null)
                this.contentChanged.Invoke(this, null);
            this.toImage = ImageExtensions.CaptureControl(container);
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
            // The timer is re-enabled only while frames remain; after the last frame Finish runs
            // with it still off.
            this.timer.Enabled = false;
            this.transition.Advance();
            if (this.tickCount < this.frameCount)
            {
                this.timer.Enabled = true;
            }
            else
            {
                this.Finish();
            }
        }

        public void Start()
        {
            this.timer.Interval = this.pendingInterval > 0 ? this.pendingInterval : FrameInterval;
            this.frameCount = this.Duration / FrameInterval;
            // The overlay is brought to the front again in case other controls were added above it
            // after construction.
            this.overlay.BringToFront();
            this.transition.Initialize(this.overlay, this.fromImage, this.toImage, this.frameCount, FrameInterval, this.Duration);
            this.timer.Enabled = true;
        }

        public void Finish()
        {
            this.timer.Enabled = false;
            this.timer.Dispose();
            this.timer = null;
            this.tickCount = 0;
            if (this.overlay.Image != null)
                this.overlay.Image.Dispose();
            if (this.overlay.BackgroundImage != null)
                this.overlay.BackgroundImage.Dispose();
            this.overlay.Dispose();
            // Both captures belong to the runner and are released here.
            this.fromImage.Dispose();
            this.toImage.Dispose();
            this.transition.Reset();
            if (this.completed != null)
                this.completed.Invoke(this.container, null);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
