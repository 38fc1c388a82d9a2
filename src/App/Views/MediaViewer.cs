/*
 * Plays media items in the media player control, resumes from the saved position and records watch
 * progress in the session state. Load gets a temporary file path for the item off the UI thread,
 * then points the player at that path with autostart turned off. While media plays, a two-second
 * timer adds watch time and reports a percentage; pauses and the end of the media do the same.
 * Position changes and pauses store the current position.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Views
{
    class MediaViewer : Shared.ViewerBase
    {
        /// <summary>
        /// Timer period in milliseconds. UpdateProgress also adds UpdateInterval / 1000 = 2 whole
        /// seconds of watch time on each call.
        /// </summary>
        const int UpdateInterval = 2000;

        AxWMPLib.AxWindowsMediaPlayer player;

        Timer updateTimer;

        public MediaViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            player = new AxWMPLib.AxWindowsMediaPlayer();
            player.Height = 600;
            player.PlayStateChange +=
                OnPlayStateChange;
            player.PositionChange +=
                OnPositionChange;

            //是否自动播放
            App.CaptureCrypto.BackgroundTaskRunner.RunAfterDelay(DisableAutoStart, 500);

            //更新信息
            updateTimer = new Timer
            {
                Enabled = false,
                Interval = UpdateInterval
            };
            // The timer starts disabled, and OnPlayStateChange enables it when playback begins.
            updateTimer.Tick += OnTimerTick;
        }

        void OnTimerTick(object sender, System.EventArgs e)
        {
            UpdateProgress();
        }

        /// <summary>
        /// Adds a fixed two seconds per call whatever the real elapsed time, so calls made on pause
        /// or at the end of the media also count. The percent is watch time over media duration,
        /// capped at 100: 30 seconds watched of a 120-second item gives 25. If the watch time as
        /// text ends with StringTable.GetText1(), the host is told through ReportProgress;
        /// otherwise only the session completion level is set.
        /// </summary>
        void UpdateProgress()
        {
            try
            {
                // Stops the timer once there is no media to measure, so the ticks do not keep
                // firing.
                if (player == null ||
                    player.currentMedia == null ||
                    player.Ctlcontrols == null)
                {
                    updateTimer.Enabled = false;
                    return;
                }

                var progress = context.GetSession().GetState(null);
                progress.SetVideoTime(player.Ctlcontrols.currentPosition);

                progress.SetWatchTime(progress.GetWatchTime() + UpdateInterval / 1000);

                var percent = Math.Min(100, (int)((100 * progress.GetWatchTime()) /
                    player.currentMedia.duration));

                context.GetSession().SetState(progress, null);
                if (progress.GetWatchTime().ToString().EndsWith(
                    App.Strings.StringTable.GetText1()))
                {
                    context.ReportProgress(percent);
                }
                else
                {
                    context.GetSession().SetCompletionLevel(percent, null);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stores only the position and leaves watch time to UpdateProgress. Errors are ignored, so
        /// player events never throw from here.
        /// </summary>
        void SavePosition(double position)
        {
            try
            {
                if (player == null ||
                    player.currentMedia == null)
                {
                    return;
                }

                var progress = context.GetSession().GetState(null);
                progress.SetVideoTime(position);

                context.GetSession().SetState(progress, null);
            }
            catch
            {

            }
        }

        void OnPositionChange(object sender, AxWMPLib._WMPOCXEvents_PositionChangeEvent e)
        {
            SavePosition(e.newPosition);
        }
        void OnPlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            // Playing starts the timer. Pausing saves the position, stops the timer and takes one
            // last reading. The end of the media takes a reading, and stopping only halts the
            // timer.
            if (e.newState == (int)WMPLib.WMPPlayState.wmppsPlaying)
            {
                updateTimer.Enabled = true;
            }
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsMediaEnded)
            {
                UpdateProgress();
            }
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsPaused)
            {
                SavePosition(player.Ctlcontrols.currentPosition);
                updateTimer.Enabled = false;

                UpdateProgress();
            }
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsStopped)
            {
                updateTimer.Enabled = false;
            }
        }

        public override void Release()
        {
            try
            {
                //close.
                player.URL = App.Strings.StringTable.GetText0();
            }
            catch
            {
            }

            GC.Collect();
        }

        public override Control GetControl()
        {
            return player;
        }

        public override void Resize(int width, int height)
        {
            player.Width = width;
        }

        public override void Load(Shared.QuizItem item)
        {
            LoadAsync(item);
        }

        async Task LoadAsync(Shared.QuizItem item)
        {
            if (File.Exists(item.GetLocalFilePath()))
            {
                string decryptedPath = await Task.Run(() => item.GetTempFilePath(true));

                await Task.Run(() => System.Threading.Thread.Sleep(1000));

                try
                {
                    player.settings.autoStart = false;
                    player.settings.enableErrorDialogs = false;
                    player.URL = decryptedPath;

                    var progress = context.GetSession().GetState(null);
                    // Resumes only when more than one second remains: a 300-second item saved at
                    // 299.5 is not repositioned, while one saved at 120 resumes at 120.
                    if ((item.LectureFile.Duration - progress.GetVideoTime()) > 1)
                    {
                        player.Ctlcontrols.currentPosition = progress.GetVideoTime();
                    }
                }
                catch
                {
                    // If setting up the player or reading the state throws, the URL is set once
                    // more, without the resume step.
                    player.URL = decryptedPath;
                }
            }
        }

        /// <summary>
        /// Runs 500 ms after BuildControls through RunAfterDelay and turns off autostart if the
        /// settings object is non-null. Any failure is ignored.
        /// </summary>
        void DisableAutoStart()
        {
            try
            {
                if (player.settings != null)
                {
                    player.settings.autoStart = false;
                }
            }
            catch
            {

            }
        }
    }
}
