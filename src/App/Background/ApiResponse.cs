using App.Strings;
using Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace App.Background
{
    class ApiResponse
    {
        const String STATUS_KEY = "status";
        const String MESSAGE_KEY = "message";
        const String DATA_KEY = "data";
        const String META_DATA_KEY = "meta_data";

        private bool valStatus;
        private bool valNonNetworkError = true;
        private String valMessage = "";
        private Dictionary<String, Object> valData = new Dictionary<String, object>();

        public ApiResponse(bool status, String message, bool actualFromNetwork = true)
        {
            valStatus = status;
            valMessage = message;
            valNonNetworkError = actualFromNetwork;
            finalizeData();
        }
        public ApiResponse(Dictionary<String, Object> serverResult, bool actualFromNetwork = true)
        {
            try
            {
                valNonNetworkError = actualFromNetwork;
                valStatus = Convert.ToBoolean(serverResult[STATUS_KEY]);
                valMessage = serverResult[MESSAGE_KEY].ToString();
                valData = serverResult;
                if (serverResult.ContainsKey(META_DATA_KEY))
                {
                    Dictionary<string, object> metaData = this.GetDataValue<Dictionary<string, object>>(StringTable.GetCachedString1024());
                    if (metaData != null) ClientSettings.ApplySettings(metaData);
                }
            }
            catch (Exception) { valNonNetworkError = false; valStatus = false; valMessage = "Internal communication error. Please try again."; }
            finalizeData();
        }

        private void finalizeData()
        {
            ClientSettings.IsOnline = valNonNetworkError;
            ServerStatus.GetInstance().RefreshItems();
            DeviceState.GetInstance().Refresh();
        }

        public bool ShouldShowMessage() { return valNonNetworkError; }
        public bool IsSuccess() { return valStatus; }
        public String GetMessage() { return valMessage; }
        public Dictionary<String, Object> GetRawData() { return valData; }
        public Object GetValue(String key, Object defaultVal = null) { if (!valData.ContainsKey(key)) return defaultVal; else return valData[key]; }
        public T GetValueAs<T>(String key)  { try { return valData.ContainsKey(key) ? ((JObject)valData[key]).ToObject<T>() : default(T); } catch { return default(T); } }
        public List<T> GetList<T>(String key)
        { 
            if (!valData.ContainsKey(key)) return null;
            try { JArray jArray = (JArray)valData[key]; var list = new List<T>(); foreach (var jtoken in jArray) list.Add(jtoken.ToObject<T>()); return list; } catch { return new List<T>(); } 
        }

        public bool HasKey(String key)
        {
            return valData.ContainsKey(key);
        }

        public T GetDataValue<T>(String key) 
        { 
            try 
            {
                Dictionary<string, object> metaData = this.GetValueAs<Dictionary<string, object>>(META_DATA_KEY);
                return metaData == null ? default(T) : ((JObject)metaData[key]).ToObject<T>();
            }  catch { return default(T); } 
        }
        public List<T> GetDataList<T>(String key)
        {
            Dictionary<string, object> metaData = this.GetValueAs<Dictionary<string, object>>(META_DATA_KEY);
            if (metaData == null || !metaData.ContainsKey(key)) return null;
            try { JArray jArray = (JArray)metaData[key]; var list = new List<T>(); foreach (var jtoken in jArray) list.Add(jtoken.ToObject<T>()); return list; } catch { return new List<T>(); }
        }
    }

}
