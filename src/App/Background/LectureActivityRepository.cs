/*
 * Reads and writes lecture activity rows, each keyed by a lecture code and a material code. Every
 * method opens its own TestCentreContext and disposes it before returning, so the entities it
 * hands back outlive the context that loaded them. The synchronous searches and saves are wrapped
 * by Load/Save/Update variants that pass a delegate to BackgroundTaskRunner.RunThenCallback. The
 * delegate's return value is what the typed callback receives. CalculateMaterialStatistics groups
 * rows by caller-supplied item groups and sums their progress fields per group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System;
using TestCentre;
using App.Strings;
using App.CaptureCrypto;
using Shared;

namespace App.Background {
  class LectureActivityRepository {

    /// <summary>
    /// Lowercases both sides, so "ABC1" and "abc1" match the same rows. Material codes must match
    /// exactly, and an empty materialCodes list returns no rows.
    /// </summary>
    public static List<LectureActivityTable> SearchLectureActivities(string lectureCode, List<string> materialCodes) {
      using (TestCentreContext context = new TestCentreContext()) {
        return context.LectureActivityTable.Where(activity => activity.LectureCode.ToLower().Equals(lectureCode.ToLower()) && materialCodes.Contains(activity.MaterialCode)).ToList();
      }
    }

    public static List<LectureActivityTable> SearchByLectureCode(string lectureCode) {
      using (TestCentreContext context = new TestCentreContext()) {
        return context.LectureActivityTable.Where(activity => activity.LectureCode.ToLower().Equals(lectureCode.ToLower())).ToList();
      }
    }

    public static List<LectureActivityTable> GetAllLectureActivities() {
      using (TestCentreContext context = new TestCentreContext()) {
        return context.LectureActivityTable.ToList();
      }
    }

    /// <summary>
    /// The LoadX methods only wrap a query, so the list or entity reaches the caller through the
    /// callback rather than a return value.
    /// </summary>
    public static void LoadLectureActivitiesAsync(string lectureCode, List<string> materialCodes, Action<List<LectureActivityTable>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => SearchLectureActivities(lectureCode, materialCodes), callback);
    }

    public static void LoadLectureActivitiesByCode(string lectureCode, Action<List<LectureActivityTable>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => SearchByLectureCode(lectureCode), callback);
    }

    /// <summary>
    /// Yields the first row whose material code matches, across all lectures, or null when none
    /// does.
    /// </summary>
    public static void LoadLectureActivityByMaterial(string materialCode, Action<LectureActivityTable> callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          return context.LectureActivityTable.FirstOrDefault(activity => activity.MaterialCode.Equals(materialCode));
        }
      }, callback);
    }

    public static void LoadLectureActivitiesByMaterials(List<string> materialCodes, Action<List<LectureActivityTable>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          return context.LectureActivityTable.Where(activity => materialCodes.Contains(activity.MaterialCode)).ToList();
        }
      }, callback);
    }

    public static void LoadAllLectureActivities(Action<List<LectureActivityTable>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => GetAllLectureActivities(), callback);
    }

    /// <summary>
    /// Goes through the batch path with a one-element list, so it keeps the same skip-if-present
    /// rule.
    /// </summary>
    public static void SaveLectureActivity(LectureActivityTable activity, Action callback) {
      LectureActivityRepository.AddLectureActivities(new List<LectureActivityTable>() { activity }, callback);
    }

    /// <summary>
    /// Insert-only: a row whose material and lecture codes already exist is left untouched, unlike
    /// SaveLectureActivities, which updates it. SaveChanges runs once after the loop, so the whole
    /// batch is written together.
    /// </summary>
    public static void AddLectureActivities(List<LectureActivityTable> activities, Action callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          foreach (LectureActivityTable activity in activities) {
            // SingleOrDefault throws if the table already holds more than one row for the same
            // material and lecture pair.
            if (context.LectureActivityTable.Where(row => row.MaterialCode.Equals(activity.MaterialCode) && row.LectureCode.Equals(activity.LectureCode)).SingleOrDefault() == null) {
              context.LectureActivityTable.Add(activity);
            }
          }

          context.SaveChanges();
        }
      }, callback);
    }

    /// <summary>
    /// Upsert: a row is found by its material and lecture codes. If one exists, it is overwritten
    /// through UpdateWith. Otherwise the passed entity itself is attached as a new row.
    /// </summary>
    public static void SaveLectureActivities(List<LectureActivityTable> activities) {
      using (TestCentreContext context = new TestCentreContext()) {
        foreach (LectureActivityTable activity in activities) {
          LectureActivityTable stored;
          stored = context.LectureActivityTable.Where(row => row.MaterialCode.Equals(activity.MaterialCode) && row.LectureCode.Equals(activity.LectureCode)).SingleOrDefault();
          if (stored == null) {
            context.LectureActivityTable.Add(activity);
          } else {
            // Copies values onto the tracked entity, so SaveChanges writes them to the existing
            // row instead of inserting a duplicate.
            stored.UpdateWith(activity);
          }
        }

        context.SaveChanges();
      }
    }

    public static void SaveLectureActivitiesInBackground(List<LectureActivityTable> activities, Action callback) {
      BackgroundTaskRunner.RunThenCallback(() => LectureActivityRepository.SaveLectureActivities(activities), callback);
    }

    /// <summary>
    /// The material code comes from item.GetSearchKey(). If a row already exists for that code in
    /// this lecture, the first match is returned unchanged and regno and contentCode are ignored.
    /// </summary>
    public static void LoadOrCreateLectureActivity(string lectureCode, string regno, string contentCode, QuizItem item, Action<LectureActivityTable> callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          var materialCode = item.GetSearchKey();
          var matches = context.LectureActivityTable.Where(row => row.MaterialCode.Equals(materialCode) && row.LectureCode.Equals(lectureCode)).ToList();
          if (matches.Count > 0) {
            return matches[0];
          }

          // A new row starts with ViewCount 0. UpdateDate and EntryDate both take the current Unix
          // time, from separate calls. item.ParentTopic must not be null, because Subject is read
          // from it.
          var activity = new LectureActivityTable() {
            Subject = item.ParentTopic.Name,
            MaterialCode = materialCode,
            LectureCode = lectureCode,
            Regno = regno,
            ContentCode = contentCode,
            MaterialType = item.Type,
            ViewCount = 0,
            UpdateDate = TimeUtilities.UnixNow(),
            EntryDate = TimeUtilities.UnixNow()
          };

          context.LectureActivityTable.Add(activity);
          // Saving here, before returning, means the callback gets an entity that is already
          // stored.
          context.SaveChanges();
          return activity;
        }
      }, callback);
    }

    /// <summary>
    /// The batch form of LoadOrCreateLectureActivity, keyed by the QuizItem instances passed in.
    /// New rows are only added to the context during the loop and are all written by the single
    /// SaveChanges at the end.
    /// </summary>
    public static void LoadOrCreateLectureActivities(string lectureCode, string regno, string contentCode, List<QuizItem> items, Action<Dictionary<QuizItem, LectureActivityTable>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          Dictionary<QuizItem, LectureActivityTable> activities = new Dictionary<QuizItem, LectureActivityTable>();
          foreach (var item in items) {
            var materialCode = item.GetSearchKey();
            var matches = context.LectureActivityTable.Where(row => row.LectureCode.Equals(lectureCode) && row.MaterialCode.Equals(materialCode)).ToList();
            if (matches.Count > 0) {
              activities[item] = matches[0];
            } else {
              var activity = new LectureActivityTable() {
                Subject = item.ParentTopic.Name,
                MaterialCode = materialCode,
                LectureCode = lectureCode,
                Regno = regno,
                ContentCode = contentCode,
                MaterialType = item.Type,
                ViewCount = 0,
                UpdateDate = TimeUtilities.UnixNow(),
                EntryDate = TimeUtilities.UnixNow()
              };

              context.LectureActivityTable.Add(activity);
              activities[item] = activity;
            }

          }
          // Both the existing and the new rows go into the result, so every item in the list gets
          // an entry.
          context.SaveChanges();
          return activities;
        }
      }, callback);
    }

    public static void UpdateLectureActivity(LectureActivityTable activity, Action callback) {
      LectureActivityRepository.UpdateLectureActivities(new List<LectureActivityTable>() { activity }, callback);
    }

    /// <summary>
    /// Rows are matched by Id rather than by codes. An activity whose Id has no stored row is
    /// skipped, with no error.
    /// </summary>
    public static void UpdateLectureActivities(List<LectureActivityTable> activities, Action callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext context = new TestCentreContext()) {
          foreach (LectureActivityTable activity in activities) {
            LectureActivityTable stored = context.LectureActivityTable.Where(row => row.Id.Equals(activity.Id)).SingleOrDefault();
            if (stored != null) {
              stored.UpdateWith(activity);
            }
          }

          context.SaveChanges();
        }
      }, callback);
    }

    /// <summary>
    /// groups maps a group name to its quiz items. Each group gets a ProgressSummary whose
    /// LectureCode holds the group name, not the lecture code.
    /// </summary>
    public static void CalculateMaterialStatistics(string lectureCode, Dictionary<string, List<QuizItem>> groups, Action<Dictionary<string, ProgressSummary>> callback) {
      BackgroundTaskRunner.RunThenCallback(() => {
        Dictionary<string, ProgressSummary> summaries = new Dictionary<string, ProgressSummary>();
        Dictionary<string, string> groupOfMaterial = new Dictionary<string, string>();

        foreach (string group in groups.Keys) {
          foreach (var item in groups[group]) {
            // If one search key appears under two groups, the group visited later wins, and the
            // key is counted there only.
            groupOfMaterial[item.GetSearchKey()] = group;
          }

          summaries[group] = new ProgressSummary() { LectureCode = group };
        }

        using (TestCentreContext context = new TestCentreContext()) {

            // Only rows of this lecture are read. Rows whose material code belongs to no group are
            // ignored.
            var readLectureActivityTable = context.LectureActivityTable.Where(activity => activity.LectureCode.Equals(lectureCode)).ToList();

            foreach (var readtable in readLectureActivityTable) {
              string materialCode = readtable.MaterialCode;
              if (groupOfMaterial.ContainsKey(materialCode)) {
                ProgressSummary summary = summaries[groupOfMaterial[materialCode]];
                summary.ItemCount = summary.ItemCount + 1;
                summary.TotalCompletion = summary.TotalCompletion + readtable.CompletionLevel;
                summary.TotalTimeSpent = summary.TotalTimeSpent + readtable.TimeSpent;
                summary.TotalActiveTime = summary.TotalActiveTime + readtable.ActiveTimeSpent;
              }
            }

          // Turns the summed completion into a per-item average. For example, rows with completion
          // 40 and 80 give a total of 120 and an ItemCount of 2, so the result is 60. Groups with
          // no matching rows keep ItemCount 0 and skip the division.
          foreach (var summary in summaries.Values) {
            if (summary.ItemCount != 0) {
              summary.TotalCompletion = summary.TotalCompletion / summary.ItemCount;
            }
          }

          return summaries;
        }

      }, callback);

    }


    /// <summary>
    /// Prefixes the cached string with the part of p's SHA-1 hex digest from index 20 onward. For a
    /// 40-character digest, that is its last 20 characters.
    /// </summary>
    public static string BuildContentPath(string p) {
      return StringTable.GetCachedString901() + CryptoUtilities.Sha1Hex(p).Substring(20);
    }
  }

}
