/*
 * Holds one student's progress on a lecture material. A newer snapshot is merged in only when its
 * time spent and view count have not gone backwards.
 */
using App.CaptureCrypto;
using App.Strings;

namespace TestCentre
{
    internal class LectureActivityTable
    {
        public int Id { get; set; } = 0;
        public string Regno { get; set; }
        public string Subject { get; set; }
        public string LectureCode { get; set; }
        public string ContentCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialType { get; set; }
        public int TimeSpent { get; set; }
        public int ActiveTimeSpent { get; set; }
        public int ViewCount { get; set; }
        public int CompletionLevel { get; set; }
        public string StateData { get; set; } = StringTable.GetText0();
        public long UpdateDate { get; set; }
        public long EntryDate { get; set; }

        public void UpdateWith(LectureActivityTable anotherTable)
        {
            // Either counter dropping rejects the whole snapshot. For example, current TimeSpent
            // 120 and ViewCount 3 against incoming 150 and 2 is ignored although time grew. Equal
            // values pass.
            if (anotherTable.TimeSpent < TimeSpent || anotherTable.ViewCount < ViewCount) return;
            TimeSpent = anotherTable.TimeSpent;
            ActiveTimeSpent = anotherTable.ActiveTimeSpent;
            ViewCount = anotherTable.ViewCount;
            StateData = anotherTable.StateData;
            CompletionLevel = anotherTable.CompletionLevel;
            // Stamped with the current Unix time rather than taken from the other table.
            UpdateDate = TimeUtilities.UnixNow();
        }

        public bool IsCompleted()
        {
            // Any level of 100 or above counts as done.
            return CompletionLevel >= 100;
        }
    }
}
