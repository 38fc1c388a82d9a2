/*
 * Holds the totals that BuildProgressSummary adds up over a topic's items. Every count and time
 * starts at 0 and is summed in place.
 */
namespace Shared
{
    class ProgressSummary
    {
        public string LectureCode { get; set; } = App.Strings.StringTable.GetText0();
        /// <summary>
        /// Holds a sum of completion levels until BuildProgressSummary divides it by ItemCount.
        /// </summary>
        public int TotalCompletion { get; set; }
        public int TotalTimeSpent { get; set; }
        public int TotalActiveTime { get; set; }
        public int ItemCount { get; set; }
        public int PageCount { get; set; }
        public int ExerciseCount { get; set; }
        public int CompletedPageCount { get; set; }
        public int CompletedExerciseCount { get; set; }
        public int FirstScoreTotal { get; set; }
        public int BestScoreTotal { get; set; }
        public int ObtainableMarkTotal { get; set; }
        public int PageViewCount { get; set; }
        public int FilePageTotal { get; set; }
        public int WatchTime { get; set; }
        public double TotalDuration { get; set; }
    }
}
