using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    // A test class's own data folder and the settings it sets: the earlier settings come back on Dispose
    // (the settings are shared: xunit.runner.json runs the test classes one at a time).
    sealed class TestSettings : IDisposable
    {
        static readonly Dictionary<string, object> settings = (Dictionary<string, object>)typeof(ClientSettings)
            .GetField("settings", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        readonly Dictionary<string, object> saved = new Dictionary<string, object>(settings);

        public TestSettings()
        {
            ClientSettings.ApplySettings(new Dictionary<string, object> { ["data_folder"] = Path.Combine(Path.GetTempPath(), "tc-settings-" + Guid.NewGuid().ToString("N")) });
        }

        public void Dispose()
        {
            settings.Clear();
            foreach (var pair in saved)
            {
                settings[pair.Key] = pair.Value;
            }
        }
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
            Assert.True(CandidateRepository.SaveCandidate(new CandidateTable { Regno = "REG/001", Photo = "old" }).IsSuccess());
            Assert.False(CandidateRepository.FindByRegno("REG/002").IsSuccess());

            CandidateRepository.SaveCandidate(new CandidateTable { Regno = "REG/001", Photo = "new" });

            JobResult found = CandidateRepository.FindByRegno("REG/001");
            Assert.True(found.IsSuccess());
            Assert.Equal("new", ((CandidateTable)found.GetResult()).Photo);
            Assert.Single(CandidateRepository.LoadCandidates());
        }

        [Fact]
        public void ActivityAndTestOfAMaterialInTwoLecturesAreLoadedByTheMaterialCode()
        {
            LectureActivityRepository.SaveLectureActivities(new List<LectureActivityTable> { Activity("m1", 10, 1, 40), new LectureActivityTable { LectureCode = "LEC2", MaterialCode = "m1" } });
            LectureTestRepository.SaveLectureTests(new List<LectureTestTable> { new LectureTestTable { LectureCode = "LEC1", MaterialCode = "m1" }, new LectureTestTable { LectureCode = "LEC2", MaterialCode = "m1" } });

            Assert.Equal("m1", Wait<LectureActivityTable>(done => LectureActivityRepository.LoadLectureActivityByMaterial("m1", done))?.MaterialCode);
            Assert.Equal("m1", Wait<LectureTestTable>(done => LectureTestRepository.LoadLectureTestByMaterialAsync("m1", done))?.MaterialCode);
        }

        // the background jobs rebuild the cache on their own threads
        [Fact]
        public void CandidateCacheStaysWholeWhenSeveralJobsRebuildItAtOnce()
        {
            var candidates = Enumerable.Range(0, 2000).Select(i => new CandidateTable { Regno = "REG/" + i, EntryDate = i }).ToList();
            MethodInfo cacheData = typeof(CandidateRepository).GetMethod("cacheData", BindingFlags.NonPublic | BindingFlags.Static);
            Exception error = null;
            var jobs = Enumerable.Range(0, 4).Select(_ => new Thread(() =>
            {
                try
                {
                    for (int i = 0; i < 50; i++)
                    {
                        cacheData.Invoke(null, new object[] { candidates });
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            })).ToList();
            jobs.ForEach(job => job.Start());
            jobs.ForEach(job => Assert.True(job.Join(20000)));

            Assert.Null(error);
            Assert.Equal(2000, CandidateRepository.CandidatesByRegno.Count);
            Assert.Equal(1999, CandidateRepository.CandidatesByRegno["REG/1999"].EntryDate);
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
    }
}
