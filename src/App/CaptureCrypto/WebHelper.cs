namespace App.CaptureCrypto
{
	using App.Strings;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Net;
	using RestSharp;

	internal class WebHelper
	{
		public static int TimeoutMilliseconds = 60000;

		public const string PostMethod = "POST";

		public const string GetMethod = "GET";

		public static void Send(string method, string url, Action<string> onSuccess, Action<string> onFailure)
		{
			WebHelper.Send(method, url, new Dictionary<string, string>(), new Dictionary<string, string>(), onSuccess, onFailure);
		}

		public static void Send(string method, string url, Dictionary<string, string> parameters, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onFailure)
		{
			RestRequest request = new RestRequest((Method)Enum.Parse(typeof(Method), method));
			request.AddHeader(StringTable.GetText402(), StringTable.GetText403());
			foreach (string key in parameters.Keys)
			{
				request.AddParameter(key, parameters[key]);
			}
			WebHelper.Execute(url, request, headers, onSuccess, onFailure);
		}

		public static void SendWithBody(string method, string url, string body, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onFailure)
		{
			RestRequest request = new RestRequest((Method)Enum.Parse(typeof(Method), method, true));
			request.AddHeader(StringTable.GetText402(), StringTable.GetText403());
			request.AddParameter(StringTable.GetText404(), body, ParameterType.RequestBody);
			WebHelper.Execute(url, request, headers, onSuccess, onFailure);
		}

		private static void Execute(string url, RestRequest request, Dictionary<string, string> headers, Action<string> onSuccess, Action<string> onFailure)
		{
			WebHelper.RestCallback callback = new WebHelper.RestCallback();
			callback.Request = request;
			callback.OnSuccess = onSuccess;
			callback.OnFailure = onFailure;
			RestClient client = new RestClient(url);
			client.Timeout = WebHelper.TimeoutMilliseconds;
			foreach (string key in headers.Keys)
			{
				callback.Request.AddHeader(key, headers[key]);
			}
			BackgroundTaskRunner.RunThenCallback<RestClient, IRestResponse>(new Func<RestClient, IRestResponse>(callback.ExecuteRequest), new Action<IRestResponse>(callback.HandleResponse), client);
		}

		public static WebClient StartDownload(string url, string filePath, Action<WebClient, DownloadProgressChangedEventArgs> onProgress, Action<AsyncCompletedEventArgs> onCompleted)
		{
			WebHelper.DownloadCallback callback = new WebHelper.DownloadCallback();
			callback.OnProgress = onProgress;
			callback.OnCompleted = onCompleted;
			callback.Client = new WebClient();
			callback.Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(callback.ReportProgress);
			callback.Client.DownloadFileCompleted += new AsyncCompletedEventHandler(callback.HandleCompleted);
			callback.Client.DownloadFileAsync(new Uri(url), filePath);
			return callback.Client;
		}

		public static bool TryDownload(string url, string filePath)
		{
			bool result;
			using (WebClient webClient = new WebClient())
			{
				try
				{
					webClient.DownloadFile(new Uri(url), filePath);
					result = true;
				}
				catch
				{
					result = false;
				}
			}
			return result;
		}

		public static Stream OpenStream(string url)
		{
			return WebRequest.Create(url).GetResponse().GetResponseStream();
		}

		private sealed class RestCallback
		{
			public RestRequest Request;
			public Action<string> OnSuccess;
			public Action<string> OnFailure;

			internal IRestResponse ExecuteRequest(RestClient client)
			{
				return client.Execute(this.Request);
			}

			internal void HandleResponse(IRestResponse response)
			{
				if (response.IsSuccessful)
				{
					if (this.OnSuccess != null)
					{
						this.OnSuccess(response.Content);
					}
					return;
				}
				if (!string.IsNullOrEmpty(response.ErrorMessage))
				{
					if (this.OnFailure != null)
					{
						this.OnFailure(response.ErrorMessage);
					}
					return;
				}
				if (this.OnFailure != null)
				{
					this.OnFailure(response.StatusDescription);
				}
			}
		}

		private sealed class DownloadCallback
		{
			public Action<WebClient, DownloadProgressChangedEventArgs> OnProgress;
			public WebClient Client;
			public Action<AsyncCompletedEventArgs> OnCompleted;

			internal void ReportProgress(object sender, DownloadProgressChangedEventArgs e)
			{
				if (this.OnProgress != null)
				{
					this.OnProgress(this.Client, e);
				}
			}

			internal void HandleCompleted(object sender, AsyncCompletedEventArgs e)
			{
				this.Client.Dispose();
				if (this.OnCompleted != null)
				{
					this.OnCompleted(e);
				}
			}
		}
	}
}
