// Stand-in for AForge.Video.DirectShow.VideoCaptureDevice (the real one reads a camera): a virtual camera that,
// once started, raises NewFrame about ten times a second with a generated picture (a gradient, a moving bar
// and the time), until stopped.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public class VideoCaptureDevice
    {
        private const int FrameWidth = 640;
        private const int FrameHeight = 480;
        private const int FrameInterval = 100;

        private string source;
        private Thread thread;
        private volatile bool stopping;
        private int frameNumber;

        public event NewFrameEventHandler NewFrame;

        public VideoCaptureDevice(string deviceMoniker)
        {
            source = deviceMoniker;
        }


        public void Start()
        {
            if (thread != null)
            {
                return;
            }
            stopping = false;
            thread = new Thread(Run) { IsBackground = true, Name = source };
            thread.Start();
        }

        public void Stop()
        {
            if (thread == null)
            {
                return;
            }
            stopping = true;
            if (thread != Thread.CurrentThread)
            {
                thread.Join();
            }
            thread = null;
        }

        private void Run()
        {
            while (!stopping)
            {
                using (Bitmap frame = DrawFrame(frameNumber++))
                {
                    NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(FrameInterval);
            }
        }

        private static Bitmap DrawFrame(int number)
        {
            var frame = new Bitmap(FrameWidth, FrameHeight);
            using (var graphics = Graphics.FromImage(frame))
            using (var background = new LinearGradientBrush(new Rectangle(0, 0, FrameWidth, FrameHeight), Color.SteelBlue, Color.DarkSlateGray, 45f))
            {
                graphics.FillRectangle(background, 0, 0, FrameWidth, FrameHeight);
                int x = (number * 8) % FrameWidth;
                graphics.FillRectangle(Brushes.Orange, x, FrameHeight / 2 - 20, 40, 40);
                graphics.DrawString(DateTime.Now.ToString("HH:mm:ss.f"), SystemFonts.DefaultFont, Brushes.White, 10, 10);
            }
            return frame;
        }
    }
}
