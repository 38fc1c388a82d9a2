/*
 * Runs a job on a BackgroundWorker thread, passes its JobResult to a completion callback, then
 * disposes the worker.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using App.Strings;

namespace App.Background {
    internal class AsyncRunner {
        public static void RunInBackground(
            Func<JobResult> rw_DoWork, Action<JobResult> rw_RunWorkerCompleted) {
            BackgroundWorker backgroundWorker;

            //define BackgroundWorker
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler(delegate (Object o, DoWorkEventArgs a) {
                try {
                    a.Result = rw_DoWork();
                } catch {
                    // Any exception from the job becomes a failed JobResult, so the completion
                    // callback still receives a result rather than an error.
                    a.Result = new JobResult(false, StringTable.ErrorMessage(), null);
                }
            });
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (Object o, RunWorkerCompletedEventArgs a) {
                // A null callback is skipped, and the worker is disposed either way.
                rw_RunWorkerCompleted?.Invoke((JobResult)a.Result);
                backgroundWorker.Dispose();
            });
            backgroundWorker.RunWorkerAsync();
        }
    }
}
