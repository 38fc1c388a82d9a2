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

        public string Id = "";
        public string Topic = "";
        public double Mark = 1.0;
        public string QuestionHtml = "";
        public string[] Options = new string[0];
        public int OptionCount;
        public string CorrectAnswer = "";
        public string Solution = "";

        private string path = "";
        private string given = "";
        private int seconds;
        private bool isChecked;
        private bool finished;

        public PageStatus(XElement node, bool flat, bool shuffleOptions, string sourcePath, string prefix)
        {
            path = prefix;
            XAttribute id = node.Attribute(DrillerConstants.IdKey);
            Id = (id != null) ? id.Value : prefix;
            Topic = ValueOf(node, StringTable.gwv());
            string mark = ValueOf(node, DrillerConstants.MarkKey);
            Mark = (mark.Length > 0) ? Convert.ToDouble(mark) : 1.0;
            QuestionHtml = ValueOf(node, DrillerConstants.NodeTextKey);
            Options = node.Elements(OptionKey).Select((XElement option) => option.Value).ToArray();
            OptionCount = Options.Length;
            CorrectAnswer = ValueOf(node, DrillerConstants.AnswerKey);
            Solution = ValueOf(node, DrillerConstants.SolutionKey);
            if (shuffleOptions && OptionCount > 1)
            {
                int[] order = GeneralExtensions.Shuffle<int>(GeneralExtensions.ToRange(OptionCount - 1, 0), 0).ToArray();
                Options = order.Select((int position) => Options[position]).ToArray();
                CorrectAnswer = (Array.IndexOf(order, Convert.ToInt32(CorrectAnswer) - 1) + 1).ToString();
            }
        }

        public PageStatus(Dictionary<string, object> values, bool flat)
        {
            Id = values[DrillerConstants.IdKey].ToString();
            Topic = values[StringTable.gwv()].ToString();
            Mark = Convert.ToDouble(values[DrillerConstants.MarkKey]);
            QuestionHtml = values[DrillerConstants.NodeTextKey].ToString();
            Options = ToStrings(values[OptionKey]);
            OptionCount = Options.Length;
            CorrectAnswer = values[DrillerConstants.AnswerKey].ToString();
            Solution = values[DrillerConstants.SolutionKey].ToString();
            path = values[PathKey].ToString();
            RestoreFrom(values);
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
        public string GivenAnswer()
        {
            return given;
        }

        public void SetGivenAnswer(string value)
        {
            if (finished)
            {
                return;
            }
            given = (OptionCount > 1 && value == "0") ? "" : value;
        }

        public void RestoreFrom(Dictionary<string, object> values)
        {
            given = values[GivenKey].ToString();
            seconds = Convert.ToInt32(values[TimeKey]);
            isChecked = Convert.ToBoolean(values[CheckedKey]);
            finished = Convert.ToBoolean(values[FinishedKey]);
        }

        // how well the question matches a search text: the share of its words found in the question
        public double MatchScore(string text, bool ignoreCase)
        {
            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return 0.0;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return (double)words.Count((string word) => QuestionHtml.IndexOf(word, comparison) >= 0) / words.Length;
        }

        public int CorrectOption()
        {
            return (OptionCount > 1) ? Convert.ToInt32(CorrectAnswer) : 0;
        }

        public int GivenOption()
        {
            return (OptionCount > 1 && given.Length > 0) ? Convert.ToInt32(given) : 0;
        }

        public bool IsAnswered()
        {
            return given.Trim().Length > 0;
        }

        public int CorrectCount()
        {
            if (OptionCount > 1)
            {
                return (GivenOption() == CorrectOption()) ? 1 : 0;
            }
            if (OptionCount == 1)
            {
                return given.Trim().Equals(Options[0].Trim(), StringComparison.OrdinalIgnoreCase) ? 1 : 0;
            }
            return 0;
        }

        public double Score()
        {
            return CorrectCount() * Mark;
        }

        public int Seconds()
        {
            return seconds;
        }

        public void AddSecond()
        {
            seconds++;
        }

        public bool HasSolution()
        {
            return Solution.Length > 0;
        }

        public bool IsChecked()
        {
            return isChecked;
        }

        public void SetChecked()
        {
            isChecked = true;
        }

        public void Finish()
        {
            isChecked = true;
            finished = true;
        }

        public double Progress()
        {
            return (Mark > 0.0) ? Score() / Mark : 0.0;
        }

        public bool IsPassed()
        {
            return IsAnswered();
        }

        public int Grade()
        {
            return (int)Math.Round(Score(), MidpointRounding.AwayFromZero);
        }

        public string[] PathSegments(int index)
        {
            if (path.Length == 0)
            {
                return new string[] { (index + 1).ToString() };
            }
            return path.Split(new string[] { StringTable.GetText14() }, StringSplitOptions.None);
        }

        public Dictionary<string, object> ToPersistable()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[DrillerConstants.IdKey] = Id;
            dictionary[GivenKey] = given;
            dictionary[TimeKey] = seconds;
            dictionary[CheckedKey] = isChecked;
            dictionary[FinishedKey] = finished;
            return dictionary;
        }

        public Dictionary<string, object> ToStorage(bool full)
        {
            Dictionary<string, object> dictionary = ToPersistable();
            if (full)
            {
                dictionary[StringTable.gwv()] = Topic;
                dictionary[DrillerConstants.MarkKey] = Mark;
                dictionary[DrillerConstants.NodeTextKey] = QuestionHtml;
                dictionary[OptionKey] = Options;
                dictionary[DrillerConstants.AnswerKey] = CorrectAnswer;
                dictionary[DrillerConstants.SolutionKey] = Solution;
                dictionary[PathKey] = path;
            }
            return dictionary;
        }

        public bool TryRestore(Dictionary<string, object> values)
        {
            if (!Id.Equals(values[DrillerConstants.IdKey].ToString()))
            {
                return false;
            }
            RestoreFrom(values);
            return true;
        }

        public Dictionary<string, object> ToResultEntry(bool full)
        {
            Dictionary<string, object> dictionary = full ? ToStorage(true) : ToPersistable();
            dictionary[ScoreKey] = Score();
            return dictionary;
        }
    }
}
