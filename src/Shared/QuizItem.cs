/*
 * Represents one entry inside a CatalogItem topic, either a test or a file, with its metadata, its
 * path within the topic and, for files, an encrypted local copy. The path text is Folder and Name
 * joined by the StringTable separator, and most path helpers split or rewrite that text. File
 * content lives in the topic's data folder, encrypted with the collection key. GetTextContent
 * decrypts text files lazily and caches them, and ToDictionary writes a cached text back before
 * serializing. FromDictionary restores metadata but not Name, Folder or Type, which come from the
 * constructor.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;
using ZenteVia;
using App.CaptureCrypto;
using App.Strings;

namespace Shared
{
    internal class QuizItem
    {
        public const string TestTypeName = "TEST",
            FileTypeName = "FILE";

        /// <summary>
        /// Optional display title; when set, GetSearchKey returns it unchanged instead of the
        /// derived key.
        /// </summary>
        public string CustomTitle = "";

        public string Name { get; set; } = "";
        public string Folder { get; set; } = "";
        public string Type { get; set; } = "";
        public string Category { get; set; } = "";
        public string Label { get; set; } = "";

        public List<string>
            Attachments = new List<string>();

        public LectureFileAttribute LectureFile { get; set; } = new LectureFileAttribute();

        public LectureTestAttribute TestInfo { get; set; } = new LectureTestAttribute();

        public string ItemKind { get; set; } = "";

        /// <summary>
        /// Cached decrypted text for text files. textLoaded says whether the cache is valid, since
        /// an empty string is legal content.
        /// </summary>
        private string textContent = "";
        private CatalogItem parentTopic;
        private bool textLoaded = false;

        public CatalogItem ParentTopic => parentTopic;


        public QuizItem(string name, string folder, string type, CatalogItem topic)
        {
            Name = name;
            Folder = folder;
            Type = type;
            parentTopic = topic;
        }

        /// <summary>
        /// Position by reference in the topic's item list. It is -1 once the item is no longer in
        /// the list, which makes GetDisplayNumber 0.
        /// </summary>
        public int GetIndex() => parentTopic.Items.IndexOf(this);

        public int GetDisplayNumber() => GetIndex() + 1;

        /// <summary>
        /// Folder always comes before the separator, so an empty Folder gives a path that starts
        /// with the separator.
        /// </summary>
        public string GetFullPath() => Folder + StringTable.GetText293() + Name;

        public void SetTestInfo(string subject, string season)
        {
            TestInfo = new LectureTestAttribute();
            TestInfo.Subject = subject;
            TestInfo.Season = season;
        }

        public bool IsTestItem() => Type.Equals(StringTable.GetText681(), StringComparison.OrdinalIgnoreCase);

        public bool IsFileItem() => Type.Equals(StringTable.GetText682(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// For file items the encrypted local copy is deleted before the item leaves the topic; the
        /// topic then recomputes its current index.
        /// </summary>
        public void RemoveFromTopic()
        {
            if (IsFileItem())
            {
                File.Delete(GetLocalFilePath());
            }

            parentTopic.RemoveItem(this);
            parentTopic.UpdateCurrentIndex();
        }


        /// <summary>
        /// Matches the item itself or anything under the given folder path. The exact check ignores
        /// case but the prefix check does not. The separator appended to path keeps "Ab" from
        /// matching path "A".
        /// </summary>
        public bool MatchesPath(string path)
        {
            if (path.Equals(GetFullPath(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return GetFullPath().StartsWith(path + StringTable.GetText293());
        }

        public void ReplacePathSegment(string oldValue, string newValue)
        {
            // Only Folder is rewritten; Name stays unchanged.
            Folder = Helpers.ReplaceFirst(Folder, oldValue, newValue);
        }

        /// <summary>
        /// An item already detached from its topic can always be removed; otherwise the topic
        /// decides.
        /// </summary>
        public bool CanRemove()
        {
            if (!parentTopic.ContainsItem(this))
            {
                return true;
            }

            return parentTopic.CanRemoveItem();
        }

        public List<string> GetPathSegments()
        {
            // The topic name comes first, followed by each non-empty part of the full path, so an
            // empty Folder adds no blank segment.
            List<string> result = new List<string>() { parentTopic.Name };
            result.AddRange(GetFullPath().Split(new string[] { StringTable.GetText293() }, StringSplitOptions.RemoveEmptyEntries));
            return result;
        }

        /// <summary>
        /// Same text as GetSafePath but prefixed with the topic name, so items with equal paths in
        /// different topics get different keys.
        /// </summary>
        public string GetUniqueKey()
        {
            string l_id = GetFullPath();
            l_id = l_id.Replace(StringTable.GetText293(), StringTable.GetText683());
            return parentTopic.Name + StringTable.GetText683() + l_id;
        }

        public string GetSafePath()
        {
            string l_path = GetFullPath();
            l_path = l_path.Replace(StringTable.GetText293(), StringTable.GetText683());
            return l_path;
        }

        public bool IsFirst() => GetIndex() == 0;

        public bool IsLast() => GetIndex() == parentTopic.ItemCount - 1;

        /// <summary>
        /// The local copy lives in the topic's data folder, named after the original file name
        /// without its extension plus a StringTable suffix.
        /// </summary>
        public string GetLocalFilePath() => Path.Combine(parentTopic.DataFolder, Path.GetFileNameWithoutExtension(LectureFile.Filename) + StringTable.GetText684());

        public Dictionary<string, object> ToDictionary(bool compact = false)
        {
            // Serializing has a side effect for text files whose content was loaded or set: the
            // text is encrypted with the collection key and written over the local copy, and
            // FileSize becomes the encrypted file's length.
            if (IsFileItem())
            {
                if (LectureFile.IsText() && textLoaded)
                {
                    // AesEncryptToBase64 yields base64 text, so it is decoded back to raw bytes
                    // before writing.
                    File.WriteAllBytes(GetLocalFilePath(), Convert.FromBase64String(CryptoUtilities.AesEncryptToBase64(textContent, ParentTopic.Collection.EncryptionKey)));
                    var l_info = new FileInfo(GetLocalFilePath());
                    LectureFile.FileSize = l_info.Length;
                }
            }

            // The attribute objects and the attachment list go into the dictionary by reference.
            return new Dictionary<string, object>()
            {
                [StringTable.GetText506()] = Name,
                [StringTable.GetText685()] = Folder,
                [StringTable.GetText686()] = Type,
                [StringTable.GetText687()] = Category,
                [StringTable.GetText688()] = Label,
                [StringTable.GetText689()] = LectureFile,
                [StringTable.GetText690()] = TestInfo,
                [StringTable.GetText691()] = ItemKind,
                [StringTable.GetText692()] = Attachments
            };
        }

        public List<string> GetReferencedFilePaths()
        {

            List<string> result = new List<string>();
            // Non-file and non-text items have no references. For text files the content is taken
            // from the cache, or decrypted first.
            if (!IsFileItem()) return result;
            if (!LectureFile.IsText()) return result;

            string body = GetTextContent();
            MatchCollection matches = DrillerConstants.ReferencedFileRegex.Matches(body);
            string resource = ParentTopic.ResourceFolder;

            foreach (Match l_match in matches)
            {
                // Each match is trimmed and resolved against the topic's resource folder;
                // duplicate matches are kept.
                string l_value = l_match.Value.Trim();
                string l_abs_path = Path.Combine(resource, l_value);
                result.Add(l_abs_path);
            }


            return result;
        }

        public bool FromDictionary(Dictionary<string, object> data)
        {
            // CustomTitle and Attachments are optional. Category, Label and ItemKind must be
            // present, or the indexer throws KeyNotFoundException.
            if (data.ContainsKey(StringTable.GetText533()))
            {
                CustomTitle = data[StringTable.GetText533()].ToString();
            }
            Category = data[StringTable.GetText687()].ToString();
            Label = data[StringTable.GetText688()].ToString();
            LectureFile = JsonHelper.GetValueOrDefault<LectureFileAttribute>(data, StringTable.GetText689());
            TestInfo = JsonHelper.GetValueOrDefault<LectureTestAttribute>(data, StringTable.GetText690());
            ItemKind = data[StringTable.GetText691()].ToString();

            if (data.ContainsKey(StringTable.GetText692()))
            {
                Attachments = JsonHelper.GetList<string>(data, StringTable.GetText692());
            }

            return true;
        }

        /// <summary>
        /// Copies metadata, with LectureFile and TestInfo cloned rather than shared; Name and
        /// Folder stay as the target had them. For file items, the local copy and the cloned file
        /// name are passed to the target topic's ImportFile.
        /// </summary>
        public void CopyTo(QuizItem target)
        {
            target.Type = Type;
            target.Category = Category;
            target.Label = Label;
            target.LectureFile = LectureFile.Clone();
            target.TestInfo = TestInfo.Clone();
            target.ItemKind = ItemKind;

            if (IsFileItem())
            {
                target.ParentTopic.ImportFile(GetLocalFilePath(), target.LectureFile.Filename);
            }

            // The target keeps its own list object; only the entries are replaced.
            target.Attachments.Clear();
            target.Attachments.AddRange(this.Attachments);
        }

        public string GetTextContent()
        {
            if (textLoaded)
            {
                return textContent;
            }

            // Non-file items return an empty string without marking the cache as loaded.
            if (!IsFileItem()) return "";

            textContent = CryptoUtilities.AesDecryptFileToString(GetLocalFilePath(), ParentTopic.Collection.EncryptionKey);
            textLoaded = true;

            return textContent;
        }

        public void SetTextContent(string text)
        {
            // Marks the cache as loaded, so the next ToDictionary writes this text to disk.
            textContent = text;
            textLoaded = true;
        }

        public bool IsFileMissing()
        {
            if (!IsFileItem()) return false;

            return !File.Exists(GetLocalFilePath());
        }

        public void Detach()
        {
            ParentTopic.DetachItem(this);
        }

        public System.IO.Stream OpenStream()
        {
            return CryptoUtilities.AesDecryptFileToStream(GetLocalFilePath(), ParentTopic.Collection.EncryptionKey);
        }


        public string GetTempFilePath(bool create)
        {
            // The temp folder is named after the file name without its extension. Example:
            // "notes.pdf" goes to <temp>\notes\notes.pdf.
            string l_temp_dir = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(LectureFile.Filename));
            string l_temp_path = Path.Combine(l_temp_dir, LectureFile.Filename);

            // With create false the path is returned whether or not the file exists.
            if (!create)
            {
                return l_temp_path;
            }

            // An existing temp file is reused as it is and not decrypted again.
            if (File.Exists(l_temp_path))
            {
                return l_temp_path;
            }

            if (!Directory.Exists(l_temp_dir))
            {
                Directory.CreateDirectory(l_temp_dir);
            }

            CryptoUtilities.AesDecryptFile(GetLocalFilePath(), l_temp_path, this.ParentTopic.Collection.EncryptionKey);

            return l_temp_path;
        }

        public void CleanupTempFile()
        {
            string l_temp_path = GetTempFilePath(false);

            if (File.Exists(l_temp_path))
            {
                try
                {
                    File.Delete(l_temp_path);
                    string l_temp_dir = Path.GetFullPath(Path.GetDirectoryName(l_temp_path));
                    string l_temp_root = Path.GetFullPath(Path.GetTempPath());
                    // The folder is deleted only when it lies strictly below the temp root, so the
                    // temp root itself is never removed. Any error during deletion is ignored.
                    if (l_temp_dir.StartsWith(l_temp_root) && l_temp_dir.Length > l_temp_root.Length)
                    {
                        Directory.Delete(l_temp_dir, true);
                    }
                }
                catch
                {

                }
            }
        }

        public void ExportTo(string destination)
        {

            // Decrypts the local copy straight to destination.
            CryptoUtilities.AesDecryptFile(GetLocalFilePath(), destination, this.ParentTopic.Collection.EncryptionKey);
        }

        public string GetSearchKey()
        {
            if (!string.IsNullOrEmpty(CustomTitle)) return CustomTitle;

            // Lowercased concatenation of topic name, folder and name, with StringTable text 34
            // removed; that is the same text NormalizeText replaces.
            return (this.ParentTopic.Name + this.Folder + this.Name).ToLower().Replace(StringTable.GetText34(), "");
        }

        public string[] GetPathParts()
        {
            return Folder.Split(new string[] { StringTable.GetText293() }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string GetLeafName()
        {
            var l_hierarchy = GetPathParts();

            if (l_hierarchy.Length == 0)
            {
                return "";
            }

            return l_hierarchy[l_hierarchy.Length - 1];
        }

        /// <summary>
        /// Joins all folder parts except the last with separator. Example: parts A, B, C give "A
        /// &gt; B" with the default separator, and one part or none gives an empty string.
        /// GetLeafName returns the part dropped here.
        /// </summary>
        public string GetBreadcrumb(string separator = DrillerConstants.BreadcrumbSeparator)
        {
            var l_hierarchy = GetPathParts();

            if (l_hierarchy.Length <= 1)
            {
                return "";
            }

            string[] l_pp = new string[l_hierarchy.Length - 1];
            Array.Copy(l_hierarchy, l_pp, l_hierarchy.Length - 1);

            return string.Join(separator, l_pp);
        }
    }
}
