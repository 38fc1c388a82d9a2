using System;
using System.IO;
using System.Net;
using System.Text;
using Shared;

namespace App.Background
{
    /// <summary>
    /// Blocking client of the exam server's controller routes (endpoint/controller/action): sends the encrypted
    /// body for the account and returns the reply text. ApiClient.Send runs it on a background thread.
    /// </summary>
    class SyncClient
    {
        readonly string endpoint;
        readonly string clientName;

        SyncClient(string endpoint, string clientName)
        {
            this.endpoint = endpoint;
            this.clientName = clientName;
        }

        public static SyncClient Create(string endpoint, string clientName)
        {
            return new SyncClient(endpoint, clientName);
        }

        // The controller base of ApiClient, at the configured server.
        public static string GetEndpoint()
        {
            return new Uri(new Uri(ClientSettings.ServerEndpoint), new Uri(ApiClient.ControlBaseUrl).AbsolutePath).ToString();
        }

        public string Process(bool post, string account, string controller, string action, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(endpoint), controller + "/" + action));
            request.Method = post ? "POST" : "GET";
            request.UserAgent = clientName;
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + account;
            if (post)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "text/plain";
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
