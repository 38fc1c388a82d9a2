// Stand-in exam server: the routes the client's ApiClient calls (log in and fetch the test, submit the result,
// upload webcam snapshots), each an AES-encrypted JSON body in and out. Candidates and tests are read from the
// data folder (candidates.json, tests/<code>/); submissions and snapshots are written to files under it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExamServer
{
    public class Server
    {
        public const string LoginPath = "/restapi/testcentre/test_start";
        public const string SubmitPath = "/restapi/testcentre/test_submit";
        public const string CapturePath = "/restapi/testcentre/test_capture";

        readonly string dataFolder;
        readonly HttpListener listener = new HttpListener();

        public Server(string dataFolder, string prefix)
        {
            this.dataFolder = dataFolder;
            listener.Prefixes.Add(prefix);
        }

        public string SubmissionsFolder
        {
            get { return Directory.CreateDirectory(Path.Combine(dataFolder, "submissions")).FullName; }
        }

        public string SnapshotsFolder
        {
            get { return Directory.CreateDirectory(Path.Combine(dataFolder, "snapshots")).FullName; }
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
        }

        void Handle(HttpListenerContext context)
        {
            string authorization = context.Request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 401;
                context.Response.Close();
                return;
            }
            string key = Crypto.KeyFor(authorization.Substring("Bearer ".Length));
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JObject request = JObject.Parse(Crypto.Decrypt(body, key));
            string path = context.Request.Url.AbsolutePath;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + path + " from " + request.Value<string>("type"));

            JObject reply;
            if (path == LoginPath)
            {
                reply = Login(request);
            }
            else if (path == SubmitPath)
            {
                reply = Submit(request);
            }
            else if (path == CapturePath)
            {
                reply = Capture(request);
            }
            else
            {
                context.Response.StatusCode = 404;
                reply = Reply(false, "Unknown request: " + path);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(Crypto.Encrypt(reply.ToString(Formatting.None), key));
            context.Response.ContentType = "text/plain";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JObject Reply(bool status, string message)
        {
            return new JObject { ["status"] = status, ["message"] = message };
        }

        JArray Candidates()
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, "candidates.json")));
        }

        JObject FindCandidate(string username)
        {
            return Candidates().OfType<JObject>().FirstOrDefault(c =>
                string.Equals(c.Value<string>("username"), username, StringComparison.OrdinalIgnoreCase));
        }

        // ApiClient sends the password under "regno" and the username under "type".
        JObject Login(JObject request)
        {
            JObject candidate = FindCandidate(request.Value<string>("type"));
            if (candidate == null || candidate.Value<string>("password") != request.Value<string>("regno"))
            {
                return Reply(false, "Invalid username or password.");
            }
            string code = candidate.Value<string>("test");
            string testFolder = Path.Combine(dataFolder, "tests", code);
            JObject test = JObject.Parse(File.ReadAllText(Path.Combine(testFolder, "test.json")));

            var info = new JObject
            {
                ["code"] = code,
                ["regno"] = candidate.Value<string>("regno"),
                ["name"] = candidate.Value<string>("name"),
                ["title"] = test.Value<string>("title"),
                ["duration"] = test.Value<int>("duration"),
                ["photo"] = Photo(candidate.Value<string>("photo")),
            };
            var cbt = Questions(test, testFolder, info);
            var reply = Reply(true, "Welcome, " + candidate.Value<string>("name"));
            reply["data"] = new JObject { ["info"] = info, ["config"] = test["config"], ["cbt"] = cbt };
            return reply;
        }

        string Photo(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return "";
            }
            return Convert.ToBase64String(File.ReadAllBytes(Path.Combine(dataFolder, file)));
        }

        // The test's paper: its question-bank XML file, with the clock and mode the client builds the bank with.
        JObject Questions(JObject test, string testFolder, JObject info)
        {
            info["subjects"] = test["subjects"];
            return new JObject
            {
                ["xml"] = File.ReadAllText(Path.Combine(testFolder, test.Value<string>("paper"))),
                ["duration"] = test.Value<int>("duration"),
                ["mode"] = test["config"].Value<int?>("mode") ?? 0,
                ["path"] = info.Value<string>("code"),
            };
        }

        // The candidate is known by the username in "type" and must be the one of the regno and test sent.
        JObject Submit(JObject request)
        {
            JObject candidate = FindCandidate(request.Value<string>("type"));
            if (candidate == null || candidate.Value<string>("regno") != request.Value<string>("regno")
                || candidate.Value<string>("test") != request.Value<string>("test_code"))
            {
                return Reply(false, "This result does not belong to a candidate of this centre.");
            }
            string stamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            string name = request.Value<string>("test_code") + "_" + request.Value<string>("regno") + "_" + stamp;
            string image = request.Value<string>("image");
            if (image != null)
            {
                File.WriteAllBytes(Path.Combine(SnapshotsFolder, name + ".png"), Convert.FromBase64String(image));
                request.Remove("image");
            }
            File.WriteAllText(Path.Combine(SubmissionsFolder, name + ".json"), request.ToString(Formatting.Indented));
            return Reply(true, "Your answers have been received. Thank you, " + candidate.Value<string>("name") + ".");
        }

        JObject Capture(JObject request)
        {
            if (FindCandidate(request.Value<string>("type")) == null)
            {
                return Reply(false, "Unknown candidate.");
            }
            int count = 0;
            foreach (JObject capture in request["capture"] ?? new JArray())
            {
                string image = capture.Value<string>("image");
                if (image == null)
                {
                    continue;
                }
                string name = Path.GetFileName(capture.Value<string>("name") ?? "");
                if (name.Length == 0)
                {
                    name = capture.Value<string>("test_code") + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";
                }
                File.WriteAllBytes(Path.Combine(SnapshotsFolder, name), Convert.FromBase64String(image));
                count++;
            }
            return Reply(true, count + " snapshot(s) received.");
        }
    }
}
