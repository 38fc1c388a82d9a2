using System.Collections.Generic;
using System.IO;
using App.CaptureCrypto;
using Newtonsoft.Json;
using Shared;

namespace App.Background
{
    /// <summary>
    /// A record to keep in a LocalStore: its name, its data and a number kept with it.
    /// </summary>
    class SaveRequest
    {
        public string Key { get; set; }
        public object Value { get; set; }
        public int Tag { get; set; }

        public SaveRequest(string key, Dictionary<string, object> value, int tag)
        {
            Key = key;
            Value = value;
            Tag = tag;
        }

        [JsonConstructor]
        private SaveRequest()
        {
        }

        // The data read back from the store (a JObject).
        public object GetValue()
        {
            return Value;
        }
    }

    /// <summary>
    /// A store of JSON records in a folder, one file a record, found by the record's name.
    /// </summary>
    class LocalStore
    {
        private string folder;

        public LocalStore(string folder)
        {
            this.folder = folder;
        }

        private string pathOf(string key)
        {
            return Path.Combine(folder, CryptoUtilities.Sha1Hex(key) + ".json");
        }

        public void Save(SaveRequest request)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(pathOf(request.Key), JsonConvert.SerializeObject(request));
        }

        public bool Contains(string key)
        {
            return File.Exists(pathOf(key));
        }

        public SaveRequest Get(string key)
        {
            return JsonConvert.DeserializeObject<SaveRequest>(File.ReadAllText(pathOf(key)));
        }

        // Removes the record.
        public void Remove(string key)
        {
            if (Contains(key))
            {
                File.Delete(pathOf(key));
            }
        }
    }

    /// <summary>
    /// The store of the program's own records (saved exam progress and lecture states).
    /// </summary>
    class StoreFactory
    {
        public static LocalStore GetStore()
        {
            return new LocalStore(Path.Combine(ClientSettings.DataFolder, "store"));
        }
    }
}
