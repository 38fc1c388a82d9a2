using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using App.Strings;
using App.CaptureCrypto;
using App.Background;

namespace Shared
{
    class LectureSessionManager
    {
        private int timerEventStart;
        private int timerActiveStart;
        private TestCentre.CandidateTable table;
        public TestCentre.CandidateTable CandidateTable => table;
        public string LectureCode { get; } = StringTable.GetText0();

        public string CourseCode { get; } = StringTable.GetText0();
        /// <summary>
        /// 檢查點數據模型
        /// </summary>
        public Dictionary<QuizItem, TestCentre.LectureActivityTable> activityRecords = new Dictionary<QuizItem, TestCentre.LectureActivityTable>();
        public Dictionary<QuizItem, TestCentre.LectureActivityTable> ActivityRecords => activityRecords;
        private bool isFocus = true;
        /// <summary>
        /// 考評課程
        /// </summary>
        public List<QuizItem> Activities { get; set; } = new List<QuizItem>();

        CatalogItem view;

        public LectureSessionManager (TestCentre.CandidateTable table, string regno, string userName)
        {
            this.table = table;
            this.LectureCode = regno;
            this.CourseCode = userName;
        }

        public void LoadRecords (CatalogItem view, Action<Dictionary<QuizItem, TestCentre.LectureActivityTable>> complete)
        {
            this.view = view;
            LectureActivityRepository.LoadOrCreateLectureActivities(CourseCode, table.Regno, LectureCode, view.Items, delegate (Dictionary<QuizItem, TestCentre.LectureActivityTable> result) {
                activityRecords = result;
                complete(result);
            });
        }

        public bool IsFirstActivity()
        {
            return Activities.IndexOf(view.GetCurrentItem()) == 0;
        }

        public bool IsLastActivity ()
        {
            return Activities.IndexOf(view.GetCurrentItem()) == Activities.Count - 1;
        }

        public void SubmitAttempt (ResultStatus test, QuizItem pageModel = null, Action<bool, bool> finish = null)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            bool isUpdate = false;
            bool inAttempt = false;
            LectureTestRepository.GetOrCreateLectureTestAsync(CourseCode, table.Regno, LectureCode, pageModel, delegate (TestCentre.LectureTestTable lectureTest) {
                string json = JsonConvert.SerializeObject(test.ToResultData(false));
                inAttempt = lectureTest.AttemptCount == 0;
                lectureTest.AttemptCount++;
                if (inAttempt)
                {
                    lectureTest.FirstResult = json;
                    lectureTest.FirstDate = TimeUtilities.UnixNow();
                    lectureTest.FirstScore = test.GetScore();
                    lectureTest.FirstTimeSpent = test.GetTimeSpent();
                }
                if (lectureTest.IsBestResult(test.GetScore(), test.GetTimeSpent()))
                {
                    lectureTest.BestResult = json;
                    lectureTest.BestDate = TimeUtilities.UnixNow();
                    lectureTest.BestScore = test.GetScore();
                    lectureTest.BestTimeSpent = test.GetTimeSpent();
                    lectureTest.BestAttemptNumber = lectureTest.AttemptCount;
                    isUpdate = true;
                }
                lectureTest.LastDate = TimeUtilities.UnixNow();
            }, delegate (TestCentre.LectureTestTable lectureTest) {
                finish?.Invoke(inAttempt, isUpdate);
            });
        }

        public void SaveState (QuestionBank execute, QuizItem pageModel)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            Task.Run(delegate () {
                var cacheRecord = StoreFactory.GetStore();
                Dictionary<string, object> body = execute.ToDictionary(true);
                string cacheTable = BuildStateKey(CourseCode, pageModel.GetSearchKey());
                cacheRecord.Save(new SaveRequest(cacheTable, body, 0));
            });
        }

        public async Task LoadStateAsync (QuizItem pageModel, Action<QuestionBank> finish)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            QuestionBank result = await Task.Run(delegate () {
                var cacheRecord = StoreFactory.GetStore();
                string cacheTable = BuildStateKey(CourseCode, pageModel.GetSearchKey());
                if (!cacheRecord.Contains(cacheTable))
                {
                    return null;
                }
                var cacheJson = cacheRecord.Get(cacheTable);
                Dictionary<string, object> body = JsonHelper.ToObjectOrDefault<Dictionary<string, object>>(cacheJson.GetValue());
                if (body == null)
                {
                    return null;
                }
                return new QuestionBank(body);
            });
            finish?.Invoke(result);
        }

        public void StepMainZone (QuizItem pageModel, Action finish = null)
        {
            TimeUtilities.UnixNow();
            QuizItem lastPage = view.GetCurrentItem();
            var eventDataModel = activityRecords[lastPage];
            timerUpdate(pageModel);
            if (isFocus)
            {
                createViewTime(pageModel);
            }
            eventDataModel.ViewCount++;
            var eventDataModels = new List<TestCentre.LectureActivityTable>() { eventDataModel };
            if (pageModel != null && pageModel != lastPage)
            {
                eventDataModels.Add(activityRecords[pageModel]);
            }
            LectureActivityRepository.UpdateLectureActivities(eventDataModels, finish);
        }
        /// <summary>
        /// 更新檢查點發生時長
        /// </summary>
        private void timerUpdate (QuizItem pageModel)
        {
            if (timerEventStart == 0 || pageModel == null)
            {
                timerEventStart = (int)TimeUtilities.UnixNow();
                return;
            }
            var eventDataModel = activityRecords[pageModel];
            int dateTime = (int)TimeUtilities.UnixNow();
            int value = dateTime - timerEventStart;
            eventDataModel.TimeSpent += value;
            timerEventStart = dateTime;
        }

        private void createViewTime (QuizItem pageModel)
        {
            if (timerActiveStart == 0 || pageModel == null)
            {
                timerActiveStart = (int)TimeUtilities.UnixNow();
                return;
            }
            var eventDataModel = activityRecords[pageModel];
            int dateTime = (int)TimeUtilities.UnixNow();
            int value = dateTime - timerActiveStart;
            eventDataModel.ActiveTimeSpent += value;
            timerActiveStart = dateTime;
        }

        public void ResumeTracking ()
        {
            isFocus = true;
            int dateTime = (int)TimeUtilities.UnixNow();
            timerActiveStart = dateTime;
            if (timerEventStart == 0)
            {
                timerEventStart = dateTime;
            }
        }

        public void PauseTracking ()
        {
            isFocus = false;
            TimeUtilities.UnixNow();
            QuizItem lastPage = view.GetCurrentItem();
            timerUpdate(lastPage);
            createViewTime(lastPage);
            LectureActivityRepository.UpdateLectureActivity(activityRecords[lastPage], null);
        }

        public bool SetCompletionLevel (int value, QuizItem pageModel = null)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            value = Math.Min(100, value);
            var pageBean = activityRecords[pageModel];
            if (pageBean.CompletionLevel >= value)
            {
                return false;
            }
            pageBean.CompletionLevel = value;
            return true;
        }

        public void SaveProgress ()
        {
            QuizItem pageModel = view.GetCurrentItem();
            timerUpdate(pageModel);
            if (isFocus)
            {
                createViewTime(pageModel);
            }
            LectureActivityRepository.UpdateLectureActivity(activityRecords[pageModel], null);
        }

        public void SaveActivity (QuizItem pageModel = null, Action finish = null)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            LectureActivityRepository.UpdateLectureActivity(activityRecords[pageModel], finish);
        }

        public ViewProgress GetState (QuizItem pageModel = null)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            return new ViewProgress(activityRecords[pageModel].StateData);
        }

        public void SetState (ViewProgress flow, QuizItem pageModel = null)
        {
            if (pageModel == null)
            {
                pageModel = view.GetCurrentItem();
            }
            var studyPage = activityRecords[pageModel];
            studyPage.StateData = flow.ToJson();
        }

        public static string BuildStateKey (string regno, string page)
        {
            return CryptoUtilities.Sha1Hex(regno + page).Substring(0, 15);
        }

        public static void BuildProgressSummary (string userName, List<QuizItem> Pages, string regno, Dictionary<QuizItem, TestCentre.LectureActivityTable> pageModelMap, Action<ProgressSummary> finish)
        {
            List<string> codeDatas = new List<string>();
            foreach (var page in Pages)
            {
                codeDatas.Add(page.GetSearchKey());
            }
            BackgroundTaskRunner.RunThenCallback<ProgressSummary>(delegate ()
            {
                using (var studyContext = new TestCentreContext())
                {
                    var lectureTests = studyContext.LectureTestTable.Where(p => codeDatas.Contains(p.MaterialCode) && p.LectureCode.Equals(userName)).ToList();
                    Dictionary<string, TestCentre.LectureTestTable> scoreMap = new Dictionary<string, TestCentre.LectureTestTable>();
                    foreach (var lectureTest in lectureTests)
                    {
                        scoreMap[lectureTest.MaterialCode] = lectureTest;
                    }
                    ProgressSummary model = new ProgressSummary();
                    model.LectureCode = regno;
                    model.ItemCount = Pages.Count;
                    foreach (QuizItem page in Pages)
                    {
                        string key = page.GetSearchKey();
                        if (pageModelMap.ContainsKey(page))
                        {
                            var pageBean = pageModelMap[page];
                            model.TotalCompletion += pageBean.CompletionLevel;
                            model.TotalActiveTime += pageBean.ActiveTimeSpent;
                            model.TotalTimeSpent += pageBean.TimeSpent;
                            if (page.IsFileItem())
                            {
                                model.PageCount++;
                                model.StateMetricB += page.LectureFile.PageCount;
                                model.TotalDuration += page.LectureFile.Duration;
                            }
                            else
                            {
                                model.ExerciseCount++;
                                model.ObtainableMarkTotal += page.TestInfo.ObtainableMark;
                            }
                            if (pageBean.CompletionLevel >= 100)
                            {
                                if (page.IsFileItem())
                                {
                                    model.CompletedPageCount++;
                                }
                                else
                                {
                                    model.CompletedExerciseCount++;
                                }
                            }
                            var result = new ViewProgress(pageBean.StateData);
                            model.StateMetricA += result.GetPageViewCount();
                            model.ItemTally += result.GetWatchTime();
                            if (scoreMap.ContainsKey(key))
                            {
                                var lectureTest = scoreMap[key];
                                model.FirstScoreTotal += lectureTest.FirstScore;
                                model.BestScoreTotal += lectureTest.BestScore;
                            }
                        }
                    }
                    if (model.ItemCount > 0)
                    {
                        model.TotalCompletion /= model.ItemCount;
                    }
                    return model;
                }
            }, delegate (ProgressSummary studyValue)
            {
                finish?.Invoke(studyValue);
            });
        }
    }
}
