using System.Collections.Generic;

namespace App.Background
{
    /// <summary>
    /// A row of class data read from a content archive; it belongs to the candidate of its regno.
    /// </summary>
    class TestHistoryRow
    {
        private Dictionary<string, object> data;

        public TestHistoryRow(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public string GetRegno()
        {
            return data.ContainsKey(FieldKeys.RegnoKey) ? data[FieldKeys.RegnoKey].ToString() : null;
        }

        public Dictionary<string, object> asDictionary()
        {
            return data;
        }
    }
}
