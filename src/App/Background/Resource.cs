using Shared;

namespace App.Background
{
    /// <summary>
    /// The texts and keys the import of a lecture content archive (ArchiveImporter) reads.
    /// </summary>
    static class Resource
    {
        public const string empty = "";

        // dialog
        public const string history_select_file_filter = "Zip files (*.zip)|*.zip";
        public const string import_result_title = UiText.CentreIdLabel;
        public const string next_or_yes_text = UiText.RegnoLabel;
        public const string back_to_home_page_text = UiText.ImportButton;
        public const string secondary_input_color = FieldKeys.RegnoKey;   // field name in the regno's validator message
        public const string second_splitline_color = "#D0D0D0";

        // the archive: the encrypted data file and the content folder beside it
        public const string history_data_file = FieldKeys.DataKey;
        public const string history_logs_folder = FieldKeys.ContentKey;
        public const string history_size_file = FieldKeys.FileSizeKey;

        // keys of the decrypted data
        public const string exam_key = FieldKeys.DeviceIdKey;
        public const string candidate_tables_key = FieldKeys.CandidatesKey;
        public const string history = FieldKeys.ClassesKey;
        public const string sizeLimit = FieldKeys.ExpiryDateKey;
        public const string history_name_key = FieldKeys.ContentCodeKey;

        // key of the candidate in the record kept in the local store
        public const string candidateTable = FieldKeys.CandidateKey;

        // messages
        public const string history_read_fail_unzip = UiText.InvalidFileMessage;
        public const string history_read_fail = UiText.InvalidCentreIdMessage;
        public const string history_read_fail_not_current_exam = UiText.ContentNotLicensedMessage;
        public const string history_read_fail_not_have_data = UiText.RegnoNotLicensedMessage;
        public const string history_read_fail_no_rows = UiText.NoValidClassDataMessage;
        public const string history_read_over_traffic = UiText.ContentExpiredMessage;
        public const string history_import_success = UiText.SuccessfulLabel;

        public static string selectFolder()
        {
            return UiText.ImportLectureContentTitle;
        }
    }
}
