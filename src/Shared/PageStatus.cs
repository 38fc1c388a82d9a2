using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using App.CaptureCrypto;
using App.Strings;
using Newtonsoft.Json.Linq;

namespace Shared
{
    /// <summary>
    /// One question of a SeasonPaper and the candidate's answer to it.
    /// Question node: &lt;que id=".." [gpn="group"]&gt; with top (topic), mrk (mark, default 1), ntxt (question html),
    /// opt (one per option), ans (number of the right option) and sol (solution shown with the correction).
    /// A question of one option is answered in writing and marked right when the answer is that option's text.
    /// </summary>
    class PageStatus
    {
        private const string OptionKey = "opt";
        private const string PathKey = "path";
        private const string GivenKey = "given";
        private const string TimeKey = "time";
        private const string CheckedKey = "checked";
        private const string FinishedKey = "finished";
        private const string ScoreKey = "score";

        public string cfg = "";
        public string cfq = "";
        public double cfx = 1.0;
        public string cfp = "";
        public string[] cfr = new string[0];
        public int cfs;
        public string cft = "";
        public string cfu = "";

        private string path = "";
        private string given = "";
        private int seconds;
        private bool isChecked;
        private bool finished;

        public PageStatus(XElement node, bool flat, bool shuffleOptions, string sourcePath, string prefix)
        {
            path = prefix;
            XAttribute id = node.Attribute(DrillerConstants.IdKey);
            cfg = (id != null) ? id.Value : prefix;
            cfq = ValueOf(node, StringTable.gwv());
            string mark = ValueOf(node, DrillerConstants.MarkKey);
            cfx = (mark.Length > 0) ? Convert.ToDouble(mark) : 1.0;
            cfp = ValueOf(node, DrillerConstants.NodeTextKey);
            cfr = node.Elements(OptionKey).Select((XElement option) => option.Value).ToArray();
            cfs = cfr.Length;
            cft = ValueOf(node, DrillerConstants.AnswerKey);
            cfu = ValueOf(node, DrillerConstants.SolutionKey);
            if (shuffleOptions && cfs > 1)
            {
                int[] order = GeneralExtensions.Shuffle<int>(GeneralExtensions.ToRange(cfs - 1, 0), 0).ToArray();
                cfr = order.Select((int position) => cfr[position]).ToArray();
                cft = (Array.IndexOf(order, Convert.ToInt32(cft) - 1) + 1).ToString();
            }
        }

        public PageStatus(Dictionary<string, object> values, bool flat)
        {
            cfg = values[DrillerConstants.IdKey].ToString();
            cfq = values[StringTable.gwv()].ToString();
            cfx = Convert.ToDouble(values[DrillerConstants.MarkKey]);
            cfp = values[DrillerConstants.NodeTextKey].ToString();
            cfr = ToStrings(values[OptionKey]);
            cfs = cfr.Length;
            cft = values[DrillerConstants.AnswerKey].ToString();
            cfu = values[DrillerConstants.SolutionKey].ToString();
            path = values[PathKey].ToString();
            cgc(values);
        }

        private static string ValueOf(XElement node, string key)
        {
            XElement element = node.Element(key);
            return (element == null) ? "" : element.Value.Trim();
        }

        private static string[] ToStrings(object value)
        {
            if (value is JArray array)
            {
                return array.Select((JToken token) => token.ToString()).ToArray();
            }
            return ((IEnumerable)value).Cast<object>().Select((object item) => item.ToString()).ToArray();
        }

        // the given answer: the option number when there are options to pick, else the text written
        public string cgc()
        {
            return given;
        }

        public void cgc(string value)
        {
            if (finished)
            {
                return;
            }
            given = (cfs > 1 && value == "0") ? "" : value;
        }

        public void cgc(Dictionary<string, object> values)
        {
            given = values[GivenKey].ToString();
            seconds = Convert.ToInt32(values[TimeKey]);
            isChecked = Convert.ToBoolean(values[CheckedKey]);
            finished = Convert.ToBoolean(values[FinishedKey]);
        }

        // how well the question matches a search text: the share of its words found in the question
        public double cgc(string text, bool ignoreCase)
        {
            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return 0.0;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return (double)words.Count((string word) => cfp.IndexOf(word, comparison) >= 0) / words.Length;
        }

        public int chc()
        {
            return (cfs > 1) ? Convert.ToInt32(cft) : 0;
        }

        public int chd()
        {
            return (cfs > 1 && given.Length > 0) ? Convert.ToInt32(given) : 0;
        }

        public bool cgu()
        {
            return given.Trim().Length > 0;
        }

        public int cgh()
        {
            if (cfs > 1)
            {
                return (chd() == chc()) ? 1 : 0;
            }
            if (cfs == 1)
            {
                return given.Trim().Equals(cfr[0].Trim(), StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            }
            return 0;
        }

        public double cgs()
        {
            return cgh() * cfx;
        }

        public int cgf()
        {
            return seconds;
        }

        public void AddSecond()
        {
            seconds++;
        }

        public bool cgz()
        {
            return cfu.Length > 0;
        }

        public bool IsChecked()
        {
            return isChecked;
        }

        public void cge()
        {
            isChecked = true;
        }

        public void cgj()
        {
            isChecked = true;
            finished = true;
        }

        public double Progress()
        {
            return (cfx > 0.0) ? cgs() / cfx : 0.0;
        }

        public bool IsPassed()
        {
            return cgu();
        }

        public int Grade()
        {
            return (int)Math.Round(cgs(), MidpointRounding.AwayFromZero);
        }

        public string[] PathSegments(int index)
        {
            if (path.Length == 0)
            {
                return new string[] { (index + 1).ToString() };
            }
            return path.Split(new string[] { StringTable.GetText14() }, StringSplitOptions.None);
        }

        public Dictionary<string, object> chb()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[DrillerConstants.IdKey] = cfg;
            dictionary[GivenKey] = given;
            dictionary[TimeKey] = seconds;
            dictionary[CheckedKey] = isChecked;
            dictionary[FinishedKey] = finished;
            return dictionary;
        }

        public Dictionary<string, object> cgd(bool full)
        {
            Dictionary<string, object> dictionary = chb();
            if (full)
            {
                dictionary[StringTable.gwv()] = cfq;
                dictionary[DrillerConstants.MarkKey] = cfx;
                dictionary[DrillerConstants.NodeTextKey] = cfp;
                dictionary[OptionKey] = cfr;
                dictionary[DrillerConstants.AnswerKey] = cft;
                dictionary[DrillerConstants.SolutionKey] = cfu;
                dictionary[PathKey] = path;
            }
            return dictionary;
        }

        public bool cgd(Dictionary<string, object> values)
        {
            if (!cfg.Equals(values[DrillerConstants.IdKey].ToString()))
            {
                return false;
            }
            cgc(values);
            return true;
        }

        public Dictionary<string, object> cge(bool full)
        {
            Dictionary<string, object> dictionary = full ? cgd(true) : chb();
            dictionary[ScoreKey] = cgs();
            return dictionary;
        }
    }
}
