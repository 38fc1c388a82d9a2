using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared
{
    /// <summary>
    /// The outcome of a submitted sitting: one PaperSummary per subject, scaled to the mark the test is out of
    /// (less the negative marks), and the time spent. ReportBuilder and SummaryData read it.
    /// </summary>
    class ResultStatus
    {
        private const string NameKey = "name",
            TitleKey = "title",
            ScoreKey = "score",
            OutOfKey = "outof",
            TimeKey = "time",
            PapersKey = "papers";

        private string name;
        private string subtitle;
        private int timeSpent;
        private Dictionary<string, PaperSummary> summaries = new Dictionary<string, PaperSummary>();

        public ResultStatus(QuestionBank bank, int mark, double penalty)
        {
            name = bank.CandidateName();
            subtitle = bank.Title();
            timeSpent = bank.Elapsed();
            double total = 0.0;
            foreach (string key in bank.Papers().Keys)
            {
                SeasonPaper paper = bank.Papers()[key];
                paper.RecalculateTotals();
                summaries[key] = paper.ToSummary();
                total += paper.TotalWeight();
            }
            int target = (mark > 0) ? mark : (int)Math.Round(total);
            foreach (PaperSummary summary in summaries.Values)
            {
                if (total > 0.0)
                {
                    summary.ScaleWithPenalty(target, total, penalty);
                }
            }
        }

        public Dictionary<string, object> ToResultData(bool adjusted)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[NameKey] = name;
            dictionary[TitleKey] = subtitle;
            dictionary[ScoreKey] = GetScore();
            dictionary[OutOfKey] = OutOf();
            dictionary[TimeKey] = timeSpent;
            dictionary[PapersKey] = summaries.ToDictionary((KeyValuePair<string, PaperSummary> pair) => pair.Key, (KeyValuePair<string, PaperSummary> pair) => pair.Value.ToStorage(adjusted));
            return dictionary;
        }

        public int GetScore() => (int)Math.Round(Score(), MidpointRounding.AwayFromZero);

        public int GetTimeSpent() => timeSpent;

        public string GetName() => name;

        public string GetSubtitle() => subtitle;

        public string GetSummaryText() => string.Format("Score: {0} / {1}", GetScore(), OutOf());

        public List<string> GetSectionNames() => summaries.Keys.ToList();

        public List<string> SectionNames() => GetSectionNames();

        public Dictionary<string, PaperSummary> GetPaperSummaries() => summaries;

        public Dictionary<string, PaperSummary> PaperSummaries() => GetPaperSummaries();

        // score and the mark it is out of
        public double Score() => summaries.Values.Sum((PaperSummary summary) => summary.AdjustedScore());

        public double OutOf() => summaries.Values.Sum((PaperSummary summary) => summary.AdjustedWeight());

        // right answers and questions
        public int CorrectCount() => summaries.Values.Sum((PaperSummary summary) => summary.CorrectCount());

        public int QuestionCount() => summaries.Values.Sum((PaperSummary summary) => summary.EntryCount());

        // time spent, in seconds
        public int TimeSpent() => timeSpent;

        // answers per minute
        public double AnswersPerMinute()
        {
            int answered = summaries.Values.Sum((PaperSummary summary) => summary.Answered());
            return (timeSpent == 0) ? 0.0 : Math.Round(60.0 * answered / timeSpent, 1, MidpointRounding.AwayFromZero);
        }
    }
}
