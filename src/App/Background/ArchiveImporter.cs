using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;
using Lib;
using Shared;
using App.CaptureCrypto;
using TestCentre;

namespace App.Background
{
    class ArchiveImporter
    {
        private string extractPath;

        private string title = Resource.empty;

        public ArchiveImporter()
        {
            title = Resource.selectFolder();
        }

        public void ChooseAndImport()
        {
            OpenFileDialog fileSelectDialog = new OpenFileDialog();
            fileSelectDialog.Filter = Resource.history_select_file_filter;
            if (fileSelectDialog.ShowDialog() == DialogResult.OK)
            {

                string zipPath = fileSelectDialog.FileName;

                ModalDialog progressForm = FormFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.MEDIUM);

                progressForm.AppendDisplayView(title);

                TextField nameInput = progressForm.AppendDisplayInput(Resource.import_result_title, 1, Resource.empty, false, Resource.empty, ThemeProvider.CentreIdValidator());
                TextField descriptionInput = progressForm.AppendDisplayInput(Resource.next_or_yes_text, 1, Resource.empty, false, Resource.empty, ColorScheme.FromName(Resource.secondary_input_color, false));

                progressForm.AppendDisplaySplitLine(Resource.second_splitline_color);

                progressForm.AppendDisplayIconButtonLink(Resource.back_to_home_page_text, null, new EventHandler((sender, e) =>
                {
                    if (!progressForm.ValidateInputs())
                    {
                        return;
                    }
                    string seed = nameInput.DisplayText();
                    string regno = descriptionInput.DisplayText();
                    progressForm.CloseDialog();
                    readCandidate(zipPath, seed, regno);
                }), Resource.empty, Resource.empty);


                // The dialog cannot be dismissed, so it closes only when the button is pressed
                // with valid inputs.
                progressForm.MakeaPopup(false);
                progressForm.SetCloseable(false);
                progressForm.ShowDialog();
            }

        }

        private void removeFolder()
        {
            // This can be called more than once per import, so an already deleted or never created
            // folder is skipped.
            if (!string.IsNullOrEmpty(extractPath) && Directory.Exists(extractPath))
            {
                Directory.Delete(extractPath, true);
            }
        }

        private async Task readCandidate(string archivePath, string seed, string regno)
        {
            // Each import extracts into a fresh random temp folder, and removeFolder deletes that
            // folder.
            extractPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(extractPath);

            string busyItem = StatusIndicator.GetInstance().AddItem(title, TestCentre.Properties.Resources.import, ItemAlignment.Center, null);
            bool extracted = await Task.Run(() =>
            {
                try
                {
                    using (ZipFile zip = ZipFile.Read(archivePath))
                    {
                        zip.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            });
            StatusIndicator.GetInstance().RemoveItem(busyItem);

            if (!extracted)
            {
                FormFactory.ShowMessageDialog(Resource.history_read_fail_unzip, title, Resource.empty, null, null);
                return;
            }

            string dataPath = Path.Combine(extractPath, Resource.history_data_file);
            if (!File.Exists(dataPath))
            {
                FormFactory.ShowMessageDialog(Resource.history_read_fail_unzip, title, Resource.empty, null, null);
                return;
            }

            try
            {
                string cipherText = File.ReadAllText(dataPath);
                Dictionary<string, object> jsonData = null;
                // The first dialog input is hashed into the decryption key. A wrong value makes
                // decryption or parsing fail, which reaches the outer catch.
                string plainText = CryptoUtilities.AesDecryptFromBase64(cipherText, HashKey(seed));
                jsonData = JsonConvert.DeserializeObject<Dictionary<string, object>>(plainText);

                // The checks run in this order: current exam, the requested regno, non-empty rows,
                // then expiry. Each rejection deletes the extracted folder before showing its
                // message.
                if (!JsonHelper.GetList<string>(jsonData, Resource.exam_key).Contains(ClientSettings.AccessToken))
                {
                    removeFolder();
                    FormFactory.ShowMessageDialog(Resource.history_read_fail_not_current_exam, title, Resource.empty, null, null);
                    return;
                }

                Dictionary<string, CandidateTable> candidateTables = JsonHelper.GetValueOrDefault<Dictionary<string, CandidateTable>>(jsonData, Resource.candidate_tables_key);
                // The second dialog input must be one of the archive's candidate table keys.
                if (!candidateTables.ContainsKey(regno))
                {
                    removeFolder();
                    FormFactory.ShowMessageDialog(Resource.history_read_fail_not_have_data, title, Resource.empty, null, null);
                    return;
                }

                List<Dictionary<string, object>> originRows = JsonHelper.GetList<Dictionary<string, object>>(jsonData, Resource.history);
                List<TestHistoryRow> candidates = new List<TestHistoryRow>();
                foreach (var row in originRows)
                {
                    candidates.Add(new TestHistoryRow(row));
                }

                if (candidates.Count == 0)
                {
                    removeFolder();
                    FormFactory.ShowMessageDialog(Resource.history_read_fail_no_rows, title, Resource.empty, null, null);
                    return;
                }

                // A value of 0 or less means no expiry. If the key is absent, the lookup throws
                // and the outer catch handles it.
                long expiresAt = Convert.ToInt64(jsonData[Resource.sizeLimit]);
                if (expiresAt > 0 && TimeUtilities.UnixNow() > expiresAt)
                {
                    removeFolder();
                    FormFactory.ShowMessageDialog(Resource.history_read_over_traffic, title, Resource.empty, null, null);
                    return;
                }

                // The busy item is reassigned here so that the outer catch removes this second
                // indicator.
                busyItem = StatusIndicator.GetInstance().AddItem(title, TestCentre.Properties.Resources.import, ItemAlignment.Center, null);
                bool imported = await Task.Run(() =>
                {
                    try
                    {
                        string name = jsonData[Resource.history_name_key].ToString();
                        string destination = Path.Combine(ClientSettings.LogsFolder, name);
                        // The archive supplies the folder name, so a name containing ".." or a
                        // rooted path is refused before anything is copied.
                        if (!IsInsideFolder(ClientSettings.LogsFolder, destination))
                        {
                            return false;
                        }
                        AppUtilities.CopyDirectory(Path.Combine(extractPath, Resource.history_logs_folder), destination);

                        // The size file stores the SHA-1 of the archive's byte length written as
                        // decimal text. For example, a 1048576-byte archive stores
                        // Sha1Hex("1048576").
                        long archiveSize = new FileInfo(archivePath).Length;
                        string sizeHash = CryptoUtilities.Sha1Hex(archiveSize.ToString());
                        File.WriteAllText(Path.Combine(destination, Resource.history_size_file), sizeHash);

                        // Every candidate table is saved, but a history record is written only for
                        // candidates that have rows with a matching regno.
                        foreach (CandidateTable candidateTable in candidateTables.Values)
                        {
                            CandidateRepository.SaveCandidate(candidateTable);
                            List<TestHistoryRow> rows = candidates.Where(row => candidateTable.Regno.Equals(row.GetRegno())).ToList();
                            if (rows.Count != 0)
                            {
                                SaveCandidateTable(candidateTable, rows);
                            }
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    return true;
                });
                removeFolder();
                StatusIndicator.GetInstance().RemoveItem(busyItem);

                // Both a refused destination and a failure during copy or save end here with the
                // no-rows message.
                if (!imported)
                {
                    FormFactory.ShowMessageDialog(Resource.history_read_fail_no_rows, title, Resource.empty, null, null);
                    return;
                }
            }
            catch (Exception)
            {
                removeFolder();
                StatusIndicator.GetInstance().RemoveItem(busyItem);
                FormFactory.ShowMessageDialog(Resource.history_read_fail, title, Resource.empty, null, null);
                return;
            }

            Notifier.ShowNotice(title, Resource.history_import_success, null);
        }

        public static void SaveCandidateTable(CandidateTable candidateTable, List<TestHistoryRow> historyRows)
        {
            Dictionary<string, object> request = new Dictionary<string, object>();
            request[Resource.candidateTable] = candidateTable;

            //Get history rows
            List<Dictionary<string, object>> rowRequestList = new List<Dictionary<string, object>>();
            foreach (var rowItem in historyRows)
            {
                rowRequestList.Add(rowItem.asDictionary());
            }

            request[Resource.history] = rowRequestList;

            LocalStore store = new LocalStore(ClientSettings.ReportsFolder);
            // The store key is the hash of the regno from index 20 on, so the same regno always
            // maps to the same key.
            SaveRequest saveRequest = new SaveRequest(CryptoUtilities.Sha1Hex(candidateTable.Regno).Substring(20), request, 0);


            store.Save(saveRequest);
        }

        /// <summary>
        /// Appending a separator to both paths means a sibling such as "Logs2" does not pass as
        /// inside "Logs", and the length test rejects a path equal to the base itself. For example,
        /// base "C:\Logs" with name "..\x" resolves to "C:\x\" and fails. The comparison ignores
        /// case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A seed shorter than 3 characters makes Substring throw. During import this lands in the
        /// outer catch and shows history_read_fail. The result is the first 32 characters of the
        /// outer hash.
        /// </summary>
        public static string HashKey(string value)
        {
            return CryptoUtilities.Sha1Hex(CryptoUtilities.Sha1Hex(value) + value.Substring(3)).Substring(0, 32);
        }

    }
}
