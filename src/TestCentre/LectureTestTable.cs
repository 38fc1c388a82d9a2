using App.Strings;

namespace TestCentre
{
    internal class LectureTestTable
    {
        public int Id { get; set; } = 0;
        public string Regno { get; set; }
        public string LectureCode { get; set; }
        public string ContentCode { get; set; }
        public string MaterialCode { get; set; }
        public int AttemptCount { get; set; }
        public string FirstResult { get; set; } = StringTable.GetText0();
        public long FirstDate { get; set; }
        public int FirstScore { get; set; }
        public int FirstTimeSpent { get; set; }
        public string BestResult { get; set; } = StringTable.GetText0();
        public long BestDate { get; set; }
        public int BestScore { get; set; }
        public int BestTimeSpent { get; set; }
        public int BestAttemptNumber { get; set; }
        public long LastDate { get; set; }
        public long EntryDate { get; set; }

        public bool IsBestResult(int score, int timeSpent)
        {
            if (BestAttemptNumber == 0) return true;
            return score > BestScore || (score == BestScore && timeSpent < BestTimeSpent);
        }

        public void UpdateWith(LectureTestTable anotherTable)
        {
            if (anotherTable.AttemptCount < AttemptCount) return;
            AttemptCount = anotherTable.AttemptCount;
            FirstResult = anotherTable.FirstResult;
            FirstDate = anotherTable.FirstDate;
            FirstScore = anotherTable.FirstScore;
            FirstTimeSpent = anotherTable.FirstTimeSpent;
            BestResult = anotherTable.BestResult;
            BestDate = anotherTable.BestDate;
            BestScore = anotherTable.BestScore;
            BestTimeSpent = anotherTable.BestTimeSpent;
            BestAttemptNumber = anotherTable.BestAttemptNumber;
            LastDate = anotherTable.LastDate;
        }
    }
}
