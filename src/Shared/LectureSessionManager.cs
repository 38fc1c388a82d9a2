/*
 * Tracks one candidate's progress through the items of a lecture topic. LoadRecords fetches or
 * creates one activity record per item, and the other instance methods update those records in
 * memory and write them back through the repository. Two Unix-second timers add total time and
 * focused (active) time to the record of the item the caller passes, and PauseTracking and
 * ResumeTracking switch the focus flag. Attempts go to a separate lecture test record, and
 * question bank state goes to a key-value store under a hashed key. Most methods fall back to the
 * topic's current item, so LoadRecords has to run first.
 */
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
        /// <summary>
        /// Unix-second start of the current time-spent interval. A value of 0 means it has not
        /// started, and the first UpdateTimeSpent call only starts it.
        /// </summary>
        private int timerEventStart;
        /// <summary>
        /// Works like timerEventStart but for focused time. ResumeTracking restarts it so that
        /// unfocused intervals are not counted as active.
        /// </summary>
        private int timerActiveStart;
        private TestCentre.CandidateTable table;
        public TestCentre.CandidateTable CandidateTable => table;
        public string LectureCode { get; } = StringTable.GetText0();

        public string CourseCode { get; } = StringTable.GetText0();
        /// <summary>
        /// 檢查點數據模型
        /// </summary>
        public Dictionary<QuizItem, TestCentre.LectureActivityTable> activityRecords = new Dictionary<QuizItem, TestCentre.LectureActivityTable>();
        /// <summary>
        /// Exposes the same dictionary as the public field. LoadRecords replaces the instance, so
        /// references taken before loading do not see the loaded records.
        /// </summary>
        public Dictionary<QuizItem, TestCentre.LectureActivityTable> ActivityRecords => activityRecords;
        /// <summary>
        /// Controls whether SaveProgress and RecordItemChange add active time. It starts true, so
        /// time counts as focused until PauseTracking runs.
        /// </summary>
        private bool isFocus = true;
        /// <summary>
        /// 考評課程
        /// </summary>
        public List<QuizItem> Activities { get; set; } = new List<QuizItem>();

        /// <summary>
        /// Set only by LoadRecords. Every method that falls back to the current item reads it, so
        /// calling them before LoadRecords dereferences null.
        /// </summary>
        CatalogItem topic;

        public LectureSessionManager (TestCentre.CandidateTable table, string lectureCode, string courseCode)
        {
            this.table = table;
            this.LectureCode = lectureCode;
            this.CourseCode = courseCode;
        }

        public void LoadRecords (CatalogItem topic, Action<Dictionary<QuizItem, TestCentre.LectureActivityTable>> complete)
        {
            this.topic = topic;
            // The callback stores the result before passing it on, so when complete runs the other
            // methods can already index the records.
            LectureActivityRepository.LoadOrCreateLectureActivities(CourseCode, table.Regno, LectureCode, topic.Items, delegate (Dictionary<QuizItem, TestCentre.LectureActivityTable> result) {
                activityRecords = result;
                complete(result);
            });
        }

        public bool IsFirstActivity()
        {
            // IndexOf returns -1 when the current item is not in Activities, so this returns false
            // in that case.
            return Activities.IndexOf(topic.GetCurrentItem()) == 0;
        }

        public bool IsLastActivity ()
        {
            // With an empty Activities list, Count - 1 is -1 and IndexOf also returns -1, so this
            // returns true.
            return Activities.IndexOf(topic.GetCurrentItem()) == Activities.Count - 1;
        }

        public void SubmitAttempt (ResultStatus status, QuizItem item = null, Action<bool, bool> finish = null)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            // Both delegates capture these flags: the first sets them while updating the test
            // record, and the second passes them to finish.
            bool newBest = false;
            bool firstAttempt = false;
            LectureTestRepository.GetOrCreateLectureTestAsync(CourseCode, table.Regno, LectureCode, item, delegate (TestCentre.LectureTestTable lectureTest) {
                // Serialized once, so the first-result and best-result fields get the same JSON
                // for this attempt.
                string json = JsonConvert.SerializeObject(status.ToResultData(false));
                // Checked before the increment. A record with AttemptCount 0 becomes 1 and gets
                // its First fields filled, and later attempts leave those fields unchanged.
                firstAttempt = lectureTest.AttemptCount == 0;
                lectureTest.AttemptCount++;
                if (firstAttempt)
                {
                    lectureTest.FirstResult = json;
                    lectureTest.FirstDate = TimeUtilities.UnixNow();
                    lectureTest.FirstScore = status.GetScore();
                    lectureTest.FirstTimeSpent = status.GetTimeSpent();
                }
                if (lectureTest.IsBestResult(status.GetScore(), status.GetTimeSpent()))
                {
                    lectureTest.BestResult = json;
                    lectureTest.BestDate = TimeUtilities.UnixNow();
                    lectureTest.BestScore = status.GetScore();
                    lectureTest.BestTimeSpent = status.GetTimeSpent();
                    // Taken after the increment, so a best result on the third attempt stores 3.
                    lectureTest.BestAttemptNumber = lectureTest.AttemptCount;
                    newBest = true;
                }
                lectureTest.LastDate = TimeUtilities.UnixNow();
            }, delegate (TestCentre.LectureTestTable lectureTest) {
                finish?.Invoke(firstAttempt, newBest);
            });
        }

        public void SaveState (QuestionBank bank, QuizItem item)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            // Runs in the background and gives the caller no completion signal. The bank is turned
            // into a dictionary inside the task, so the saved data reflects the bank as it is when
            // the task runs.
            Task.Run(delegate () {
                var store = StoreFactory.GetStore();
                Dictionary<string, object> body = bank.ToDictionary(true);
                // Uses the same key derivation as LoadStateAsync, so a save and a later load for
                // the same course and item use one entry.
                string key = BuildStateKey(CourseCode, item.GetSearchKey());
                store.Save(new SaveRequest(key, body, 0));
            });
        }

        public async Task LoadStateAsync (QuizItem item, Action<QuestionBank> finish)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            QuestionBank result = await Task.Run(delegate () {
                var store = StoreFactory.GetStore();
                string key = BuildStateKey(CourseCode, item.GetSearchKey());
                // A missing entry and a body that fails to parse both produce null, so finish must
                // treat null as no saved state.
                if (!store.Contains(key))
                {
                    return null;
                }
                var saved = store.Get(key);
                Dictionary<string, object> body = JsonHelper.ToObjectOrDefault<Dictionary<string, object>>(saved.GetValue());
                if (body == null)
                {
                    return null;
                }
                return new QuestionBank(body);
            });
            // Invoked after the await even when result is null.
            finish?.Invoke(result);
        }

        public void RecordItemChange (QuizItem previous, Action finish = null)
        {
            // Call this after the topic's current item has moved. The elapsed interval is charged
            // to previous, and the view is counted on the new current item.
            QuizItem current = topic.GetCurrentItem();
            var record = activityRecords[current];
            // When previous is null this only starts the timer, as when the first item is shown.
            UpdateTimeSpent(previous);
            if (isFocus)
            {
                UpdateActiveTime(previous);
            }
            record.ViewCount++;
            var records = new List<TestCentre.LectureActivityTable>() { record };
            // Compares references. The previous record joins the same update only when it is a
            // different item, so one call saves both records.
            if (previous != null && previous != current)
            {
                records.Add(activityRecords[previous]);
            }
            LectureActivityRepository.UpdateLectureActivities(records, finish);
        }
        /// <summary>
        /// 更新檢查點發生時長
        /// </summary>
        private void UpdateTimeSpent (QuizItem item)
        {
            // Example: a timer started at 1000 with now at 1045 adds 45 seconds to the item and
            // restarts the interval at 1045. A null item drops the running interval and restarts
            // it.
            if (timerEventStart == 0 || item == null)
            {
                timerEventStart = (int)TimeUtilities.UnixNow();
                return;
            }
            var record = activityRecords[item];
            int now = (int)TimeUtilities.UnixNow();
            int elapsed = now - timerEventStart;
            record.TimeSpent += elapsed;
            timerEventStart = now;
        }

        private void UpdateActiveTime (QuizItem item)
        {
            if (timerActiveStart == 0 || item == null)
            {
                timerActiveStart = (int)TimeUtilities.UnixNow();
                return;
            }
            var record = activityRecords[item];
            int now = (int)TimeUtilities.UnixNow();
            int elapsed = now - timerActiveStart;
            record.ActiveTimeSpent += elapsed;
            timerActiveStart = now;
        }

        public void ResumeTracking ()
        {
            // Only the active timer restarts. The time-spent timer keeps its start, so the
            // unfocused gap still counts toward TimeSpent.
            isFocus = true;
            int now = (int)TimeUtilities.UnixNow();
            timerActiveStart = now;
            if (timerEventStart == 0)
            {
                timerEventStart = now;
            }
        }

        public void PauseTracking ()
        {
            // The flag is cleared first, but both timers are updated regardless, so focused time
            // up to the pause is charged before active time stops.
            isFocus = false;
            QuizItem current = topic.GetCurrentItem();
            UpdateTimeSpent(current);
            UpdateActiveTime(current);
            LectureActivityRepository.UpdateLectureActivity(activityRecords[current], null);
        }

        public bool SetCompletionLevel (int value, QuizItem item = null)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            // The level is capped at 100 and never lowered. A stored 60 given 150 becomes 100 and
            // returns true; a stored 100 given 80 returns false. Only memory changes, and
            // SaveActivity or SaveProgress writes it.
            value = Math.Min(100, value);
            var record = activityRecords[item];
            if (record.CompletionLevel >= value)
            {
                return false;
            }
            record.CompletionLevel = value;
            return true;
        }

        public void SaveProgress ()
        {
            QuizItem item = topic.GetCurrentItem();
            UpdateTimeSpent(item);
            // Unlike PauseTracking, this adds active time only while focused, so a save during a
            // pause adds no active time.
            if (isFocus)
            {
                UpdateActiveTime(item);
            }
            LectureActivityRepository.UpdateLectureActivity(activityRecords[item], null);
        }

        public void SaveActivity (QuizItem item = null, Action finish = null)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            LectureActivityRepository.UpdateLectureActivity(activityRecords[item], finish);
        }

        public ViewProgress GetState (QuizItem item = null)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            // StateData holds the JSON that SetState stored. SetState changes only memory until
            // the record is saved.
            return new ViewProgress(activityRecords[item].StateData);
        }

        public void SetState (ViewProgress progress, QuizItem item = null)
        {
            if (item == null)
            {
                item = topic.GetCurrentItem();
            }
            var record = activityRecords[item];
            record.StateData = progress.ToJson();
        }

        public static string BuildStateKey (string courseCode, string itemKey)
        {
            // SHA-1 of the plain concatenation, cut to its first 15 hex characters.
            return CryptoUtilities.Sha1Hex(courseCode + itemKey).Substring(0, 15);
        }

        public static void BuildProgressSummary (string courseCode, List<QuizItem> items, string lectureCode, Dictionary<QuizItem, TestCentre.LectureActivityTable> records, Action<ProgressSummary> finish)
        {
            // The keys are gathered on the calling thread, so the background query receives a
            // plain list of strings.
            List<string> keys = new List<string>();
            foreach (var item in items)
            {
                keys.Add(item.GetSearchKey());
            }
            BackgroundTaskRunner.RunThenCallback<ProgressSummary>(delegate ()
            {
                using (var context = new TestCentreContext())
                {
                    // Selects test rows whose MaterialCode is one of the item search keys and
                    // whose LectureCode column equals the courseCode argument.
                    var lectureTests = context.LectureTestTable.Where(p => keys.Contains(p.MaterialCode) && p.LectureCode.Equals(courseCode)).ToList();
                    Dictionary<string, TestCentre.LectureTestTable> scoreMap = new Dictionary<string, TestCentre.LectureTestTable>();
                    foreach (var lectureTest in lectureTests)
                    {
                        // When two rows share a MaterialCode, the later one in the list wins.
                        scoreMap[lectureTest.MaterialCode] = lectureTest;
                    }
                    ProgressSummary summary = new ProgressSummary();
                    summary.LectureCode = lectureCode;
                    summary.ItemCount = items.Count;
                    foreach (QuizItem item in items)
                    {
                        string key = item.GetSearchKey();
                        // Items with no activity record add nothing but still count in ItemCount,
                        // which lowers the average completion.
                        if (records.ContainsKey(item))
                        {
                            var record = records[item];
                            summary.TotalCompletion += record.CompletionLevel;
                            summary.TotalActiveTime += record.ActiveTimeSpent;
                            summary.TotalTimeSpent += record.TimeSpent;
                            if (item.IsFileItem())
                            {
                                summary.PageCount++;
                                summary.FilePageTotal += item.LectureFile.PageCount;
                                summary.TotalDuration += item.LectureFile.Duration;
                            }
                            else
                            {
                                summary.ExerciseCount++;
                                summary.ObtainableMarkTotal += item.TestInfo.ObtainableMark;
                            }
                            // An item counts as complete at 100, the cap that SetCompletionLevel
                            // applies.
                            if (record.CompletionLevel >= 100)
                            {
                                if (item.IsFileItem())
                                {
                                    summary.CompletedPageCount++;
                                }
                                else
                                {
                                    summary.CompletedExerciseCount++;
                                }
                            }
                            var progress = new ViewProgress(record.StateData);
                            summary.PageViewCount += progress.GetPageViewCount();
                            summary.WatchTime += progress.GetWatchTime();
                            if (scoreMap.ContainsKey(key))
                            {
                                var lectureTest = scoreMap[key];
                                summary.FirstScoreTotal += lectureTest.FirstScore;
                                summary.BestScoreTotal += lectureTest.BestScore;
                            }
                        }
                    }
                    if (summary.ItemCount > 0)
                    {
                        // Integer average: levels of 100 and 50 over three items give 150 / 3 =
                        // 50. With zero items the sum stays 0 and no division happens.
                        summary.TotalCompletion /= summary.ItemCount;
                    }
                    return summary;
                }
            }, delegate (ProgressSummary summary)
            {
                finish?.Invoke(summary);
            });
        }
    }
}
