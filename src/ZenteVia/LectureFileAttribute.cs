/*
 * Describes a lecture file by name, type, extension, size, keywords, duration and page count, and
 * classifies it by type. A static map from type names to extension lists, filled in the static
 * constructor, drives GetFileTypeFromExtension. The Is methods compare the stored FileType or
 * FileExtension. Clone copies every public property by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

namespace ZenteVia
{
    class LectureFileAttribute
    {

        /// <summary>
        /// Open-file dialog filter in which display texts and patterns alternate, separated by |.
        /// </summary>
        public const string FILE_FILTER = @"Lecture Files (*.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip) | *.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip;|Image Files (*.png;*.jpg;*.pneg;*.jpeg;)|*.png;*.jpg;*.pneg;*.jpeg;|Video Files (*.mp4;) | *.mp4; | Audio Files (*.mp3;*.wav;) | *.mp3;*.wav; | Text Files (*.txt;*.html;) | *.txt;*.html; | PDF (*.pdf;) | *.pdf; | Spreadsheet (*.csv;*.xlsx;) | *.csv;*.xlsx; | Zip File (*.zip;) | *.zip;";

        public static string[] IMAGE_EXTENSION = new string[] { ".png", ".jpg", ".pneg", ".jpeg" };
        public static string[] VIDEO_EXTENSION = new string[] { ".mp4" };
        public static string[] AUDIO_EXTENSION = new string[] { ".mp3", ".wav" };
        public static string[] PDF_EXTENSION = new string[] { ".pdf" };
        /// <summary>
        /// Includes ".htm", which IsRichText tells apart from ".html".
        /// </summary>
        public static string[] TEXT_EXTENSION = new string[] { ".txt", ".html", ".htm" };
        public static string[] SHEET_EXTENSION = new string[] { ".csv", ".xlsx" };
        public static string[] ZIP_EXTENSION = new string[] { ".zip" };


        public const int MAX_KEYWORDS = 12;
        public const string IMAGE_TYPE = "IMAGE",
                            PDF_TYPE = "PDF",
                            VIDEO_TYPE = "VIDEO",
                            AUDIO_TYPE = "AUDIO",
                            TEXT_TYPE = "TEXT",
                            SPREADSHEET_TYPE = "SHEET",
                            ZIP_TYPE = "ZIP";


        /// <summary>
        /// The static constructor replaces this initial dictionary with a filled one before any
        /// use.
        /// </summary>
        public static Dictionary<string, string[]> AllExtensionMap = new Dictionary<string, string[]>();

        static LectureFileAttribute()
        {
            AllExtensionMap = new Dictionary<string, string[]>();
            AllExtensionMap[IMAGE_TYPE] = IMAGE_EXTENSION;
            AllExtensionMap[VIDEO_TYPE] = VIDEO_EXTENSION;
            AllExtensionMap[AUDIO_TYPE] = AUDIO_EXTENSION;
            AllExtensionMap[PDF_TYPE] = PDF_EXTENSION;
            AllExtensionMap[TEXT_TYPE] = TEXT_EXTENSION;
            AllExtensionMap[SPREADSHEET_TYPE] = SHEET_EXTENSION;
            AllExtensionMap[ZIP_TYPE] = ZIP_EXTENSION;
        }


        /// <summary>
        /// Linear search over every type's extensions. The extension must include its dot and
        /// matches case-sensitively, so ".png" gives IMAGE while ".PNG" and "png" give an empty
        /// string. No extension appears under two types, so dictionary order does not affect the
        /// result.
        /// </summary>
        public string GetFileTypeFromExtension(string extension)
        {

            foreach (string l_key in AllExtensionMap.Keys)
            {
                if (AllExtensionMap[l_key].Contains(extension))
                {
                    return l_key;
                }
            }

            return "";
        }


        public string Filename { get; set; } = "";
        public string FileType { get; set; } = "";
        public string FileExtension { get; set; } = "";
        public long FileSize { get; set; }
        public string Keywords { get; set; } = "";
        public double Duration { get; set; }
        public int PageCount { get; set; }


        public LectureFileAttribute()
        {
        }

        public bool IsImage()
        {
            // The type checks compare FileType exactly, case included, against the type constants
            // above.
            return this.FileType.Equals(IMAGE_TYPE);
        }

        public bool IsPDF()
        {
            return this.FileType.Equals(PDF_TYPE);
        }

        public bool IsVideo()
        {
            return this.FileType.Equals(VIDEO_TYPE);
        }

        public bool IsMedia()
        {
            return this.IsAudio() || this.IsVideo();
        }

        public bool IsAudio()
        {
            return this.FileType.Equals(AUDIO_TYPE);
        }

        public bool IsText()
        {
            return this.FileType.Equals(TEXT_TYPE);
        }


        /// <summary>
        /// Rich text and HTML are told apart by extension alone, ignoring case, not by FileType.
        /// </summary>
        public bool IsRichText()
        {
            return this.FileExtension.Equals(".htm", StringComparison.OrdinalIgnoreCase);
        }


        public bool IsHTML()
        {
            return this.FileExtension.Equals(".html", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSpreadsheet()
        {
            return this.FileType.Equals(SPREADSHEET_TYPE);
        }

        public bool IsZip()
        {
            return this.FileType.Equals(ZIP_TYPE);
        }


        /// <summary>
        /// Copies every public instance property, so new properties are included without changes
        /// here. All current properties are strings or numbers, so the clone shares nothing mutable
        /// with the original.
        /// </summary>
        public LectureFileAttribute Clone()
        {
            LectureFileAttribute l_clone = new LectureFileAttribute();

            PropertyInfo[] properties = this.GetType().GetProperties(
                    BindingFlags.Public |
                    BindingFlags.Instance |
                    BindingFlags.IgnoreCase);

            foreach (PropertyInfo prop in properties)
            {
                if (prop != null)
                {
                    prop.SetValue(l_clone, prop.GetValue(this));
                }
            }

            return l_clone;
        }
    }
}
