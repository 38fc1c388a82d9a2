// Stand-in for AxInterop.WMPLib's AxWindowsMediaPlayer (Windows Media Player cannot be had):
// the members MediaViewer uses. It plays no sound or picture: it reads the length of the file
// (WAV, MP3, MP4 headers) and, while "playing", advances its position with a timer, raising
// PlayStateChange (1 stopped, 2 paused, 3 playing, 8 ended) and PositionChange like the real player.
// A click on the control plays or pauses.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public class _WMPOCXEvents_PositionChangeEvent
    {
        public double newPosition;

        public _WMPOCXEvents_PositionChangeEvent(double newPosition)
        {
            this.newPosition = newPosition;
        }
    }

    public class AxWindowsMediaPlayer : Control
    {
        readonly Settings playerSettings = new Settings();
        readonly Controls controls;
        readonly Timer clock;
        readonly Stopwatch watch = new Stopwatch();
        Media media;
        string url = "";
        double position;
        WMPPlayState state = WMPPlayState.wmppsUndefined;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;

        public AxWindowsMediaPlayer()
        {
            controls = new Controls(this);
            clock = new Timer { Interval = 250 };
            clock.Tick += OnClockTick;
            BackColor = Color.FromArgb(32, 32, 32);
            ForeColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public string URL
        {
            get { return url; }
            set
            {
                if (state == WMPPlayState.wmppsPlaying || state == WMPPlayState.wmppsPaused)
                {
                    Stop();
                }
                url = value ?? "";
                position = 0;
                media = string.IsNullOrEmpty(url) ? null : new Media(url, ReadDuration(url));
                if (media != null)
                {
                    SetState(WMPPlayState.wmppsTransitioning);
                    SetState(WMPPlayState.wmppsReady);
                    if (playerSettings.autoStart)
                    {
                        Play();
                    }
                }
                Invalidate();
            }
        }

        public IWMPSettings settings
        {
            get { return playerSettings; }
        }

        public IWMPControls Ctlcontrols
        {
            get { return controls; }
        }

        public IWMPMedia currentMedia
        {
            get { return media; }
        }

        void SetState(WMPPlayState newState)
        {
            state = newState;
            Invalidate();
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)newState));
        }

        void Play()
        {
            if (media == null || state == WMPPlayState.wmppsPlaying)
            {
                return;
            }
            if (position >= media.duration)
            {
                position = 0;
            }
            watch.Restart();
            clock.Start();
            SetState(WMPPlayState.wmppsPlaying);
        }

        void Pause()
        {
            if (state != WMPPlayState.wmppsPlaying)
            {
                return;
            }
            Advance();
            clock.Stop();
            SetState(WMPPlayState.wmppsPaused);
        }

        void Stop()
        {
            if (media == null)
            {
                return;
            }
            clock.Stop();
            position = 0;
            SetState(WMPPlayState.wmppsStopped);
        }

        void Seek(double value)
        {
            position = Math.Max(0, media == null ? 0 : Math.Min(value, media.duration));
            watch.Restart();
            Invalidate();
            PositionChange?.Invoke(this, new _WMPOCXEvents_PositionChangeEvent(position));
        }

        void Advance()
        {
            position += watch.Elapsed.TotalSeconds;
            watch.Restart();
        }

        void OnClockTick(object sender, EventArgs e)
        {
            Advance();
            if (position >= media.duration)
            {
                position = media.duration;
                clock.Stop();
                SetState(WMPPlayState.wmppsMediaEnded);
                position = 0;
                SetState(WMPPlayState.wmppsStopped);
                return;
            }
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (state == WMPPlayState.wmppsPlaying)
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.Clear(BackColor);
            string name = media == null ? "" : Path.GetFileName(media.sourceURL);
            string status = state == WMPPlayState.wmppsPlaying ? "Playing" : state == WMPPlayState.wmppsPaused ? "Paused" : media == null ? "No media" : "Stopped";
            double length = media == null ? 0 : media.duration;
            string time = Clock(position) + " / " + Clock(length);
            using (var brush = new SolidBrush(ForeColor))
            {
                g.DrawString(name, Font, brush, 12, 12);
                g.DrawString(status + "   " + time + "   (click to play / pause)", Font, brush, 12, Height - 40);
            }
            var bar = new Rectangle(12, Height - 18, Math.Max(0, Width - 24), 6);
            g.FillRectangle(Brushes.DimGray, bar);
            if (length > 0)
            {
                g.FillRectangle(Brushes.SteelBlue, bar.X, bar.Y, (int)(bar.Width * Math.Min(1, position / length)), bar.Height);
            }
        }

        static string Clock(double seconds)
        {
            var span = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return ((int)span.TotalMinutes).ToString("00") + ":" + span.Seconds.ToString("00");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                clock.Dispose();
            }
            base.Dispose(disposing);
        }

        // Length in seconds from the file's own header (WAV, MP3, MP4); 0 when unknown.
        static double ReadDuration(string path)
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                string ext = Path.GetExtension(path).ToLowerInvariant();
                if (ext == ".wav")
                {
                    return WavDuration(data);
                }
                if (ext == ".mp3")
                {
                    return Mp3Duration(data);
                }
                return Mp4Duration(data, 0, data.Length);
            }
            catch
            {
                return 0;
            }
        }

        static double WavDuration(byte[] data)
        {
            int byteRate = 0;
            for (int at = 12; at + 8 <= data.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, at, 4);
                int size = BitConverter.ToInt32(data, at + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(data, at + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    return (double)Math.Min(size, data.Length - at - 8) / byteRate;
                }
                at += 8 + size + (size & 1);
            }
            return 0;
        }

        static readonly int[] Mpeg1Layer3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Mpeg2Layer3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };

        static double Mp3Duration(byte[] data)
        {
            int at = 0;
            if (data.Length > 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
            {
                at = 10 + ((data[6] & 0x7f) << 21 | (data[7] & 0x7f) << 14 | (data[8] & 0x7f) << 7 | (data[9] & 0x7f));
            }
            for (; at + 4 <= data.Length; at++)
            {
                if (data[at] != 0xff || (data[at + 1] & 0xe0) != 0xe0)
                {
                    continue;
                }
                bool mpeg1 = (data[at + 1] & 0x18) == 0x18;
                int index = data[at + 2] >> 4;
                if (index == 0 || index == 15)
                {
                    continue;
                }
                int kbps = mpeg1 ? Mpeg1Layer3[index] : Mpeg2Layer3[index];
                return (data.Length - at) * 8.0 / (kbps * 1000);
            }
            return 0;
        }

        static double Mp4Duration(byte[] data, int start, int end)
        {
            for (int at = start; at + 8 <= end;)
            {
                long size = ReadBig(data, at, 4);
                string type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                if (size < 8)
                {
                    return 0;
                }
                if (type == "moov")
                {
                    return Mp4Duration(data, at + 8, (int)Math.Min(end, at + size));
                }
                if (type == "mvhd")
                {
                    bool wide = data[at + 8] == 1;
                    int field = at + 12 + (wide ? 16 : 8);
                    long scale = ReadBig(data, field, 4);
                    long length = ReadBig(data, field + 4, wide ? 8 : 4);
                    return scale == 0 ? 0 : (double)length / scale;
                }
                at += (int)size;
            }
            return 0;
        }

        static long ReadBig(byte[] data, int at, int count)
        {
            long value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[at + i];
            }
            return value;
        }

        class Settings : IWMPSettings
        {
            public bool autoStart { get; set; } = true;
            public bool enableErrorDialogs { get; set; } = true;
        }

        class Media : IWMPMedia
        {
            public Media(string url, double length)
            {
                sourceURL = url;
                duration = length;
            }

            public double duration { get; }
            public string sourceURL { get; }
        }

        class Controls : IWMPControls
        {
            readonly AxWindowsMediaPlayer player;

            public Controls(AxWindowsMediaPlayer player)
            {
                this.player = player;
            }

            public double currentPosition
            {
                get
                {
                    if (player.state == WMPPlayState.wmppsPlaying)
                    {
                        player.Advance();
                    }
                    return player.position;
                }
                set { player.Seek(value); }
            }
        }
    }
}
