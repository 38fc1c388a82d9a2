using System;
using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// How a paper is run and marked: exam or study mode, locked full screen, timed, the mark the score is scaled to,
    /// negative marking, and for the online test the webcam, the live progress upload and the candidate's photo.
    /// </summary>
    class ExamConfig
    {
        public const double NegativeMark = 0.25;

        private const string ModeKey = "mode",
            LockedKey = "locked",
            MarkKey = "mark",
            NegativeKey = "negative",
            TimedKey = "timed",
            WebcamKey = "webcam",
            LiveKey = "live",
            PhotoKey = "photo";

        private int mode;
        private bool locked;
        private int mark;
        private bool negative;
        private bool timed = true;
        private bool webcam;
        private bool live;
        private bool photo = true;

        public ExamConfig()
        {
        }

        public ExamConfig(Dictionary<string, object> values)
        {
            mode = Convert.ToInt32(Value(values, ModeKey, mode));
            locked = Convert.ToBoolean(Value(values, LockedKey, locked));
            mark = Convert.ToInt32(Value(values, MarkKey, mark));
            negative = Convert.ToBoolean(Value(values, NegativeKey, negative));
            timed = Convert.ToBoolean(Value(values, TimedKey, timed));
            webcam = Convert.ToBoolean(Value(values, WebcamKey, webcam));
            live = Convert.ToBoolean(Value(values, LiveKey, live));
            photo = Convert.ToBoolean(Value(values, PhotoKey, photo));
        }

        private static object Value(Dictionary<string, object> values, string key, object fallback)
        {
            return values.ContainsKey(key) ? values[key] : fallback;
        }

        public void SetMode(int mode) { this.mode = mode; }
        public void SetLocked(bool locked) { this.locked = locked; }
        public void SetMarking(int mark) { this.mark = mark; }
        public void SetNegativeMarking(bool negative) { this.negative = negative; }
        public void SetTimed(bool timed) { this.timed = timed; }

        public bool IsLocked() => locked;
        public int Mark() => mark;
        public double Penalty() => negative ? NegativeMark : 0.0;
        public bool IsTimed() => timed;

        // webcam required
        public bool NeedsWebcam() => webcam;

        // progress and snapshots sent while the test runs
        public bool IsLive() => live;

        public void SetPhoto(bool photo) { this.photo = photo; }

        public bool HasPhoto() => photo;

        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                [ModeKey] = mode,
                [LockedKey] = locked,
                [MarkKey] = mark,
                [NegativeKey] = negative,
                [TimedKey] = timed,
                [WebcamKey] = webcam,
                [LiveKey] = live,
                [PhotoKey] = photo
            };
        }
    }
}
