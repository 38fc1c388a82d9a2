/*
 * Holds per-item viewing progress (page, video position, page view count, watch time, a note and a
 * saved flag) and converts it to and from a JSON object. Only fields that differ from their
 * defaults are written. Reading applies only the keys present, so a partial object leaves the
 * other fields at their defaults. Both directions use the same StringTable keys, which is what
 * lets a written object be read back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using App.Strings;

namespace Shared
{
    class ViewProgress
    {
        const string PageNumberKey = "page_number";
        const string VideoTimeKey = "video_time";
        const string PageViewCountKey = "page_view_count";
        const string WatchTimeKey = "watch_time";
        const string NoteKey = "note";
        const string FileSavedKey = "file_saved";

        int pageNumber;
        public int GetPageNumber()
        {
            return pageNumber;
        }
        public void SetPageNumber(int value)
        {
            pageNumber = value;
        }
        double videoTime;

        public double GetVideoTime()
        {
            return videoTime;
        }

        public void SetVideoTime(double value)
        {
            videoTime = value;
        }

        int pageViewCount;

        public int GetPageViewCount()
        {
            return pageViewCount;
        }

        public void SetPageViewCount(int value)
        {
            pageViewCount = value;
        }

        int watchTime;

        public int GetWatchTime()
        {
            return watchTime;
        }

        public void SetWatchTime(int value)
        {
            watchTime = value;
        }

        /// <summary>
        /// Starts as StringTable.GetText0(); ToDictionary writes the note only when it is
        /// non-empty.
        /// </summary>
        string note = StringTable.GetText0();

        public string GetNote()
        {
            return note;
        }

        public void SetNote(string value)
        {
            note = value;
        }

        bool fileSaved;

        public bool GetFileSaved()
        {
            return fileSaved;
        }

        public void SetFileSaved(bool value)
        {
            fileSaved = value;
        }

        public ViewProgress()
        {
        }
        /// <summary>
        /// Malformed JSON, or a value that fails conversion, is caught. Fields set before the
        /// failure keep their values, and the rest stay at their defaults.
        /// </summary>
        public ViewProgress(string json)
        {
            try
            {
                Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                LoadFromDictionary(values);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Json.NET stores whole numbers as long and decimals as double in an object dictionary, so
        /// each value goes through Convert rather than a cast. A present key with an unconvertible
        /// value throws to the caller, and null input changes nothing.
        /// </summary>
        public void LoadFromDictionary(Dictionary<string, object> values)
        {
            if (values == null)
            {
                return;
            }

            if (values.ContainsKey(StringTable.GetCachedString817()))
            {
                // Pages and counts are read as 32-bit ints, while video time keeps its fraction as
                // a double.
                SetPageNumber(Convert.ToInt32(values[StringTable.GetCachedString817()]));
            }

            if (values.ContainsKey(StringTable.GetCachedString818()))
            {
                SetVideoTime(Convert.ToDouble(values[StringTable.GetCachedString818()]));
            }

            if (values.ContainsKey(StringTable.GetCachedString819()))
            {
                SetPageViewCount(Convert.ToInt32(values[StringTable.GetCachedString819()]));
            }

            if (values.ContainsKey(StringTable.GetCachedString820()))
            {
                SetWatchTime(Convert.ToInt32(values[StringTable.GetCachedString820()]));
            }

            if (values.ContainsKey(StringTable.GetCachedString821()))
            {
                SetNote(values[StringTable.GetCachedString821()].ToString());
            }

            if (values.ContainsKey(StringTable.GetCachedString822()))
            {
                SetFileSaved(Convert.ToBoolean(values[StringTable.GetCachedString822()]));
            }
        }

        /// <summary>
        /// Zero, negative, false and empty values are left out. A progress with only page 3 set
        /// produces a one-entry dictionary, and a negative watch time is not stored at all.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            var values = new Dictionary<string, object>();

            if (GetPageNumber() > 0)
            {
                values[StringTable.GetCachedString817()] = GetPageNumber();
            }

            if (GetVideoTime() > 0)
            {
                values[StringTable.GetCachedString818()] = GetVideoTime();
            }

            if (GetPageViewCount() > 0)
            {
                values[StringTable.GetCachedString819()] = GetPageViewCount();
            }

            if (GetWatchTime() > 0)
            {
                values[StringTable.GetCachedString820()] = GetWatchTime();
            }

            if (string.IsNullOrEmpty(GetNote()) == false)
            {
                values[StringTable.GetCachedString821()] = GetNote();
            }

            if (GetFileSaved())
            {
                values[StringTable.GetCachedString822()] = GetFileSaved();
            }

            return values;
        }

        /// <summary>
        /// With nothing to store, returns StringTable.GetText0() instead of serializing an empty
        /// dictionary.
        /// </summary>
        public string ToJson()
        {
            var values = ToDictionary();
            if (values.Count == 0)
                return StringTable.GetText0();
            return JsonConvert.SerializeObject(values);
        }
    }
}
