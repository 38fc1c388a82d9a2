using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using App.Background;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // The online test against the exam-server stand-in (stubs/ExamServer), run in this process on a free port
    // of 127.0.0.1 with a copy of its data folder (without the submissions and snapshots of earlier runs).
    [CollectionDefinition("Online test", DisableParallelization = true)]
    public class OnlineTestCollection
    {
    }

    // runs alone: it switches WinForms' AutoInstall, which every thread shares
    [Collection("Online test")]
    public class OnlineTests : IDisposable
    {
        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "tc-online-" + Guid.NewGuid().ToString("N"));
        readonly ExamServer.Server server;
        readonly SynchronizationContext context = SynchronizationContext.Current;
        readonly TestSettings settings = new TestSettings();

        public OnlineTests()
        {
            // Mono posts every WinForms callback to the thread that made the first control (another test's, maybe):
            // here the replies come back on pool threads instead.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            CopyFolder(FindStandInData(), dataFolder);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string endpoint = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            server = new ExamServer.Server(dataFolder, endpoint);
            server.Start();
            ClientSettings.ApplySettings(new Dictionary<string, object> { ["server_endpoint"] = endpoint });
        }

        public void Dispose()
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
            SynchronizationContext.SetSynchronizationContext(context);
            server.Stop();
            Directory.Delete(dataFolder, true);
            settings.Dispose();
        }

        [Fact]
        public void LoginIsEncryptedBothWaysAndBringsTheCandidatesTest()
        {
            var reply = Call(done => new ApiClient().StartTest("ada2026", "ada", false, done));

            Assert.True(reply.IsSuccess(), reply.GetMessage());
            var data = reply.GetValueAs<Dictionary<string, object>>("data");
            var info = (JObject)data["info"];
            Assert.Equal("TC-0001", (string)info["regno"]);
            Assert.Equal("Ada Okafor", (string)info["name"]);
            Assert.Contains("<", (string)((JObject)data["cbt"])["xml"]);
        }

        [Fact]
        public void LoginIsReadWhileAnotherRequestOfTheSameClientIsUnderway()
        {
            var client = new ApiClient();
            ApiResponse login = null, preview = null;
            client.StartTest("ada2026", "ada", false, response => login = response);
            client.PreviewTest(response => preview = response);
            WaitFor(() => login != null && preview != null);

            Assert.True(login.IsSuccess(), login.GetMessage());
        }

        [Fact]
        public void ListInTheMetaDataOfAReplyIsRead()
        {
            var reply = new ApiResponse(JsonConvert.DeserializeObject<Dictionary<string, object>>(
                "{\"status\": true, \"message\": \"\", \"meta_data\": {\"subjects\": [\"English\", \"Mathematics\"]}}"));

            Assert.Equal(new List<string> { "English", "Mathematics" }, reply.GetDataList<string>("subjects"));
        }

        [Fact]
        public void WrongPasswordAnswersWithTheServersMessage()
        {
            var reply = Call(done => new ApiClient().StartTest("wrong", "ada", false, done));

            Assert.False(reply.IsSuccess());
            Assert.Equal("Invalid username or password.", reply.GetMessage());
        }

        [Fact]
        public void SubmittedAnswersAreWrittenToTheServersFile()
        {
            var data = new Dictionary<string, object>
            {
                ["test_code"] = "GEN101",
                ["regno"] = "TC-0001",
                ["test_data"] = new Dictionary<string, object> { ["papers"] = new Dictionary<string, object> { ["English"] = new[] { "B", "C" } } },
            };

            var reply = Call(done => new ApiClient().SubmitTest(data, "ada", done));

            Assert.True(reply.IsSuccess(), reply.GetMessage());
            var file = Directory.GetFiles(Path.Combine(dataFolder, "submissions"), "GEN101_TC-0001_*.json").Single();
            Assert.Equal("C", (string)JObject.Parse(File.ReadAllText(file))["test_data"]["papers"]["English"][1]);
        }

        [Fact]
        public void SavedProgressResumesAfterARestartWithoutTheServer()
        {
            const string username = "ada", password = "ada2026";
            string key = SavedKey(username, password);
            StoreFactory.GetStore().Remove(key);
            using (var host = new Form())
            {
                var first = LogIn(new ExamScreen(host, new BlindsTransition(1), null), username, password);
                WaitFor(() => Saved(key));
                first.Session.Papers()["English"].Entries()[0].SetGivenAnswer("3");
                typeof(ExamScreen).GetMethod("LastData", Private).Invoke(ExamScreen.GetInstance(), null);

                ClientSettings.ApplySettings(new Dictionary<string, object> { ["server_endpoint"] = "http://127.0.0.1:9/" });
                var resumed = LogIn(new ExamScreen(host, new BlindsTransition(1), null), username, password);

                Assert.Equal("TC-0001", resumed.CurrentTest.Regno);
                Assert.Equal("3", resumed.Session.Papers()["English"].Entries()[0].GivenAnswer());
                StoreFactory.GetStore().Remove(key);
            }
        }

        [Fact]
        public void TestThatAsksForTheWebcamSendsASnapshotWithItsSubmission()
        {
            using (var host = new Form())
            {
                var panel = LogIn(new ExamScreen(host, new BlindsTransition(1), null), "ben", "ben2026");
                WaitFor(() => panel.CurrentTest != null);
                panel.BuildSubmitData();
                WaitFor(() => App.CaptureCrypto.WebcamCapture.GetInstance(true).GetLatestFrame() != null);

                var reply = Call(done => new ApiClient().SubmitTest(panel.BuildSubmitData(), "ben", done));

                Assert.True(reply.IsSuccess(), reply.GetMessage());
                Assert.Single(Directory.GetFiles(Path.Combine(dataFolder, "snapshots"), "GEN102_TC-0002_*.png"));
                App.CaptureCrypto.WebcamCapture.ReleaseInstance();
            }
        }

        [Fact]
        public void CandidateWhosePhotoCannotBeReadSeesNoEarlierPhotoAndStartsTheTestWithoutOne()
        {
            string key = SavedKey("ada", "ada2026");
            StoreFactory.GetStore().Remove(key);
            using (var host = new Form())
            {
                var screen = new ExamScreen(host, new BlindsTransition(1), null);
                screen.Activate();
                var panel = LogIn(screen, "ada", "ada2026");
                WaitFor(() => Saved(key));
                var photoBox = (PictureBox)typeof(CandidateResultPanel).GetField("photoBox", Private).GetValue(panel);
                var earlierPhoto = photoBox.Image;
                StoreFactory.GetStore().Remove(key);
                File.WriteAllText(Path.Combine(dataFolder, "photos", "ada.png"), "not a picture");

                LogIn(screen, "ada", "ada2026");
                WaitFor(() => Saved(key) && panel.Root.FindForm() != null);
                Assert.NotSame(earlierPhoto, photoBox.Image);
                typeof(CandidateResultPanel).GetMethod("StartTest", Private).Invoke(panel, null);

                Assert.True(panel.HasActiveSession());
                Assert.False(panel.Config.HasPhoto());
                panel.Runner.Close();
                StoreFactory.GetStore().Remove(key);
            }
        }

        [Fact]
        public void StartedTestIsClosedBySubmittingItsSessionOnlyWhileItCanBeSubmitted()
        {
            string key = SavedKey("ada", "ada2026");
            StoreFactory.GetStore().Remove(key);
            using (var host = new Form())
            {
                var screen = new ExamScreen(host, new BlindsTransition(1), null);
                screen.Activate();
                var panel = LogIn(screen, "ada", "ada2026");
                WaitFor(() => panel.Root.FindForm() != null);
                typeof(CandidateResultPanel).GetMethod("StartTest", Private).Invoke(panel, null);
                Assert.True(panel.CanSubmit());

                Assert.True(panel.SubmitSession());
                Assert.False(panel.HasActiveSession());
                Assert.False(panel.SubmitSession());
                StoreFactory.GetStore().Remove(key);
            }
        }

        static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        // the key under which a login saves its progress, as ExamScreen makes it from the credentials
        static string SavedKey(string username, string password)
        {
            return username + "_" + App.CaptureCrypto.CryptoUtilities.Sha1Hex(password).Substring(0, 12);
        }

        // the login's own save of the progress is written and readable
        static bool Saved(string key)
        {
            try
            {
                return StoreFactory.GetStore().Contains(key) && StoreFactory.GetStore().Get(key).GetValue() != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        // types the credentials into the login modal and presses its button
        static CandidateResultPanel LogIn(ExamScreen screen, string username, string password)
        {
            ((TextField)typeof(ExamScreen).GetField("usernameField", Private).GetValue(screen)).TextEditor().Text = username;
            ((PasswordPrompt)typeof(ExamScreen).GetField("passwordPrompt", Private).GetValue(screen)).PasswordBox.Text = password;
            typeof(ExamScreen).GetMethod("Exec", Private).Invoke(screen, null);
            return (CandidateResultPanel)typeof(ExamScreen).GetField("resultPanel", Private).GetValue(screen);
        }

        static ApiResponse Call(Action<Action<ApiResponse>> request)
        {
            ApiResponse reply = null;
            request(response => reply = response);
            WaitFor(() => reply != null);
            return reply;
        }

        static string FindStandInData()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "ExamServer", "data")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", "ExamServer", "data");
        }

        static void CopyFolder(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(from.Length + 1);
                if (relative.StartsWith("submissions") || relative.StartsWith("snapshots"))
                {
                    continue;
                }
                var target = Path.Combine(to, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
