using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Background;
using App.CaptureCrypto;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // The archives made here never list this device: they stop at the checks. What stands behind the checks
    // (SaveCandidateTable) is tested on its own.
    [Collection("database")]
    public class ImportTests : IDisposable
    {
        readonly TestSettings settings = new TestSettings();
        const string CentreId = "CENTRE-0042";
        readonly string folder = Path.Combine(Path.GetTempPath(), "tc-import-" + Guid.NewGuid().ToString("N"));

        public ImportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            settings.Dispose();
        }

        string Archive(string name, Dictionary<string, string> entries)
        {
            string path = Path.Combine(folder, name);
            using (var zip = new ZipFile())
            {
                foreach (var entry in entries)
                {
                    zip.AddEntry(entry.Key, entry.Value);
                }
                zip.Save(path);
            }
            return path;
        }

        string DataFile(string centreId)
        {
            var data = new Dictionary<string, object>
            {
                { Resource.exam_key, new List<string> { "another-device" } },
                { Resource.candidate_tables_key, new Dictionary<string, object> { { "REG/001", new { Regno = "REG/001" } } } },
                { Resource.history, new List<object> { new Dictionary<string, object> { { FieldKeys.RegnoKey, "REG/001" } } } },
                { Resource.sizeLimit, 0 },
                { Resource.history_name_key, "C1" }
            };
            return CryptoUtilities.AesEncryptToBase64(JsonConvert.SerializeObject(data), ArchiveImporter.HashKey(centreId));
        }

        static void CollectTexts(Control control, List<string> texts)
        {
            texts.Add(control.Text);
            foreach (Control child in control.Controls)
            {
                CollectTexts(child, texts);
            }
        }

        // Keeps the continuations of the import for this thread (Mono's WindowsFormsSynchronizationContext, which
        // each new control installs unless AutoInstall is off, posts to the thread that first made one: maybe another test's).
        class ThisThread : SynchronizationContext
        {
            public readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Queue.Enqueue(() => d(state));
            }
        }

        // Runs the import of an archive on this thread and returns the texts of the dialogs it showed (each closed).
        static string Import(string archivePath, string centreId)
        {
            var texts = new List<string>();
            var previous = SynchronizationContext.Current;
            var context = new ThisThread();
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(context);
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired).ToList())
                {
                    CollectTexts(form, texts);
                    form.Close();
                }
            };
            timer.Start();
            MethodInfo read = typeof(ArchiveImporter).GetMethod("readCandidate", BindingFlags.NonPublic | BindingFlags.Instance);
            var task = (Task)read.Invoke(new ArchiveImporter(), new object[] { archivePath, centreId, "REG/001" });
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!task.IsCompleted && DateTime.Now < deadline)
            {
                Action next;
                while (context.Queue.TryDequeue(out next))
                {
                    next();
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Stop();
            WindowsFormsSynchronizationContext.AutoInstall = true;
            SynchronizationContext.SetSynchronizationContext(previous);
            Assert.True(task.IsCompleted);
            return string.Join("\n", texts);
        }

        [Fact]
        public void ArchiveThatIsNotAZipIsRefused()
        {
            string path = Path.Combine(folder, "notes.zip");
            File.WriteAllText(path, "not a zip");
            Assert.Contains(UiText.InvalidFileMessage, Import(path, CentreId));
        }

        [Fact]
        public void ArchiveWithoutDataFileIsRefused()
        {
            string path = Archive("nodata.zip", new Dictionary<string, string> { { "content/readme.txt", "x" } });
            Assert.Contains(UiText.InvalidFileMessage, Import(path, CentreId));
        }

        [Fact]
        public void WrongCentreIdIsRefused()
        {
            string path = Archive("other.zip", new Dictionary<string, string> { { Resource.history_data_file, DataFile("CENTRE-0099") } });
            Assert.Contains(UiText.InvalidCentreIdMessage, Import(path, CentreId));
        }

        [Fact]
        public void ArchiveThatDoesNotListThisDeviceIsRefused()
        {
            string path = Archive("device.zip", new Dictionary<string, string> { { Resource.history_data_file, DataFile(CentreId) } });
            string shown = Import(path, CentreId);
            Assert.Contains(UiText.ContentNotLicensedMessage, shown);
            Assert.DoesNotContain(UiText.SuccessfulLabel, shown);
        }

        [Fact]
        public void SaveCandidateTableStoresTheRowsUnderTheRegnosKey()
        {
            ClientSettings.ApplySettings(new Dictionary<string, object> { { "reports_folder", folder } });
            var rows = new List<TestHistoryRow>
            {
                new TestHistoryRow(new Dictionary<string, object> { { FieldKeys.RegnoKey, "REG/001" }, { "code", "L1" } }),
                new TestHistoryRow(new Dictionary<string, object> { { FieldKeys.RegnoKey, "REG/001" }, { "code", "L2" } })
            };
            ArchiveImporter.SaveCandidateTable(new CandidateTable { Regno = "REG/001" }, rows);

            var store = new LocalStore(folder);
            string key = CandidateRepository.NormalizeKey("REG/001");
            Assert.True(store.Contains(key));
            var record = (JObject)store.Get(key).GetValue();
            Assert.Equal("REG/001", (string)record[Resource.candidateTable]["Regno"]);
            Assert.Equal(new[] { "L1", "L2" }, record[Resource.history].Select(row => (string)row["code"]));
        }
    }
}
