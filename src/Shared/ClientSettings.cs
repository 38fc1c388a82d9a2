using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using App.Background;
using App.CaptureCrypto;
using Newtonsoft.Json;

namespace Shared
{
    /// <summary>
    /// The client's settings: read from ClientSettings.json beside the program (shipped with it; the exam
    /// server's address is one of them), updated by the settings the exam server sends back with its replies.
    /// </summary>
    static class ClientSettings
    {
        public const string SettingsFileName = "ClientSettings.json";

        const string ServerEndpointKey = "server_endpoint";
        const string UserAccountKey = "user_account";
        const string AccessTokenKey = "access_token";
        const string DataFolderKey = "data_folder";
        const string LogsFolderKey = "logs_folder";
        const string ReportsFolderKey = "reports_folder";

        static readonly Dictionary<string, object> settings = Load();

        public static string DeviceToken = "";
        public static bool IsOnline;
        public static bool IsAdmin;

        public static string ServerEndpoint
        {
            get { return Get(ServerEndpointKey); }
        }

        public static string UserAccount
        {
            get { return Get(UserAccountKey); }
        }

        public static string AccessToken
        {
            get { return Get(AccessTokenKey); }
        }

        public static string DataFolder
        {
            get { return Folder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DataFolderKey); }
        }

        public static string LogsFolder
        {
            get { return Folder(DataFolder, LogsFolderKey); }
        }

        public static string ReportsFolder
        {
            get { return Folder(DataFolder, ReportsFolderKey); }
        }

        static Dictionary<string, object> Load()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file));
        }

        static string Get(string key)
        {
            object value;
            return settings.TryGetValue(key, out value) && value != null ? value.ToString() : "";
        }

        // A relative folder lies in the given one.
        static string Folder(string parent, string key)
        {
            string folder = Path.Combine(parent, Get(key));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static Dictionary<string, object> BuildClientInfo()
        {
            var info = DeviceState.GetInstance().Collect();
            info[FieldKeys.DeviceKey] = GetDisplayName();
            info[FieldKeys.ClientVersionKey] = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return info;
        }

        public static void ApplySettings(Dictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                settings[pair.Key] = pair.Value;
            }
        }

        public static string GetDisplayName()
        {
            return Environment.MachineName;
        }

        // A photo is kept as a file path or as base64 text.
        public static Image LoadPhoto(string photo)
        {
            if (string.IsNullOrEmpty(photo))
            {
                return null;
            }
            try
            {
                return File.Exists(photo) ? Image.FromFile(photo) : ImageExtensions.Base64ToImage(photo);
            }
            catch
            {
                return null;
            }
        }
    }
}
