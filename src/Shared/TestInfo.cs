using System;
using System.Collections.Generic;
using App.CaptureCrypto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Shared
{
    /// <summary>
    /// The online test a candidate logged into, as the exam server sends it (and as it is saved with the progress).
    /// </summary>
    class TestInfo
    {
        [JsonProperty("code")]
        public string Code { get; set; } = "";
        [JsonProperty("regno")]
        public string Regno { get; set; } = "";
        [JsonProperty("photo")]
        public string Photo { get; set; } = "";
        [JsonProperty("name")]
        public string CandidateName { get; set; } = "";
        [JsonProperty("title")]
        public string ExamTitle { get; set; } = "";
        [JsonProperty("duration")]
        public int Duration { get; set; }
        [JsonProperty("subjects")]
        public Dictionary<string, int> SubjectQuestionMap { get; set; } = new Dictionary<string, int>();

        public void SetProperty(Dictionary<string, object> values)
        {
            Code = Convert.ToString(values["code"]);
            Regno = Convert.ToString(values["regno"]);
            Photo = values.ContainsKey("photo") ? Convert.ToString(values["photo"]) : "";
            CandidateName = Convert.ToString(values["name"]);
            ExamTitle = Convert.ToString(values["title"]);
            Duration = Convert.ToInt32(values["duration"]);
            SubjectQuestionMap = JsonHelper.GetValueOrDefault<Dictionary<string, int>>(values, "subjects") ?? new Dictionary<string, int>();
        }
    }
}
