using App.CaptureCrypto;
using App.Strings;
using Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace App.Background
{
    class ApiClient
    {
        public const String ControlBaseUrl = "http://api.example/ctrl/";
        public const String TestStartUrl = "http://www.app.example/restapi/testcentre/test_start";
        public const String TestSubmitUrl = "http://www.app.example/restapi/testcentre/test_submit";
        public const String TestCaptureUrl = "http://www.app.example/restapi/testcentre/test_capture";

        public const String RefreshRequestPath = "refresh/request";
        public const String TestPreviewPath = "test/preview";
        public const String TestStartPath = "test/start";
        public const String TestBackHomePath = "test/back_home";
        public const String TestLogoutPath = "test/logout";
        public const String TestSubmitPath = "test/submit";
        public const String TestSnapPath = "test/snap";
        public const String CorrectionRecordsPath = "test/correction_records";
        public const String CorrectionDataPath = "test/correction_data";
        public const String LectureStartPath = "lecture/start";
        public const String LectureContentPath = "lecture/content";
        public const String LectureUploadProgressPath = "lecture/upload_progress";
        public const String SettingsUpdatePath = "settings/update";

        public void RequestRefresh(Dictionary<String, Object> data, Action<ApiResponse> completion) { Send(RefreshRequestPath, data, completion); }
        public void PreviewTest(Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Send(TestPreviewPath, data, completion);
        }
        public void StartTest(String regno, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data[StringTable.GetCachedString934()] = regno;
            Send(TestStartPath, data, completion);
        }
        public void SubmitTest(Dictionary<String, Object> data, Action<ApiResponse> completion) { Send(TestSubmitPath, data, completion); }
        public void StartLecture(String lecture_code, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data[StringTable.GetCachedString975()] = lecture_code;
            Send(LectureStartPath, data, completion);
        }
        public void UploadLectureProgress(String regno, Dictionary<String, Object> data, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> postMsg = new Dictionary<String, Object>();
            postMsg[StringTable.GetCachedString975()] = regno;
            postMsg["data"] = data;
            Send(StringTable.GetCachedString1009(), postMsg, completion);
        }
        public void SendCorrectionData(String test_code, Dictionary<String, Object> data, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> postMsg = new Dictionary<String, Object>();
            postMsg[StringTable.GetCachedString975()] = test_code;
            postMsg["data"] = data;
            Send(CorrectionDataPath, postMsg, completion);
        }
        public void SendSnapshots(List<Dictionary<String, Object>> capture, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data["capture"] = capture;
            Send(TestSnapPath, data, completion);
        }
        public void BackHome(Dictionary<String, Object> data, Action<ApiResponse> completion) { Send(StringTable.GetCachedString1013(), data, completion); }
        public void LogOut(Dictionary<String, Object> data, Action<ApiResponse> completion) { Send(StringTable.GetCachedString1014(), data, completion); }
        public void GetCorrectionRecords(String value, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data[StringTable.GetCachedString934()] = value;
            Send(StringTable.GetCachedString1015(), data, completion);
        }
        public void UpdateSettings(Dictionary<String, Object> data, Action<ApiResponse> completion) { Send(StringTable.GetCachedString1016(), data, completion); }
        public void GetLectureContent(String value, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data[StringTable.GetCachedString935()] = value;
            Send(StringTable.GetCachedString1017(), data, completion);
        }
        public void StartTest(String password, String username, bool clearSubmitted, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> getMsg = new Dictionary<String, Object>();
            getMsg[StringTable.GetCachedString934()] = password;
            getMsg["type"] = username;
            getMsg["clear_submitted"] = clearSubmitted;
            Dispatch(TestStartUrl, getMsg, completion);
        }
        public void SubmitTest(Dictionary<String, Object> data, String username, Action<ApiResponse> completion)
        {
            data["type"] = username;
            Dispatch(TestSubmitUrl, data, completion);
        }
        public void SendSnapshots(List<Dictionary<String, Object>> capture, bool pull, String username, Action<ApiResponse> completion)
        {
            Dictionary<String, Object> postMsg = new Dictionary<String, Object>();
            postMsg["capture"] = capture;
            postMsg["pull"] = pull;
            postMsg["type"] = username;
            Dispatch(TestCaptureUrl, postMsg, completion);
        }
        public void Dispatch(String endpoint, Dictionary<String, Object> data, Action<ApiResponse> completion)
        {
            data[StringTable.GetCachedString1024()] = ClientSettings.BuildClientInfo();
            String networkDataDecryptionKey = ComputeSignature();
            string postData = CryptoUtilities.AesEncryptToBase64(Newtonsoft.Json.JsonConvert.SerializeObject(data), networkDataDecryptionKey);
            if (postData == null) postData = "";
            WebHelper.SendWithBody("POST", new Uri(new Uri(ClientSettings.ServerEndpoint), new Uri(endpoint).AbsolutePath).ToString(), postData, generateHeader(), (response) => httpCallCompleted(response, networkDataDecryptionKey, completion), (response) => httpCallError(response, completion));
        }

        public void Send(String endpoint, Dictionary<String, Object> data, Action<ApiResponse> completion)
        {
            data[StringTable.GetCachedString1024()] = ClientSettings.BuildClientInfo();
            String networkDataDecryptionKey = getNetworkDataDecryptionKeywithPresets();
            string postData = CryptoUtilities.AesEncryptToBase64(Newtonsoft.Json.JsonConvert.SerializeObject(data), networkDataDecryptionKey);
            if (postData == null) postData = "";
            string[] pathSegments = endpoint.Split(new char[] { '/' });
            BackgroundTaskRunner.RunThenCallback<OperationResult>(
            new Func<OperationResult>(
                      delegate ()
                      {
                          try
                          {
                              var reply = SyncClient.Create(SyncClient.GetEndpoint(), ClientSettings.GetDisplayName()).Process(true, ClientSettings.UserAccount, pathSegments[0], pathSegments[1], postData);
                              return new OperationResult(true, "", reply);
                          }
                          catch
                          {
                              return new OperationResult(false, "System Server Error", "");
                          }
                      }),
            new Action<OperationResult>(
                  delegate (OperationResult result)
                  {
                      if (result.IsSuccess())
                      {
                          httpCallCompleted((String)result.GetResult(), networkDataDecryptionKey, completion);
                      }
                      else
                      {
                          httpCallError("", completion);
                      }
                  })
            );
        }

        private void httpCallCompleted(String result, String networkDataDecryptionKey, Action<ApiResponse> completion)
        {
            ApiResponse response = new ApiResponse(false, "", false);
            if (result == null) response = new ApiResponse(false, "No response", false);
            else
            {
                try
                {
                    result = CryptoUtilities.AesDecryptFromBase64(result, networkDataDecryptionKey);
                    if (result != null)
                    {
                        response = new ApiResponse(JsonConvert.DeserializeObject<Dictionary<String, Object>>(result), true);
                    }
                    else response = new ApiResponse(false, "No data received from server", false);
                }
                catch
                {
                    response = new ApiResponse(false, "No data received from server", false);
                }
            }
            if (completion != null) completion(response);
        }

        private void httpCallError(String result, Action<ApiResponse> completion)
        {
            ApiResponse response = new ApiResponse(false, "Unable to connect with server", false);
            if (completion != null) completion(response);
        }

        private Dictionary<String, String> generateHeader()
        {
            return new Dictionary<string, string> { { "Authorization", "Bearer " + ClientSettings.UserAccount } };
        }

        private String getNetworkDataDecryptionKeywithPresets()
        {
            String key = ClientSettings.UserAccount;
            return CryptoUtilities.Sha1Hex(key + CryptoUtilities.Sha1Hex(key) + key).Substring(0, 32);
        }

        public String ComputeSignature()
        {
            String key = ClientSettings.UserAccount;
            return StringPermuter.ReverseString(CryptoUtilities.Sha1Hex(StringPermuter.ShuffleByKey(key + key))).Substring(0, 32);
        }

    }
}
