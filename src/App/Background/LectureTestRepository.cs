/*
 * Reads and writes LectureTestTable rows through a fresh TestCentreContext per call, keyed by the
 * pair of lecture code and material code. The synchronous methods return results directly. Each
 * Async or InBackground variant wraps the same kind of work in
 * BackgroundTaskRunner.RunThenCallback and hands any result to the caller's callback. The save
 * methods share one pattern: look up an existing row by that pair, then add a new row or change
 * the found one, and call SaveChanges once so the whole batch is committed together.
 */
namespace App.Background
{
    using System;
    using System.Collections.Generic;
    using App.CaptureCrypto;
    using TestCentre; // Access to LectureTestTable type
    using Shared;
    using System.Linq;

    class LectureTestRepository
    {
        /// <summary>
        /// Lecture code is matched case-insensitively by lowering both sides, while material code
        /// must match exactly. When several rows match, the first one in query order is returned;
        /// when none match, the result is null.
        /// </summary>
        public static LectureTestTable FindLectureTest(string lectureCode, string materialCode)
        {
            using (var db = new TestCentreContext())
            {
                var list = db.LectureTestTable.Where(x => x.LectureCode.ToLower().Equals(lectureCode.ToLower()) && materialCode.Equals(x.MaterialCode)).ToList();
                if (list.Count > 0)
                {
                    return list[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns every row for the lecture code, compared case-insensitively, whose material code
        /// appears in materialCodes. An empty list matches no rows.
        /// </summary>
        public static List<LectureTestTable> FindLectureTestsByMaterials(string lectureCode, List<string> materialCodes)
        {
            using (var db = new TestCentreContext())
            {
                var query = from pm in db.LectureTestTable
                            where pm.LectureCode.ToLower().Equals(lectureCode.ToLower()) && materialCodes.Contains(pm.MaterialCode)
                            select pm;

                return query.ToList();
            }
        }

        /// <summary>
        /// Returns all rows whose lecture code equals lectureCode, ignoring case, in any order the
        /// store yields.
        /// </summary>
        public static List<LectureTestTable> FindLectureTestsByCode(string lectureCode)
        {
            using (var db = new TestCentreContext())
            {
                var query = from pm in db.LectureTestTable
                            where pm.LectureCode.ToLower().Equals(lectureCode.ToLower())
                            select pm;

                return query.ToList();
            }
        }

        public static List<LectureTestTable> GetAllLectureTests()
        {
            using (var db = new TestCentreContext())
            {
                return db.LectureTestTable.ToList();
            }
        }

        /// <summary>
        /// Runs the same query as FindLectureTestsByMaterials as background work, then passes the
        /// list to callback.
        /// </summary>
        public static void LoadLectureTestsAsync(string lectureCode, List<string> materialCodes, Action<List<LectureTestTable>> callback)
        {
            BackgroundTaskRunner.RunThenCallback<List<LectureTestTable>>(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var query = from pm in db.LectureTestTable
                                where pm.LectureCode.ToLower().Equals(lectureCode.ToLower()) && materialCodes.Contains(pm.MaterialCode)
                                select pm;

                    return query.ToList();
                }
            }, callback);
        }

        /// <summary>
        /// Runs the FindLectureTestsByCode query as background work and passes the resulting list
        /// to callback.
        /// </summary>
        public static void LoadLectureTestAsync(string lectureCode, Action<List<LectureTestTable>> callback)
        {
            BackgroundTaskRunner.RunThenCallback<List<LectureTestTable>>(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var query = from pm in db.LectureTestTable
                                where pm.LectureCode.ToLower().Equals(lectureCode.ToLower())
                                select pm;

                    return query.ToList();
                }
            }, callback);
        }

        /// <summary>
        /// Filters on material code alone, so a row from any lecture can be returned.
        /// FirstOrDefault gives callback null when nothing matches.
        /// </summary>
        public static void LoadLectureTestByMaterialAsync(string materialCode, Action<LectureTestTable> callback)
        {
            BackgroundTaskRunner.RunThenCallback<LectureTestTable>(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var query = from pm in db.LectureTestTable
                                where pm.MaterialCode.Equals(materialCode)
                                select pm;
                    return query.FirstOrDefault();
                }
            }, callback);
        }

        /// <summary>
        /// Ignores lecture code and returns the rows for all lectures whose material code is in
        /// materialCodes.
        /// </summary>
        public static void LoadLectureTestsByMaterialsAsync(List<string> materialCodes, Action<List<LectureTestTable>> callback)
        {
            BackgroundTaskRunner.RunThenCallback<List<LectureTestTable>>(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var query = from pm in db.LectureTestTable
                                where materialCodes.Contains(pm.MaterialCode)
                                select pm;
                    return query.ToList();
                }
            }, callback);
        }

        public static void LoadAllLectureTestsAsync(Action<List<LectureTestTable>> callback)
        {
            BackgroundTaskRunner.RunThenCallback<List<LectureTestTable>>(() =>
            {
                var db = new TestCentreContext();
                return db.LectureTestTable.ToList();
            }, callback);
        }

        /// <summary>
        /// Treats a single test as a one-item batch, so it follows the insert-only rules of
        /// AddLectureTestsAsync.
        /// </summary>
        public static void SaveLectureTestAsync(LectureTestTable test, Action callback)
        {
            AddLectureTestsAsync(new List<LectureTestTable>() { test }, callback);
        }

        /// <summary>
        /// Inserts only those tests whose (material code, lecture code) pair is not already stored
        /// and leaves existing rows unchanged. Lecture code is compared exactly here, unlike in the
        /// lookup methods.
        /// </summary>
        public static void AddLectureTestsAsync(List<LectureTestTable> tests, Action callback)
        {
            BackgroundTaskRunner.RunThenCallback(() =>
            {
                using (var db = new TestCentreContext())
                {
                    foreach (var item in tests)
                    {
                        // SingleOrDefault throws if more than one stored row has the same pair.
                        // The check reads from the store, so it sees rows already saved, not items
                        // added earlier in this loop.
                        var single = db.LectureTestTable.SingleOrDefault(pm => pm.MaterialCode.Equals(item.MaterialCode) && pm.LectureCode.Equals(item.LectureCode));

                        if (single == null)
                        {
                            db.LectureTestTable.Add(item);
                        }
                    }
                    // A single SaveChanges after the loop means no added item is written until all
                    // items have been checked.
                    db.SaveChanges();
                }
            }, callback);
        }

        /// <summary>
        /// Works as an upsert: new pairs are added, and each pair already stored is modified
        /// through UpdateWith with the incoming item. All changes are saved in one SaveChanges
        /// call.
        /// </summary>
        public static void SaveLectureTests(List<LectureTestTable> tests)
        {
            using (var db = new TestCentreContext())
            {
                foreach (var item in tests)
                {
                    var single = db.LectureTestTable.SingleOrDefault(pm => pm.MaterialCode.Equals(item.MaterialCode) && pm.LectureCode.Equals(item.LectureCode));

                    if (single == null)
                    {
                        db.LectureTestTable.Add(item);
                    }
                    else
                    {
                        single.UpdateWith(item);
                    }
                }

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Runs SaveLectureTests as background work, so it has the same upsert behaviour, then
        /// invokes callback.
        /// </summary>
        public static void SaveLectureTestsInBackground(List<LectureTestTable> tests, Action callback)
        {
            BackgroundTaskRunner.RunThenCallback(() =>
            {
                SaveLectureTests(tests);
            }, callback);
        }

        /// <summary>
        /// The material code comes from quizItem.GetSearchKey(). The regno and contentCode
        /// arguments are used only when a new row has to be created. onPrepared can edit the found
        /// or new entity before it is saved. The entity is then passed to callback.
        /// </summary>
        public static void GetOrCreateLectureTestAsync(string lectureCode, string regno, string contentCode, QuizItem quizItem, Action<LectureTestTable> onPrepared, Action<LectureTestTable> callback)
        {
            BackgroundTaskRunner.RunThenCallback<LectureTestTable>(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var materialCode = quizItem.GetSearchKey();
                    var single = db.LectureTestTable.SingleOrDefault(pm => pm.MaterialCode.Equals(materialCode) && pm.LectureCode.Equals(lectureCode));

                    if (single != null)
                    {
                        // onPrepared runs before SaveChanges, so any field it sets on the tracked
                        // entity is persisted by the save that follows.
                        onPrepared?.Invoke(single);
                        db.SaveChanges();
                        return single;
                    }
                    else
                    {
                        // A new row gets LastDate and EntryDate from two separate
                        // TimeUtilities.UnixNow() calls.
                        var item = new LectureTestTable()
                        {
                            MaterialCode = materialCode,
                            LectureCode = lectureCode,
                            Regno = regno,
                            ContentCode = contentCode,
                            LastDate = TimeUtilities.UnixNow(),
                            EntryDate = TimeUtilities.UnixNow()
                        };

                        // The item is added to the context before onPrepared runs, so the context
                        // tracks the new entity and saves whatever onPrepared changes on it.
                        db.LectureTestTable.Add(item);
                        onPrepared?.Invoke(item);
                        db.SaveChanges();
                        return item;
                    }


                }
            }, callback);
        }

        /// <summary>
        /// Changes only a row that already exists for the test's pair, through UpdateWith. It never
        /// inserts a new row.
        /// </summary>
        public static void UpdateLectureTestAsync(LectureTestTable test, Action callback)
        {
            BackgroundTaskRunner.RunThenCallback(() =>
            {
                using (var db = new TestCentreContext())
                {
                    var single = db.LectureTestTable.SingleOrDefault(pm => pm.MaterialCode.Equals(test.MaterialCode) && pm.LectureCode.Equals(test.LectureCode));

                    if (single == null)
                    {
                        // When no row has the pair, this returns before SaveChanges, so nothing is
                        // written.
                        return;
                    }
                    else
                    {
                        single.UpdateWith(test);
                    }

                    db.SaveChanges();
                }
            }, callback);
        }
    }
}
