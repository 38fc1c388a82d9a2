using System;
using System.Collections.Generic;
using System.IO;
using App.CaptureCrypto;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// A topic of a TopicCollection: its lecture items (files and tests) and the folder their files are kept in.
    /// </summary>
    internal class CatalogItem
    {
        public string Name;

        public List<QuizItem> Items = new List<QuizItem>();

        private int currentIndex;

        private readonly TopicCollection collection;

        public CatalogItem(string name, TopicCollection collection)
        {
            Name = name;
            this.collection = collection;
        }

        public TopicCollection Collection => collection;

        public int ItemCount => Items.Count;

        public int TestCount => Items.FindAll(p => p.IsTestItem()).Count;

        public int MaterialCount => Items.FindAll(p => p.IsFileItem()).Count;

        public string DataFolder => Path.Combine(collection.FolderPath, DrillerConstants.DataFolderName, Name);

        public string ResourceFolder => Path.Combine(collection.FolderPath, DrillerConstants.ResourceFolderName, Name);

        public int CurrentIndex
        {
            get
            {
                UpdateCurrentIndex();
                return currentIndex;
            }
            set
            {
                currentIndex = value;
                UpdateCurrentIndex();
            }
        }

        public QuizItem CurrentItem
        {
            get
            {
                int index = CurrentIndex;
                return index < 0 ? null : Items[index];
            }
            set
            {
                CurrentIndex = Items.IndexOf(value);
            }
        }

        public QuizItem GetCurrentItem()
        {
            return CurrentItem;
        }

        public void UpdateCurrentIndex()
        {
            if (Items.Count == 0)
            {
                currentIndex = -1;
                return;
            }

            currentIndex = Math.Max(0, Math.Min(currentIndex, Items.Count - 1));
        }

        public bool ContainsItem(QuizItem item)
        {
            return Items.Contains(item);
        }

        public bool CanRemoveItem()
        {
            return Items.Count > 1;
        }

        public void RemoveItem(QuizItem item)
        {
            Items.Remove(item);
        }

        public void DetachItem(QuizItem item)
        {
            Items.Remove(item);
            UpdateCurrentIndex();
        }

        // Copies an item's stored (encrypted) file into this topic's data folder under the name its item looks for.
        public void ImportFile(string sourcePath, string filename)
        {
            Directory.CreateDirectory(DataFolder);
            string target = Path.Combine(DataFolder, Path.GetFileNameWithoutExtension(filename) + StringTable.GetText684());
            if (!string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(sourcePath, target, true);
            }
        }

        public bool FromDictionary(Dictionary<string, object> data)
        {
            Items.Clear();
            if (data.ContainsKey(DrillerConstants.ItemKey))
            {
                foreach (var itemData in JsonHelper.GetList<Dictionary<string, object>>(data, DrillerConstants.ItemKey))
                {
                    var item = new QuizItem(itemData[StringTable.GetText506()].ToString(), itemData[StringTable.GetText685()].ToString(),
                        itemData[StringTable.GetText686()].ToString(), this);
                    item.FromDictionary(itemData);
                    Items.Add(item);
                }
            }

            if (data.ContainsKey(DrillerConstants.CurrentKey))
            {
                CurrentIndex = Convert.ToInt32(data[DrillerConstants.CurrentKey]);
            }

            return true;
        }
    }
}
