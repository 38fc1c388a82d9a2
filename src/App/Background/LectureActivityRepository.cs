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

    public static List<LectureActivityTable> SearchLectureActivities(string p, List<string> ai) {
      using (TestCentreContext by = new TestCentreContext()) {
        return by.LectureActivityTable.Where(or => or.LectureCode.ToLower().Equals(p.ToLower()) && ai.Contains(or.MaterialCode)).ToList();
      }
    }

    public static List<LectureActivityTable> SearchByLectureCode(string p) {
      using (TestCentreContext by = new TestCentreContext()) {
        return by.LectureActivityTable.Where(or => or.LectureCode.ToLower().Equals(p.ToLower())).ToList();
      }
    }

    public static List<LectureActivityTable> GetAllLectureActivities() {
      using (TestCentreContext by = new TestCentreContext()) {
        return by.LectureActivityTable.ToList();
      }
    }

    public static void LoadLectureActivitiesAsync(string p, List<string> ai, Action<List<LectureActivityTable>> @as) {
      BackgroundTaskRunner.RunThenCallback(() => SearchLectureActivities(p, ai), @as);
    }

    public static void LoadLectureActivitiesByCode(string p, Action<List<LectureActivityTable>> ai) {
      BackgroundTaskRunner.RunThenCallback(() => SearchByLectureCode(p), ai);
    }

    public static void LoadLectureActivitiesByCode(string p, Action<LectureActivityTable> ai) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext by = new TestCentreContext()) {
          return by.LectureActivityTable.FirstOrDefault(or => or.MaterialCode.Equals(p));
        }
      }, ai);
    }

    public static void LoadLectureActivitiesByMaterials(List<string> p, Action<List<LectureActivityTable>> ai) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext by = new TestCentreContext()) {
          return by.LectureActivityTable.Where(or => p.Contains(or.MaterialCode)).ToList();
        }
      }, ai);
    }

    public static void LoadAllLectureActivities(Action<List<LectureActivityTable>> p) {
      BackgroundTaskRunner.RunThenCallback(() => GetAllLectureActivities(), p);
    }

    public static void SaveLectureActivity(LectureActivityTable p, Action ai) {
      LectureActivityRepository.LoadLectureActivitiesByMaterials(new List<LectureActivityTable>() { p }, ai);
    }

    public static void LoadLectureActivitiesByMaterials(List<LectureActivityTable> p, Action ai) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext ag = new TestCentreContext()) {
          foreach (LectureActivityTable br in p) {
            if (ag.LectureActivityTable.Where(aw => aw.MaterialCode.Equals(br.MaterialCode) && aw.LectureCode.Equals(br.LectureCode)).SingleOrDefault() == null) {
              ag.LectureActivityTable.Add(br);
            }
          }

          ag.SaveChanges();
        }
      }, ai);
    }

    public static void SaveLectureActivities(List<LectureActivityTable> p) {
      using (TestCentreContext ag = new TestCentreContext()) {
        foreach (LectureActivityTable br in p) {
          LectureActivityTable au;
          au = ag.LectureActivityTable.Where(aw => aw.MaterialCode.Equals(br.MaterialCode) && aw.LectureCode.Equals(br.LectureCode)).SingleOrDefault();
          if (au == null) {
            ag.LectureActivityTable.Add(br);
          } else {
            au.UpdateWith(br);
          }
        }

        ag.SaveChanges();
      }
    }

    public static void SaveLectureActivitiesInBackground(List<LectureActivityTable> p, Action ai) {
      BackgroundTaskRunner.RunThenCallback(() => LectureActivityRepository.SaveLectureActivities(p), ai);
    }

    public static void LoadOrCreateLectureActivity(string p, string ai, string @as, QuizItem by, Action<LectureActivityTable> @do) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext or = new TestCentreContext()) {
          var @in = by.GetSearchKey();
          var @if = or.LectureActivityTable.Where(aw => aw.MaterialCode.Equals(@in) && aw.LectureCode.Equals(p)).ToList();
          if (@if.Count > 0) {
            return @if[0];
          }

          var au = new LectureActivityTable() {
            Subject = by.ParentTopic.Name,
            MaterialCode = @in,
            LectureCode = p,
            Regno = ai,
            ContentCode = @as,
            MaterialType = by.Type,
            ViewCount = 0,
            UpdateDate = TimeUtilities.UnixNow(),
            EntryDate = TimeUtilities.UnixNow()
          };

          or.LectureActivityTable.Add(au);
          or.SaveChanges();
          return au;
        }
      }, @do);
    }

    public static void LoadOrCreateLectureActivities(string p, string ai, string @as, List<QuizItem> by, Action<Dictionary<QuizItem, LectureActivityTable>> @do) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext or = new TestCentreContext()) {
          Dictionary<QuizItem, LectureActivityTable> @in = new Dictionary<QuizItem, LectureActivityTable>();
          foreach (var br in by) {
            var @if = br.GetSearchKey();
            var au = or.LectureActivityTable.Where(aw => aw.LectureCode.Equals(p) && aw.MaterialCode.Equals(@if)).ToList();
            if (au.Count > 0) {
              @in[br] = au[0];
            } else {
              var aw = new LectureActivityTable() {
                Subject = br.ParentTopic.Name,
                MaterialCode = @if,
                LectureCode = p,
                Regno = ai,
                ContentCode = @as,
                MaterialType = br.Type,
                ViewCount = 0,
                UpdateDate = TimeUtilities.UnixNow(),
                EntryDate = TimeUtilities.UnixNow()
              };

              or.LectureActivityTable.Add(aw);
              @in[br] = aw;
            }

          }
          or.SaveChanges();
          return @in;
        }
      }, @do);
    }

    public static void UpdateLectureActivity(LectureActivityTable p, Action ai) {
      LectureActivityRepository.UpdateLectureActivities(new List<LectureActivityTable>() { p }, ai);
    }

    public static void UpdateLectureActivities(List<LectureActivityTable> p, Action ai) {
      BackgroundTaskRunner.RunThenCallback(() => {
        using (TestCentreContext au = new TestCentreContext()) {
          foreach (LectureActivityTable ag in p) {
            LectureActivityTable br = au.LectureActivityTable.Where(aw => aw.Id.Equals(ag.Id)).SingleOrDefault();
            if (br != null) {
              br.UpdateWith(ag);
            }
          }

          au.SaveChanges();
        }
      }, ai);
    }

    public static void CalculateMaterialStatistics(string p, Dictionary<string, List<QuizItem>> ai, Action<Dictionary<string, ProgressSummary>> @as) {
      BackgroundTaskRunner.RunThenCallback(() => {
        Dictionary<string, ProgressSummary> by = new Dictionary<string, ProgressSummary>();
        Dictionary<string, string> @do = new Dictionary<string, string>();

        foreach (string or in ai.Keys) {
          foreach (var @in in ai[or]) {
            @do[@in.GetSearchKey()] = or;
          }

          by[or] = new ProgressSummary() { LectureCode = or };
        }

        using (TestCentreContext @in = new TestCentreContext()) {

            var readLectureActivityTable = @in.LectureActivityTable.Where(or => or.LectureCode.Equals(p)).ToList();

            foreach (var readtable in readLectureActivityTable) {
              string au = readtable.MaterialCode;
              if (@do.ContainsKey(au)) {
                ProgressSummary ag = by[@do[au]];
                int br = ag.ItemCount;
                ag.ItemCount = br + 1;
                ag.TotalCompletion = ag.TotalCompletion + readtable.CompletionLevel;
                ag.TotalTimeSpent = ag.TotalTimeSpent + readtable.TimeSpent;
                ag.TotalActiveTime = ag.TotalActiveTime + readtable.ActiveTimeSpent;
              }
            }

          foreach (var or in by.Values) {
            if (or.ItemCount != 0) {
              or.TotalCompletion = or.TotalCompletion / or.ItemCount;
            }
          }

          return by;
        }

      }, @as);

    }


    public static string BuildContentPath(string p) {
      return StringTable.GetCachedString901() + CryptoUtilities.Sha1Hex(p).Substring(20);
    }
  }

}
