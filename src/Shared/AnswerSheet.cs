using System;
using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// The paper of an online test as the exam server sends it: { "xml": the question-bank XML (the SubjectTab form),
    /// "duration": seconds, "mode": 0 exam / 1 study, "path": where it comes from }. Build(Action) builds the question bank
    /// from it (every subject, its first season, all its questions) and calls back; Succeeded() tells whether that worked,
    /// ErrorMessage() why not, and BankData() hands the bank over in the form QuestionBank(Dictionary) reads.
    /// </summary>
    class AnswerSheet
    {
        private const string XmlKey = "xml",
            DurationKey = "duration",
            ModeKey = "mode",
            PathKey = "path";

        private string code;
        private Dictionary<string, object> sheet;
        private Dictionary<string, object> bankData;
        private bool success;
        private string message = "";

        public AnswerSheet(string code, Dictionary<string, object> sheet)
        {
            this.code = code;
            this.sheet = sheet;
        }

        public void Build(Action done)
        {
            try
            {
                SubjectTab tab = new SubjectTab(sheet[XmlKey].ToString(), "", null, true, code);
                List<SeasonPaper> papers = new List<SeasonPaper>();
                foreach (Subject subject in tab.Elements)
                {
                    papers.Add(new SeasonPaper(subject, false, false, true, false));
                }
                bankData = new QuestionBank(papers, Convert.ToInt32(sheet[DurationKey]), Convert.ToInt32(sheet[ModeKey]), sheet[PathKey].ToString()).ToDictionary(true);
                success = true;
            }
            catch (Exception exception)
            {
                success = false;
                message = exception.Message;
            }
            done?.Invoke();
        }

        public Dictionary<string, object> BankData()
        {
            return bankData;
        }

        public string ErrorMessage()
        {
            return message;
        }

        public bool Succeeded()
        {
            return success;
        }
    }
}
