using System.IO;
using App.CaptureCrypto;

namespace Shared
{
    /// <summary>
    /// The question catalogue of a class's content folder: one encrypted tab file per kind of test
    /// (objective, theory), read into the SubjectTab that lecture tests are drawn from.
    /// </summary>
    class CatalogStore
    {
        public readonly string FolderPath;

        private readonly string encryptionKey;

        public CatalogStore(string folderPath, string encryptionKey)
        {
            FolderPath = folderPath;
            this.encryptionKey = encryptionKey;
        }

        public static string GetTabFileName(string tabName)
        {
            return tabName + DrillerConstants.ContentExtension;
        }

        public SubjectTab LoadTab(string tabName)
        {
            string path = Path.Combine(FolderPath, GetTabFileName(tabName));
            if (!File.Exists(path))
            {
                return null;
            }

            string xml = CryptoUtilities.AesDecryptFromBase64(File.ReadAllText(path), encryptionKey);
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            return new SubjectTab(xml, FolderPath, this, true, tabName);
        }
    }
}
