using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Shared
{
    /// <summary>
    /// The papers of one sitting (one SeasonPaper per subject), the clock, the candidate and the outcome.
    /// ToDictionary(true) and ToStorage(true) save it with the questions and the answers; QuestionBank(Dictionary) restores that.
    /// </summary>
    class QuestionBank
    {
        private const string PapersKey = "papers",
            DurationKey = "duration",
            RemainingKey = "remaining",
            ElapsedKey = "elapsed",
            ModeKey = "mode",
            PathKey = "path",
            TitleKey = "title",
            CandidateKey = "candidate",
            PassMarkKey = "passmark",
            SubmittedKey = "submitted",
            CancelledKey = "cancelled",
            SummaryKey = "summary",
            ScoreKey = "score";

        private Dictionary<string, SeasonPaper> papers = new Dictionary<string, SeasonPaper>();
        private int duration;
        private int remaining;
        private int elapsed;
        private int mode;
        private string path = "";
        private string title = "";
        private string candidate = "";
        private int passMark;
        private bool submitted;
        private bool cancelled;

        public QuestionBank(List<SeasonPaper> papers, int duration, int mode, string path)
        {
            foreach (SeasonPaper paper in papers)
            {
                Add(paper);
            }
            this.duration = duration;
            remaining = duration;
            this.mode = mode;
            this.path = path;
            title = path;
        }

        public QuestionBank(Dictionary<string, object> values)
        {
            foreach (JToken paper in JArray.FromObject(values[PapersKey]))
            {
                Add(new SeasonPaper(paper.ToObject<Dictionary<string, object>>()));
            }
            duration = Convert.ToInt32(values[DurationKey]);
            remaining = Convert.ToInt32(values[RemainingKey]);
            elapsed = Convert.ToInt32(values[ElapsedKey]);
            mode = Convert.ToInt32(values[ModeKey]);
            path = Convert.ToString(values[PathKey]);
            title = Convert.ToString(values[TitleKey]);
            candidate = Convert.ToString(values[CandidateKey]);
            passMark = Convert.ToInt32(values[PassMarkKey]);
            submitted = Convert.ToBoolean(values[SubmittedKey]);
            cancelled = Convert.ToBoolean(values[CancelledKey]);
        }

        private void Add(SeasonPaper paper)
        {
            string key = papers.ContainsKey(paper.Subject) ? paper.Subject + " " + paper.Season : paper.Subject;
            papers[key] = paper;
        }

        public Dictionary<string, object> ToDictionary(bool full)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[PapersKey] = papers.Values.Select((SeasonPaper paper) => paper.ToStorage(full)).ToList();
            dictionary[DurationKey] = duration;
            dictionary[RemainingKey] = remaining;
            dictionary[ElapsedKey] = elapsed;
            dictionary[ModeKey] = mode;
            dictionary[PathKey] = path;
            dictionary[TitleKey] = title;
            dictionary[CandidateKey] = candidate;
            dictionary[PassMarkKey] = passMark;
            dictionary[SubmittedKey] = submitted;
            dictionary[CancelledKey] = cancelled;
            return dictionary;
        }

        public Dictionary<string, object> ToStorage(bool full) => ToDictionary(full);

        public void SetPassMark(int passMark)
        {
            this.passMark = passMark;
        }

        public void SetCandidateName(string name)
        {
            candidate = name;
        }

        public void SetCandidate(string name) => SetCandidateName(name);

        public string CandidateName() => candidate;

        // the title of the sitting
        public void SetTitle(string title)
        {
            this.title = title;
        }

        public string Title() => title;

        public Dictionary<string, SeasonPaper> Papers() => papers;

        // after submission the exam runner closes instead of showing the correction
        public bool IsExamMode() => mode != ZenteVia.LectureTestAttribute.StudyMode;

        public int Duration() => duration;

        public int Remaining() => remaining;

        public int Elapsed() => elapsed;

        // one second of the sitting passes
        public void AddSecond()
        {
            elapsed++;
            if (remaining > 0)
            {
                remaining--;
            }
        }

        // the clock went back: the time is over
        public void SetTimeUp()
        {
            remaining = 0;
        }

        public bool IsTimeUp() => duration > 0 && remaining <= 0;

        public bool IsSubmitted() => submitted;

        public void Submit()
        {
            foreach (SeasonPaper paper in papers.Values)
            {
                for (int i = 0; i < paper.EntryCount(); i++)
                {
                    paper.FinishEntry(i);
                }
                paper.RecalculateTotals();
            }
            submitted = true;
        }

        public void Cancel()
        {
            cancelled = true;
        }

        public bool IsCancelled() => cancelled;

        public bool HasPassMark() => passMark > 0;

        public double Percentage()
        {
            double score = 0.0;
            double weight = 0.0;
            foreach (SeasonPaper paper in papers.Values)
            {
                paper.RecalculateTotals();
                score += paper.TotalScore();
                weight += paper.TotalWeight();
            }
            return (weight > 0.0) ? 100.0 * score / weight : 0.0;
        }

        public bool IsPassed() => Percentage() >= passMark;

        // what is sent when the test is submitted: the answers and the summary of each paper
        public Dictionary<string, object> ToSubmission()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            Dictionary<string, object> answers = new Dictionary<string, object>();
            Dictionary<string, object> summaries = new Dictionary<string, object>();
            foreach (string key in papers.Keys)
            {
                papers[key].RecalculateTotals();
                answers[key] = papers[key].ToEntryList(false);
                summaries[key] = papers[key].ToSummary().ToStorage();
            }
            dictionary[PapersKey] = answers;
            dictionary[SummaryKey] = summaries;
            dictionary[ElapsedKey] = elapsed;
            dictionary[ScoreKey] = Percentage();
            dictionary[SubmittedKey] = submitted;
            return dictionary;
        }
    }
}
