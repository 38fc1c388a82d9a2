using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using App.Background;
using App.CaptureCrypto;
using Newtonsoft.Json.Linq;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // One database file at a time (TestCentreContext.DataSource is static), and the import runs dialogs: run alone.
    [CollectionDefinition("database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }

    [Collection("database")]
    public class DataTests
    {
        public DataTests()
        {
            TestCentreContext.Open(Path.Combine(Path.GetTempPath(), "tc-data-" + Guid.NewGuid().ToString("N")));
        }

        // Runs a repository job that reports through a callback and waits for the callback.
        internal static T Wait<T>(Action<Action<T>> job)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            T result = default(T);
            var done = new ManualResetEventSlim();
            job(r => { result = r; done.Set(); });
            Assert.True(done.Wait(20000));
            return result;
        }

        [Fact]
        public void NewDatabaseFileGetsTheTables()
        {
            Assert.True(File.Exists(TestCentreContext.DataSource));
            Assert.Empty(CandidateRepository.LoadCandidates());
            Assert.Empty(LectureActivityRepository.GetAllLectureActivities());
            Assert.Empty(LectureTestRepository.GetAllLectureTests());
        }

        [Fact]
        public void CandidateIsSavedFoundByRegnoAndUpdated()
        {
            Assert.True(CandidateRepository.SaveCandidate(new CandidateTable { Regno = "REG/001", Photo = "old" }).isSuccess());
            Assert.False(CandidateRepository.FindByRegno("REG/002").isSuccess());

            CandidateRepository.SaveCandidate(new CandidateTable { Regno = "REG/001", Photo = "new" });

            JobResult found = CandidateRepository.FindByRegno("REG/001");
            Assert.True(found.isSuccess());
            Assert.Equal("new", ((CandidateTable)found.GetResult()).Photo);
            Assert.Single(CandidateRepository.LoadCandidates());
        }

        static LectureActivityTable Activity(string material, int timeSpent, int views, int completion)
        {
            return new LectureActivityTable { LectureCode = "LEC1", MaterialCode = material, TimeSpent = timeSpent, ActiveTimeSpent = timeSpent / 2, ViewCount = views, CompletionLevel = completion };
        }

        [Fact]
        public void LectureActivitiesAreCreatedUpdatedOnlyForwardAndSummedPerClass()
        {
            LectureActivityRepository.SaveLectureActivities(new List<LectureActivityTable> { Activity("m1", 10, 1, 40), Activity("m2", 20, 1, 100), Activity("m3", 7, 1, 0) });
            LectureActivityRepository.SaveLectureActivities(new List<LectureActivityTable> { Activity("m1", 5, 0, 0), Activity("m2", 30, 2, 100) });

            var saved = LectureActivityRepository.SearchByLectureCode("lec1").ToDictionary(a => a.MaterialCode);
            Assert.Equal(10, saved["m1"].TimeSpent);
            Assert.Equal(40, saved["m1"].CompletionLevel);
            Assert.Equal(30, saved["m2"].TimeSpent);

            var topic = new CatalogItem("topic", null);
            Func<string, QuizItem> item = key => new QuizItem(key, "", "FILE", topic) { CustomTitle = key };
            var classes = new Dictionary<string, List<QuizItem>> { { "A", new List<QuizItem> { item("m1"), item("m2") } }, { "B", new List<QuizItem> { item("m3") } } };
            var sums = Wait<Dictionary<string, ProgressSummary>>(done => LectureActivityRepository.CalculateMaterialStatistics("LEC1", classes, done));

            Assert.Equal(40, sums["A"].TotalTimeSpent);
            Assert.Equal(20, sums["A"].TotalActiveTime);
            Assert.Equal(70, sums["A"].TotalCompletion);
            Assert.Equal(2, sums["A"].ItemCount);
            Assert.Equal(7, sums["B"].TotalTimeSpent);
        }

        // One attempt at a lecture test, recorded the way LectureSessionManager.SubmitAttempt records it.
        static LectureTestTable Attempt(QuizItem item, int score, int timeSpent)
        {
            return Wait<LectureTestTable>(done => LectureTestRepository.GetOrCreateLectureTestAsync("LEC1", "REG/001", "C1", item, test =>
            {
                test.AttemptCount++;
                if (test.AttemptCount == 1)
                {
                    test.FirstScore = score;
                    test.FirstTimeSpent = timeSpent;
                }
                if (test.IsBestResult(score, timeSpent))
                {
                    test.BestScore = score;
                    test.BestTimeSpent = timeSpent;
                    test.BestAttemptNumber = test.AttemptCount;
                }
            }, done));
        }

        [Fact]
        public void LectureTestKeepsItsFirstAttemptAndReplacesTheBestOnlyWhenBetter()
        {
            var item = new QuizItem("quiz", "", "TEST", new CatalogItem("topic", null)) { CustomTitle = "quiz1" };
            Attempt(item, 6, 100);
            Attempt(item, 8, 120);
            Attempt(item, 5, 10);
            Attempt(item, 8, 90);
            Attempt(item, 8, 95);

            LectureTestTable saved = LectureTestRepository.FindLectureTest("lec1", "quiz1");
            Assert.Equal(5, saved.AttemptCount);
            Assert.Equal(6, saved.FirstScore);
            Assert.Equal(100, saved.FirstTimeSpent);
            Assert.Equal(8, saved.BestScore);
            Assert.Equal(90, saved.BestTimeSpent);
            Assert.Equal(4, saved.BestAttemptNumber);
        }

        [Fact]
        public void LocalStoreSavesFindsReadsBackAndRemovesARecord()
        {
            var store = new LocalStore(Path.Combine(Path.GetTempPath(), "tc-store-" + Guid.NewGuid().ToString("N")));
            store.Save(new SaveRequest("user_1a2b", new Dictionary<string, object> { { "date", 42 } }, 0));

            Assert.True(store.Contains("user_1a2b"));
            Assert.False(store.Contains("user_other"));
            var value = JsonHelper.ToObjectOrDefault<Dictionary<string, object>>(store.Get("user_1a2b").GetValue());
            Assert.Equal(42L, value["date"]);

            store.eyq("user_1a2b");
            Assert.False(store.Contains("user_1a2b"));
        }
    }
}
