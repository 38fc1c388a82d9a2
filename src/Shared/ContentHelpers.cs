/*
 * Static string and file utilities: they normalize and uppercase text, build random strings from a
 * fixed character set, copy a directory tree with extension filters, and replace regex-matched
 * file references in text with base64 data read from the referenced files. The copy handles one
 * folder level per call and recurses into each subfolder. Embedding hands each match to a private
 * replacer that reads the file from a given folder. The only shared state is one random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using App.Strings;

namespace Shared
{
    // provides tools for conversion, validation & management of local app data
    static class ContentHelpers
    {
        /// <summary>
        /// Single generator created once in the static constructor and used by every
        /// GenerateRandomString call.
        /// </summary>
        static Random RAND_NUM_GENERATOR;
        static ContentHelpers()
        {
            RAND_NUM_GENERATOR = new Random();
        }

        public static string NormalizeText(string text)
        {
            // Trimming happens before lowercasing and replacement, so edge whitespace never
            // reaches the result. ToLower uses the current culture.
            text = text.Trim().ToLower();
            text = text.Replace(StringTable.GetText34(), StringTable.GetText440());

            return text;
        }

        public static string SanitizeUpperText(string text)
        {
            // Uppercases after trimming, then replaces every regex match with StringTable text 34,
            // the same text NormalizeText searches for. The pattern is compiled anew on each call.
            Regex rex = new Regex(StringTable.GetText651());
            string l_str_code = text.Trim().ToUpper();
            l_str_code = rex.Replace(l_str_code, StringTable.GetText34());
            return l_str_code;
        }

        public static string GenerateRandomString(int length)
        {
            char[] l_list_all_chars = StringTable.GetText652().ToCharArray();

            System.Text.StringBuilder l_builder = new System.Text.StringBuilder();

            int max = l_list_all_chars.Length;


            // A length of zero or less skips the loop and yields an empty string. Each character
            // is picked independently, so repeats are possible.
            for (int i = 0; i < length; i++)
            {
                // Next's upper bound is exclusive, so indexes run from 0 to max-1 and stay inside
                // the array.
                int r_index = RAND_NUM_GENERATOR.Next(0, max);
                l_builder.Append(l_list_all_chars[r_index]);
            }

            return l_builder.ToString();
        }

        public static void CopyDirectoryFiltered(string source, string destination, string[] includeExtensions = null, string[] excludeExtensions = null)
        {
            string[] l_valid_path_endings = new string[] { StringTable.GetText44(), StringTable.GetText14() };

            // Reading the last character requires both paths to be non-empty; an empty path throws
            // here.
            string l_str_src_last_char = source.Substring(source.Length - 1);
            string l_str_dest_last_char = destination.Substring(destination.Length - 1);

            // Appending the separator when the path does not end with one of the two accepted
            // endings lets later lines build child paths by plain concatenation.
            if (!l_valid_path_endings.Contains(l_str_src_last_char))
            {
                source = source + StringTable.GetText44();
            }

            if (!l_valid_path_endings.Contains(l_str_dest_last_char))
            {
                destination = destination + StringTable.GetText44();
            }

            // Only the top level of source is listed here; deeper levels are handled by the
            // recursive call below. The top-level destination is not created here, only its
            // subfolders.
            string[] l_list_files = System.IO.Directory.GetFiles(source);
            string[] l_list_folders = System.IO.Directory.GetDirectories(source);

            foreach (string l_file_src in l_list_files)
            {
                string l_str_extension = System.IO.Path.GetExtension(l_file_src);

                // if filter is empty, or not empty and the extension or folder belongs to the filter, just copy
                if (includeExtensions == null || includeExtensions.Contains(l_str_extension))
                {
                    // Exclusion is checked after inclusion, so an extension listed in both is
                    // skipped. Extensions carry their leading dot and match case-sensitively, so
                    // ".PNG" does not match ".png".
                    if (excludeExtensions == null || !excludeExtensions.Contains(l_str_extension))
                    {
                        System.IO.FileInfo l_fsource = new System.IO.FileInfo(l_file_src);
                        // Existing files in the destination are overwritten.
                        l_fsource.CopyTo(destination + System.IO.Path.GetFileName(l_file_src), true);
                    }
                }
            }

            foreach (string l_folder_src in l_list_folders)
            {
                string l_str_folder_name = System.IO.Path.GetFileName(l_folder_src);
                string l_folder_dest = destination + l_str_folder_name;
                // Each subfolder is created even when none of its files pass the filters, so the
                // copy keeps the full folder tree.
                System.IO.Directory.CreateDirectory(l_folder_dest);
                CopyDirectoryFiltered(l_folder_src + StringTable.GetText44(), l_folder_dest + StringTable.GetText44(), includeExtensions, excludeExtensions);
            }
        }

        public static string EmbedFilesAsBase64(string text, string sourceFolder)
        {
            // Every match is handed to l_image_replacer together with the source folder, and its
            // return value replaces the match.
            Regex rex_img = new Regex(StringTable.GetText573());
            text = rex_img.Replace(text, l_match => l_image_replacer(l_match, sourceFolder));
            return text;
        }

        #region Helpers
        /// <summary>
        /// Builds the replacement for one match: reads the file named by the match from src_dir,
        /// base64-encodes it and wraps the extension between two StringTable fragments. Example:
        /// match "pics/a.png" with src_dir "D" reads "D\a.png" and returns fragment 1064 + "png" +
        /// fragment 1065 + the base64 text.
        /// </summary>
        private static string l_image_replacer(Match x, string src_dir)
        {
            string l_str_path = x.Value;

            //just get the file name without the folder, as the package does not maintain that structure
            string l_file_path = Path.Combine(src_dir, Path.GetFileName(l_str_path));

            string l_content;
            try
            {
                l_content = Convert.ToBase64String(File.ReadAllBytes(l_file_path));
            }
            catch (Exception)
            {
                // Any read failure leaves the original matched text in place, so one unreadable
                // file does not stop the rest of the text being processed.
                return l_str_path;
            }

            return StringTable.GetText1064() + l_file_extension(l_file_path) + StringTable.GetText1065() + l_content;
        }

        static string l_file_extension(string path)
        {
            // Drops the leading dot, so "a.png" gives "png" and a path without an extension gives
            // an empty string.
            return Path.GetExtension(path).TrimStart(new char[] { '.' });
        }
        #endregion
    }
}
