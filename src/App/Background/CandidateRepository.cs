using System;
using System.Collections.Generic;
using System.Linq;
using App.CaptureCrypto;
using App.Strings;
using TestCentre;

namespace App.Background
{
    /// <summary>
    /// Static store for CandidateTable rows. Every write rebuilds the in-memory cache from the
    /// database, and the background variants run the registered hooks after a successful result.
    /// </summary>
    class CandidateRepository
    {
        /// <summary>
        /// cacheData rebuilds this under a lock on the dictionary itself. It holds one entry per
        /// Regno.
        /// </summary>
        public static Dictionary<string, CandidateTable> CandidatesByRegno = new Dictionary<string, CandidateTable>();
        private static Dictionary<string, Action> updateHooks = new Dictionary<string, Action>();

        public static void RegisterHandler(string key, Action hook)
        {
            // Indexer assignment is used, so registering an existing key replaces its hook instead
            // of throwing.
            updateHooks[key] = hook;
        }

        public static void UnregisterHandler(string key)
        {
            // An unknown key is ignored.
            if (updateHooks.ContainsKey(key))
            {
                updateHooks.Remove(key);
            }
        }

        public static void ClearHandlers()
        {
            updateHooks.Clear();
        }

        /// <summary>
        /// Null hooks are skipped. A hook that throws stops the ones after it.
        /// </summary>
        private static void callDatabaseChangedHooks()
        {
            foreach (Action hook in updateHooks.Values)
            {
                if (hook != null) hook();
            }
        }

        private static void cacheData(List<CandidateTable> candidates)
        {
            lock (CandidatesByRegno)
            {
                CandidatesByRegno.Clear();
                // The sort works on a copy, so the caller's list keeps its order.
                List<CandidateTable> caches = new List<CandidateTable>(candidates);
                // The negated comparison sorts newest EntryDate first.
                caches.Sort((p, q) => (-p.EntryDate.CompareTo(q.EntryDate)));
                foreach (CandidateTable candidate in caches)
                {
                    // Later writes overwrite earlier ones, so when rows share a Regno the oldest
                    // one stays cached. For example, dates 200 then 100 leave the row dated 100.
                    CandidatesByRegno[candidate.Regno] = candidate;
                }
            }
        }

        public static JobResult FindByRegno(string regno)
        {
            using (TestCentreContext context = new TestCentreContext())
            {
                List<CandidateTable> search = context.CandidateTable.Where(p => (p.Regno.Equals(regno))).ToList();
                // No match gives a failed result with a null payload. With several matches, the
                // first row returned is used.
                if (search.Count == 0)
                {
                    return new JobResult(false, StringTable.GetCachedString897(), null);
                }
                return new JobResult(true, StringTable.GetCachedString898(), search[0]);
            }
        }

        /// <summary>
        /// This call is read-only, so unlike the other background calls it runs no hooks.
        /// </summary>
        public static void FindByRegnoInBackground(string regno, Action<JobResult> callback)
        {
            AsyncRunner.RunInBackground(() => FindByRegno(regno), callback);
        }

        public static List<CandidateTable> LoadCandidates()
        {
            List<CandidateTable> allCandidates = new List<CandidateTable>();
            // Any exception is swallowed. If the query fails, the caller gets an empty list and
            // the cache is left as it was.
            try
            {
                using (TestCentreContext context = new TestCentreContext())
                {
                    allCandidates = context.CandidateTable.ToList();
                    cacheData(allCandidates);
                }
            } catch
            {
            }
            return allCandidates;
        }

        public static void LoadCandidatesInBackground(Action<JobResult> callback)
        {
            // The caller's callback runs first. Hooks run only after a successful result.
            Action<JobResult> invokeHooks = (JobResult r) => 
            {
                if(callback != null)
                {
                    callback(r);
                }
                if (r.IsSuccess())
                {
                    callDatabaseChangedHooks();
                }
            };
            AsyncRunner.RunInBackground(() => {
                using (TestCentreContext context = new TestCentreContext())
                {
                    List<CandidateTable> allCandidates = context.CandidateTable.ToList();
                    // The payload is the full list of rows.
                    JobResult r = new JobResult(true, StringTable.GetCachedString898(), allCandidates);
                    cacheData(context.CandidateTable.ToList());
                    return r;
                }
            }, invokeHooks);
        }

        public static JobResult SaveCandidate(CandidateTable candidate)
        {
            return SaveCandidates(new List<CandidateTable> { candidate });
        }

        /// <summary>
        /// Upserts by Regno in a single SaveChanges, then recaches. Failures surface as exceptions,
        /// never as a false result.
        /// </summary>
        public static JobResult SaveCandidates(List<CandidateTable> candidates)
        {
            using (TestCentreContext context = new TestCentreContext())
            {
                // The lookup queries the database, not pending adds, so two new entries with the
                // same Regno in one list are both inserted. SingleOrDefault throws if the table
                // already holds that Regno twice.
                foreach (CandidateTable newCandidate in candidates)
                {
                    // do we have duplicate(s)?
                    CandidateTable oldCandidate = context.CandidateTable.Where(c => (c.Regno.Equals(newCandidate.Regno))).SingleOrDefault();
                    if (oldCandidate == null)
                    {
                        // Only new rows are stamped here, in Unix seconds cast to int.
                        newCandidate.EntryDate = (int)TimeUtilities.UnixNow();
                        context.CandidateTable.Add(newCandidate);
                    } else
                    {
                        oldCandidate.UpdateWith(newCandidate);
                    }
                }
                // save all the changes into database(file)
                context.SaveChanges();
                cacheData(context.CandidateTable.ToList());
                return new JobResult(true, StringTable.GetCachedString900(), null);
            }
        }

        public static void SaveCandidateInBackground(CandidateTable candidate, Action<JobResult> callback)
        {
            SaveCandidatesInBackground(new List<CandidateTable> { candidate }, callback);
        }

        public static void SaveCandidatesInBackground(List<CandidateTable> candidates, Action<JobResult> callback)
        {
            Action<JobResult> invokeHooks = (JobResult r) =>
            {
                if (callback != null)
                {
                    callback(r);
                }
                if (r.IsSuccess())
                {
                    callDatabaseChangedHooks();
                }
            };
            AsyncRunner.RunInBackground(() => SaveCandidates(candidates), invokeHooks);
        }

        /// <summary>
        /// Inserts every entry without checking for an existing Regno. Each entry is stamped with
        /// the current time, overwriting any EntryDate it carried.
        /// </summary>
        public static void AddCandidatesInBackground(List<CandidateTable> candidates, Action<JobResult> callback)
        {
            Action<JobResult> invokeHooks = (JobResult r) =>
            {
                if (callback != null)
                {
                    callback(r);
                }
                if (r.IsSuccess())
                {
                    callDatabaseChangedHooks();
                }
            };
            AsyncRunner.RunInBackground(() => {
                        using (TestCentreContext context = new TestCentreContext())
                        {
                            foreach (CandidateTable candidate in candidates)
                            {
                                candidate.EntryDate = (int)TimeUtilities.UnixNow();
                            }
                            context.CandidateTable.AddRange(candidates);
                            context.SaveChanges();
                            cacheData(context.CandidateTable.ToList());
                            return new JobResult(true, StringTable.GetCachedString900(), null);
                        }
                    }, invokeHooks);
        }

        /// <summary>
        /// Refuses a Regno that is already stored. The failed result's message embeds that Regno,
        /// and no hooks run.
        /// </summary>
        public static void AddCandidateInBackground(CandidateTable candidate, Action<JobResult> callback)
        {
            Action<JobResult> invokeHooks = (JobResult r) =>
            {
                if (callback != null)
                {
                    callback(r);
                }
                if (r.IsSuccess())
                {
                    callDatabaseChangedHooks();
                }
            };
            AsyncRunner.RunInBackground(() => {
                        using (TestCentreContext context = new TestCentreContext())
                        {
                            CandidateTable search = context.CandidateTable.Where(p => (p.Regno.Equals(candidate.Regno))).SingleOrDefault();
                            if (search != null)
                            {
                                return new JobResult(false, string.Concat(StringTable.GetRecordOccupiedText(), search.Regno, StringTable.GetUpdateHintText()), null);
                            }
                            // new data
                            candidate.EntryDate = (int)TimeUtilities.UnixNow();
                            context.CandidateTable.Add(candidate);
                            // save all the changes into database(file)
                            context.SaveChanges();
                            cacheData(context.CandidateTable.ToList());
                            return new JobResult(true, StringTable.GetNewRecordText(), null);
                        }
                    }, invokeHooks);
        }

        /// <summary>
        /// Fails with a not-found message when the Regno is absent. Otherwise it copies the values
        /// onto the stored row through UpdateWith.
        /// </summary>
        public static void UpdateCandidateInBackground(CandidateTable candidate, Action<JobResult> callback)
        {
            Action<JobResult> invokeHooks = (JobResult r) =>
            {
                if (callback != null)
                {
                    callback(r);
                }
                if (r.IsSuccess())
                {
                    callDatabaseChangedHooks();
                }
            };
            AsyncRunner.RunInBackground(() => {
                using (TestCentreContext context = new TestCentreContext())
                {
                    CandidateTable search = context.CandidateTable.Where(p => (p.Regno.Equals(candidate.Regno))).SingleOrDefault();
                    if(search == null)
                    {
                        return new JobResult(false, string.Concat(StringTable.GetNotFoundPrefixText(), candidate.Regno, StringTable.GetNotFoundSuffixText()), null);
                    }
                    search.UpdateWith(candidate);
                    context.SaveChanges();
                    cacheData(context.CandidateTable.ToList());
                    return new JobResult(true, StringTable.GetUpdateSuccessText(), null);
                }
            }, invokeHooks);
        }

        /// <summary>
        /// Keeps the hex digest from index 20 on, so a 40-character SHA-1 hex string leaves its
        /// last 20 characters. A result shorter than 20 characters makes Substring throw.
        /// </summary>
        public static string NormalizeKey(string key)
        {
            return CryptoUtilities.Sha1Hex(key).Substring(20);
        }
    }
}
