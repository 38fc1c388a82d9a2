using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using App.CaptureCrypto;
using Newtonsoft.Json;
using Shared;
using Xunit;
using T = App.Strings.StringTable;

namespace TestCentre.Tests
{
    public class ExamTests
    {
        // one question of the bank: options picked by number, `answer` the right one (or the expected text)
        static XElement Question(string id, string text, string answer, int mark, params string[] options)
        {
            XElement node = new XElement(T.haj(), new XAttribute(DrillerConstants.IdKey, id), new XAttribute(T.gxa(), "1"),
                new XElement(T.gwv(), "topic"), new XElement(DrillerConstants.MarkKey, mark),
                new XElement(DrillerConstants.NodeTextKey, text), new XElement(DrillerConstants.AnswerKey, answer));
            foreach (string option in options)
            {
                node.Add(new XElement("opt", option));
            }
            return node;
        }

        static XElement Paper(string subject, string season, params XElement[] questions)
        {
            return new XElement("paper", new XElement(T.hag(), subject), new XElement(T.gvp(), season), new XElement(T.hai(), 1), questions);
        }

        // a tab of two subjects: Mathematics (a two-mark, a one-mark and a written question) and English (one question)
        static SubjectTab Tab()
        {
            return new SubjectTab(TabXml(), "/tmp", null, true, "objective");
        }

        static string TabXml()
        {
            XElement root = new XElement("tab",
                new XElement(T.had(), 2), new XElement(T.hae(), "Objective"), new XElement(T.haf(), "objective"), new XElement(T.gtu(), 0),
                new XElement(T.hag(), new XAttribute("name", "Mathematics"),
                    Paper("Mathematics", "2021",
                        Question("m1", "2 + 2 = ?", "2", 2, "3", "4", "5", "6"),
                        Question("m2", "3 x 3 = ?", "1", 1, "9", "6", "12"),
                        Question("m3", "Ten minus one, in figures", "9", 1, "9"))),
                new XElement(T.hag(), new XAttribute("name", "English"),
                    Paper("English", "2021", Question("e1", "Plural of mouse", "3", 1, "mouses", "mouse", "mice"))));
            return root.ToString();
        }

        static QuestionBank Bank(int duration = 600)
        {
            SubjectTab tab = Tab();
            List<SeasonPaper> papers = new List<SeasonPaper>();
            foreach (string name in new[] { "Mathematics", "English" })
            {
                Subject subject = tab.GetElement(name);
                subject.Choose("2021");
                papers.Add(new SeasonPaper(subject, false, false, true, false));
            }
            QuestionBank bank = new QuestionBank(papers, duration, ZenteVia.LectureTestAttribute.ExamMode, "exam");
            bank.SetCandidateName("Ada");
            return bank;
        }

        static Dictionary<string, object> ThroughJson(Dictionary<string, object> values)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(values));
        }

        [Fact]
        public void PickedAnswersAreScoredRightWrongAndUnansweredInTheSubmittedResult()
        {
            ResultStatus submitted = null;
            ResultView view = new ResultView(Bank(), null, new ExamConfig(), (v, status) => submitted = status, null);
            view.Start();
            view.Pick(3);
            view.Pick(2);           // changed: 4 is right (2 marks)
            view.ShowNext();
            view.Pick(2);           // 6 is wrong
            view.ShowNext();        // written question left unanswered
            view.ShowNext();
            view.Pick(3);           // mice is right (1 mark)
            view.Finish();
            view.Close();

            Assert.NotNull(submitted);
            Assert.Equal(3, submitted.GetScore());
            Assert.Equal(5.0, submitted.OutOf());
            Assert.Equal(2, submitted.CorrectCount());
            PaperSummary maths = submitted.GetPaperSummaries()["Mathematics"];
            Assert.Equal(2, maths.Answered());
            Assert.Equal(1, maths.Positive());
            Assert.Equal(2.0, maths.AdjustedScore());
            Assert.True(view.GetQuestionBank().IsSubmitted());
        }

        [Fact]
        public void WrittenAnswerScoresWhenItMatchesAndAnswersAreLockedAfterSubmission()
        {
            QuestionBank bank = Bank();
            PageStatus written = bank.Papers()["Mathematics"].Entries()[2];
            written.SetGivenAnswer(" 9 ");
            PageStatus picked = bank.Papers()["English"].Entries()[0];
            picked.SetGivenAnswer("1");
            bank.Submit();
            picked.SetGivenAnswer("3");

            Assert.Equal(1.0, written.Score());
            Assert.Equal(1, picked.GivenOption());
            Assert.Equal(0.0, picked.Score());
            Assert.Equal(20.0, bank.Percentage(), 3);
        }

        [Fact]
        public void RunningOutOfTimeSubmitsThePaper()
        {
            ResultStatus submitted = null;
            ResultView view = new ResultView(Bank(1), null, new ExamConfig(), (v, status) => submitted = status, null);
            view.Start();
            view.Pick(2);
            DateTime end = DateTime.Now.AddSeconds(5);
            while (submitted == null && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            view.Close();

            Assert.NotNull(submitted);
            Assert.True(view.GetQuestionBank().IsTimeUp());
            Assert.Equal(2, submitted.GetScore());
        }

        [Fact]
        public void PaperSentAsXmlBecomesABankOfEverySubject()
        {
            Dictionary<string, object> sheet = ThroughJson(new Dictionary<string, object> { ["xml"] = TabXml(), ["duration"] = 900, ["mode"] = 0, ["path"] = "GEN101" });
            AnswerSheet answers = new AnswerSheet("GEN101", sheet);
            bool called = false;

            answers.Build(() => called = true);
            QuestionBank bank = new QuestionBank(answers.BankData());

            Assert.True(called && answers.Succeeded());
            Assert.Equal(new[] { 3, 1 }, bank.Papers().Values.Select((SeasonPaper paper) => paper.EntryCount()).ToArray());
            Assert.Equal(900, bank.Remaining());
            AnswerSheet broken = new AnswerSheet("X", new Dictionary<string, object>());
            broken.Build(null);
            Assert.False(broken.Succeeded());
            Assert.NotEmpty(broken.ErrorMessage());
        }

        [Fact]
        public void ClockSetBackEndsTheTime()
        {
            QuestionBank bank = Bank(60);
            bank.AddSecond();
            Assert.Equal(59, bank.Remaining());
            Assert.False(bank.IsTimeUp());
            bank.SetTimeUp();
            Assert.True(bank.IsTimeUp());
        }

        [Fact]
        public void PaperSavedWithToDictionaryIsRestoredWithItsAnswers()
        {
            QuestionBank bank = Bank(300);
            bank.Papers()["Mathematics"].SetEntryValue(1, 2);
            bank.Papers()["Mathematics"].Entries()[2].SetGivenAnswer("9");
            bank.AddSecond();

            QuestionBank restored = new QuestionBank(ThroughJson(bank.ToDictionary(true)));

            SeasonPaper maths = restored.Papers()["Mathematics"];
            Assert.Equal(new[] { "Mathematics", "English" }, restored.Papers().Keys.ToArray());
            Assert.Equal(3, maths.EntryCount());
            Assert.Equal(0, maths.Entries()[0].GivenOption());
            Assert.Equal(2, maths.Entries()[1].GivenOption());
            Assert.Equal("9", maths.Entries()[2].GivenAnswer());
            Assert.Equal(new[] { "9", "6", "12" }, maths.Entries()[1].Options);
            Assert.Equal(299, restored.Remaining());
            Assert.Equal("Ada", restored.CandidateName());
            restored.Submit();
            Assert.Equal(1.0, maths.TotalScore());
        }

        [Fact]
        public void ReportShowsEachSubjectsScoreAndTime()
        {
            QuestionBank bank = Bank();
            bank.Papers()["Mathematics"].SetEntryValue(0, 2);
            for (int i = 0; i < 75; i++)
            {
                bank.Papers()["Mathematics"].Entries()[0].AddSecond();
            }
            bank.Submit();
            ResultStatus status = new ResultStatus(bank, 0, 0.0);
            SummaryData data = new SummaryData(status);

            string html = new ReportBuilder(status, data).BuildReport("Exam");

            Assert.Equal(new[] { 2.0, 0.0 }, data.Scores());
            Assert.Equal(new[] { 75.0, 0.0 }, data.Times());
            string row = string.Format(T.GetCachedString768(), "Mathematics", 2.0, TimeUtilities.FormatShortSeconds("75"));
            Assert.Contains(row, html);
        }

        [Fact]
        public void CorrectionNamesTheRightOptionAndTheCandidatesOption()
        {
            QuestionBank bank = Bank();
            bank.Papers()["Mathematics"].SetEntryValue(1, 2);
            bank.Submit();

            string correction = HtmlReportBuilder.BuildTable(bank, "Mathematics");

            Assert.Contains(T.GetCachedString720() + "B" + T.GetCachedString721() + T.GetCachedString719() + T.GetCachedString722(), correction);
            Assert.Contains(T.GetCachedString720() + "A" + T.GetCachedString721() + "B" + T.GetCachedString722(), correction);
        }

        [Fact]
        public void ScoreIsScaledToTheObtainableMarkLessNegativeMarks()
        {
            QuestionBank bank = Bank();
            bank.Papers()["Mathematics"].SetEntryValue(0, 2);
            bank.Papers()["Mathematics"].SetEntryValue(1, 3);
            bank.Papers()["English"].SetEntryValue(0, 1);
            bank.Submit();

            ResultStatus status = new ResultStatus(bank, 60, ExamConfig.NegativeMark);

            Assert.Equal(60.0, status.OutOf());
            Assert.Equal(21, status.GetScore());    // Mathematics (2 - 0.25) * 60 / 5; English 0, no less than nothing
        }
    }
}
