/*
 * Holds the ordered list of topics in a content folder together with a selected-topic index, and
 * loads them from an encrypted JSON configuration when constructed. The constructor decrypts the
 * file with the given key, deserializes it and passes it to LoadFromDictionary, which rebuilds
 * each CatalogItem with this collection as owner. ClampCurrentIndex keeps the current index in
 * range, and the move and sort methods restore it afterwards so the same topic stays selected.
 * SerializeOrderToJson and ApplyOrderFromJson save and restore each topic's own index plus the
 * collection's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.CaptureCrypto;
using App.Strings;

namespace Shared
{
    internal class TopicCollection
    {
        public string FolderPath;

        /// <summary>
        /// Set only in the constructor; items read it through their topic's collection to encrypt
        /// and decrypt their files.
        /// </summary>
        public readonly string
            EncryptionKey;

        public List<CatalogItem> Topics = new List<CatalogItem>();

        /// <summary>
        /// The backing value can fall out of range after the list changes; the getter clamps it
        /// before returning.
        /// </summary>
        private int currentIndex;
        public int Count => Topics.Count;

        public int CurrentIndex {
            get
            {
                ClampCurrentIndex();
                return currentIndex;
            }

            set
            {
                // Values at or above Count are capped to the last index, which is -1 on an empty
                // list. Negative values are stored as given and become 0 in the getter while
                // topics exist. So SelectTopic with a topic not in the list selects the first one.
                if (value >= Topics.Count)
                {
                    currentIndex = Topics.Count - 1;
                    return;
                }

                currentIndex = value;
            }
        }



        public TopicCollection(string folderPath, string encryptionKey = "")
        {
            FolderPath = folderPath;
            EncryptionKey = encryptionKey;
            // Any failure, such as a missing file, wrong key or bad JSON, is swallowed. The
            // collection keeps whatever topics were loaded so far, which is none when the file
            // cannot be read.
            try
            {
                // The configuration file sits one level below GetConfigFilePath, which is itself a
                // path under FolderPath.
                var l_dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(CryptoUtilities.AesDecryptFromBase64(File.ReadAllText(Path.Combine(GetConfigFilePath(), StringTable.GetText676())), encryptionKey));
                LoadFromDictionary(folderPath, l_dict);
            }
            catch
            {
            }
        }

        /// <summary>
        /// An empty list gives -1, so GetCurrentTopic returns null; otherwise the index is pulled
        /// into 0..Count-1.
        /// </summary>
        public void ClampCurrentIndex()
        {
            if (Topics.Count == 0)
            {
                currentIndex = -1;
                return;
            }

            if (currentIndex < 0)
            {
                currentIndex = 0;
                return;
            }

            if (currentIndex >= Topics.Count)
            {
                currentIndex = Topics.Count - 1;
            }
        }

        public bool ContainsTopic(string name)
        {
            foreach (CatalogItem l_folder in Topics)
            {
                // Names compare without case, so AddTopic rejects "Math" when "math" exists.
                if (l_folder.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public CatalogItem AddTopic(string name)
        {
            if (ContainsTopic(name))
            {
                // Duplicate names return null instead of a topic.
                return null;
            }

            var l_folder = new CatalogItem(name, this);
            Topics.Add(l_folder);
            return l_folder;
        }

        public string GetConfigFilePath()
        {
            return Path.Combine(FolderPath, StringTable.GetText677());
        }

        public List<string> GetTopicNames()
        {
            List<string> result = new List<string>();
            foreach (CatalogItem l_folder in Topics)
            {
                result.Add(l_folder.Name);
            }

            return result;
        }

        public CatalogItem FindTopic(string name)
        {
            foreach (CatalogItem l_topic in Topics)
            {
                if (l_topic.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return l_topic;
                }
            }

            return null;
        }


        public CatalogItem GetCurrentTopic()
        {
            int l_index = CurrentIndex;
            if (l_index < 0)
            {
                return null;
            }
            return Topics[l_index];
        }

        public QuizItem GetCurrentItem()
        {
            CatalogItem l_folder = GetCurrentTopic();

            if (l_folder == null) return null;

            return l_folder.CurrentItem;
        }

        public void RemoveTopic(CatalogItem topic)
        {
            Topics.Remove(topic);
            ClampCurrentIndex();
        }

        public void SelectTopic(CatalogItem topic)
        {
            CurrentIndex = Topics.IndexOf(topic);
        }

        public void MoveTopicBy(CatalogItem topic, int offset)
        {
            // A topic not in the list is ignored. MoveTopicTo checks the target index, so an
            // offset that leaves the list does nothing.
            int l_index = Topics.IndexOf(topic);

            if (l_index < 0)
            {
                return;
            }

            int l_new_index = l_index + offset;

            MoveTopicTo(topic, l_new_index);
        }

        public void MoveTopicTo(CatalogItem topic, int newIndex)
        {

            int l_count = Count;

            if (l_count <= 1)
            {
                return;
            }

            int l_curr_index = Topics.IndexOf(topic);

            if (l_curr_index < 0)
            {
                return;
            }

            // The selected topic is captured before the list changes so the index can follow it.
            // Example: topics A, B, C with B selected; moving A to 2 gives B, C, A and the index
            // becomes 0.
            CatalogItem l_current = GetCurrentTopic();

            // Out-of-range or unchanged targets return before any change.
            if (newIndex < 0 || newIndex >= l_count || newIndex == l_curr_index) return;

            Topics.RemoveAt(l_curr_index);

            Topics.Insert(newIndex, topic);
            if (l_current != null)
            {
                currentIndex = Topics.IndexOf(l_current);
            }
        }

        public void MoveTopicToEnd(CatalogItem topic)
        {
            MoveTopicTo(topic, Count - 1);
        }

        public void SortTopics(bool ascending)
        {
            // String.CompareTo uses the current culture; descending order swaps the operands.
            System.Comparison<CatalogItem> comparer = (x, y) =>
            {
                if (ascending)
                {
                    return x.Name.CompareTo(y.Name);
                }
                return y.Name.CompareTo(x.Name);
            };

            // As in MoveTopicTo, the selection follows the topic rather than the position after
            // sorting.
            var l_current = GetCurrentTopic();
            Topics.Sort(comparer);
            if (l_current != null)
            {
                currentIndex = Topics.IndexOf(l_current);
            }
        }

        public void ForEachTopic(Action<CatalogItem> action)
        {
            foreach (var l_folder in Topics)
            {
                // A null action is skipped for every topic rather than throwing.
                action?.Invoke(l_folder);
            }
        }


        public int GetTotalItemCount()
        {
            int l_total = 0;
            foreach (CatalogItem l_folder in Topics)
            {
                l_total += l_folder.ItemCount;
            }

            return l_total;
        }

        public int GetTotalTestCount()
        {
            int l_total = 0;
            foreach (CatalogItem l_folder in Topics)
            {
                l_total += l_folder.TestCount;
            }

            return l_total;
        }

        public int GetTotalMaterialCount()
        {
            int l_total = 0;
            foreach (CatalogItem l_folder in Topics)
            {
                l_total += l_folder.MaterialCount;
            }

            return l_total;
        }


        public bool LoadFromDictionary(string folderPath, Dictionary<string, object> data)
        {
            FolderPath = folderPath;

            // Topics are cleared first, so a failure partway through keeps only the topics read
            // before it and returns false.
            Topics.Clear();

            try
            {
                // A count of zero or less skips the topic list entirely, even if one is present.
                int l_count = Convert.ToInt32(data[StringTable.GetText678()]);
                if (l_count > 0)
                {
                    List<Dictionary<string, object>> l_folder_data =
                        JsonHelper.GetList<Dictionary<string, object>>(data, StringTable.GetText679());

                    foreach (var l_data in l_folder_data)
                    {
                        // Each topic is created with this collection as owner and named from the
                        // same key QuizItem uses for Name, then fills itself from its own
                        // dictionary.
                        CatalogItem l_folder = new CatalogItem(l_data[StringTable.GetText506()].ToString(), this);
                        l_folder.FromDictionary(l_data);
                        Topics.Add(l_folder);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        public string SerializeOrderToJson()
        {
            Dictionary<string, string> l_dict = new Dictionary<string, string>();

            foreach (var item in Topics)
            {
                // Keys are topic names, so each entry records that topic's own current index.
                l_dict[item.Name] = item.CurrentIndex.ToString();
            }

            // The collection's index is stored under one extra key alongside the topic names.
            l_dict[StringTable.GetText680()] = CurrentIndex.ToString();

            return Newtonsoft.Json.JsonConvert.SerializeObject(l_dict);
        }

        public void ApplyOrderFromJson(string json)
        {
            try
            {
                // An empty string or a null result returns early, and any exception is swallowed.
                // Topics missing from the JSON, or with non-numeric values, keep their index.
                if (string.IsNullOrEmpty(json)) return;

                Dictionary<string, string> l_dict =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

                if (l_dict == null) return;

                foreach (var item in Topics)
                {
                    if (l_dict.ContainsKey(item.Name))
                    {
                        if (int.TryParse(l_dict[item.Name], out int l_index))
                        {
                            item.CurrentIndex = l_index;
                        }
                    }
                }

                if (l_dict.ContainsKey(StringTable.GetText680()))
                {
                    if (int.TryParse(l_dict[StringTable.GetText680()], out int l_index))
                    {
                        // Goes through the setter, so a stored index beyond the last topic is
                        // capped.
                        CurrentIndex = l_index;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
