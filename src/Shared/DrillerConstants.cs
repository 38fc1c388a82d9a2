/*
 * Holds the string keys, file and folder names, answer type labels and regex patterns shared by
 * the content code. It also has one helper that joins a parent and child path with the separator
 * QuizItem uses for its paths. Most members are compile-time constants. The regex objects and the
 * two string fields at the end are built from StringTable when the type is first used. Several
 * constants share the same text, so editing one does not change its twin.
 */
using System.Text.RegularExpressions;
using App.Strings;

namespace Shared
{
    internal class DrillerConstants
    {
        public const string FieldSeparator = "~~", QueKey = "que", AnswerKey = "ans", SolutionKey = "sol", TopKey = "top", QuestionSetKey = "queset", IdKey = "id", MarkKey = "mrk", GroupKey = "gpn", NodeKey = "node", NodeTextKey = "ntxt", ContentTypeKey = "ct", QuestionNodesKey = "qnodes";

        /// <summary>
        /// Marker that wraps instruction text; the patterns below escape its asterisks so they
        /// match it literally.
        /// </summary>
        public const string InstructionMarker = "*instr*";

        /// <summary>
        /// Lookbehind and lookahead keep the markers out of the match. The alternation with \n and
        /// \r lets the body span lines without Singleline mode. The * is greedy, so with several
        /// marker pairs the match runs from the first marker to the last: in
        /// "*instr*a*instr*b*instr*" it matches "a*instr*b".
        /// </summary>
        public const string InstructionBlockPattern = @"(?<=\*instr\*)(\n|\r|\r\n|.)*(?=\*instr\*)";
        /// <summary>
        /// Matches a marker preceded only by whitespace. Without RegexOptions.Multiline, ^ anchors
        /// to the start of the whole input.
        /// </summary>
        public const string InstructionStartPattern = @"^\s*\*instr\*";
        /// <summary>
        /// Same text as InstructionBlockPattern, but a separate constant, so changing one leaves
        /// the other as it is.
        /// </summary>
        public const string InstructionBodyPattern = @"(?<=\*instr\*)(\n|\r|\r\n|.)*(?=\*instr\*)";
        /// <summary>
        /// Matches a marker together with the whitespace and line breaks around it, so removing its
        /// matches also drops the blank space near the markers.
        /// </summary>
        public const string InstructionMarkerPattern = @"\s*\*instr\*[\s\n\r]*";
        /// <summary>
        /// Captures the text between two "*#" delimiters when it is word characters, a dot, then
        /// word characters, such as "abc.def". The group is optional, so "*#*#" gives an empty
        /// match.
        /// </summary>
        public const string HashTagPattern = @"(?<=\*\#)(\w+\.\w+)?(?=\*\#)";

        /// <summary>
        /// Section names and type names hold the same texts (objective, theory, lecture) but are
        /// separate constants.
        /// </summary>
        public const string ObjectiveSectionName = "objective";
        public const string TheorySectionName = "theory";

        public const string LectureSectionName = "lecture";
        public const string ObjectiveTypeName = "objective";
        public const string TheoryTypeName = "theory";
        public const string LectureTypeName = "lecture";

        public const string
            HomeStateKey = "home_state",
            RawKey = "raw",
            DeployKey = "deploy",
            BreadcrumbArrow = ">",
            BreadcrumbSeparator = " > ",
            MediaFolderName = "media";

        public const string
            ContentFileName = "content.tcs",
            ContentExtension = ".tcs",
            PackageExtension = ".tcp";

        public const string
            DataCacheExtension = ".tdc";

        /// <summary>
        /// Joins two path parts with the StringTable separator that QuizItem.GetFullPath also uses.
        /// A null or empty parent returns the child alone, so "" and "x" give "x".
        /// </summary>
        public static string CombineWithSeparator(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent)) return child;

            return parent + StringTable.GetText293() + child;
        }
        /// <summary>
        /// Same text as MaterialSectionKey below.
        /// </summary>
        public const string MaterialKey = "material";

        public const string IconKey = "icon";

        public const string NameKey = "name";
        public const string DataKey = "data";

        public const string ItemKey = "item";
        public const string CurrentKey = "current";

        public const string TopicKey = "topic";
        public const string SeasonKey = "season";
        public const string SubjectKey = "subject";
        public const string QuestionKey = "question";
        public const string CountKey = "count";

        public const string CompulsoryKey = "compulsory";
        public const string NumberListKey = "number_list";

        public const string DefaultNoQuestionKey = "default_no_question";
        public const string DefaultSeasonIndexKey = "default_season_index";
        public const string CodeKey = "code";
        public const string NoteFileName = "note.tds";
        public const string RevisionKey = "revision";
        public const string QuizKey = "quiz";
        public const string MaxTopicPerQuestionKey = "max_topic_per_question";
        public const string MergeInfoKey = "mergeinfo";
        public const string ItemCountKey = "item_count";
        public const string QuestionCountKey = "question_count";
        public const string TestCountKey = "test_count";
        public const string FileCountKey = "file_count";
        public const string MaterialCountKey = "material_count";
        public const string SubjectCountKey = "subject_count";
        public const string IsObjectiveKey = "is_objective";
        public const string TypeKey = "type";
        public const string DescriptionKey = "Description";
        public const string TagKey = "tag";
        public const string FileKey = "file";
        public const string TestKey = "test";

        public const string VtRoleKey = "vt_role";

        public const string MaterialSectionKey = "material";
        public const string ChecklistKey = "checklist";
        public const string ClassesKey = "classes";


        public const string
            MergeConfigFileName = "mconf.tdl",
            ResourceFolderName = "res",
            DataFolderName = "data",
            MiscFolderName = "misc",
            AdvancedFolderName = "adv",
            AppFolderName = "app",
            CollectionFolderName = "col",
            EmbeddedFolderName = "em";


        public const string
            LemExtension = ".lem";


        public const string
            NoneAnswerType = "NONE",
            ShortTextAnswerType = "SHORT TEXT ANSWER",
            LongTextAnswerType = "LONG TEXT ANSWER",
            ImageAnswerType = "IMAGE",
            VoiceNoteAnswerType = "VOICE NOTE",
            VideoAnswerType = "VIDEO",
            AnyFileAnswerType = "ANY FILE",
            TableAnswerType = "TABLE";


        public const string ContentNameKey = "contentname",
            ContentVersionKey = "contentversion",
            ContentIdKey = "contentid",
            CompanyNameKey = "companyname",
            AuthorIdKey = "authorid",
            RevisionNumberKey = "revision";

        public const string ProjectQuestionCountKey = "questioncount",
            ObjectiveQuestionCountKey = "objective_questioncount",
            TheoryQuestionCountKey = "theory_questioncount";

        public const string ProjectSettingsKey = "project_settings",
            DefaultExamModeKey = "defaultexammode",
            DefaultExamTimeKey = "defaultexamtime",
            EnableExamModeKey = "enableexammode",
            EnableExamTimeKey = "enableexamtime",
            EnableShuffleQuestionKey = "enableshufflequestion",
            EnableShuffleOptionKey = "enableshuffleoption",
            DefaultShuffleQuestionKey = "defaultshufflequestion",
            DefaultShuffleOptionKey = "defaultshuffleoption",
            DefaultExampleUsernameKey = "defaultexampleusername",
            SeasonNameKey = "seasonname";

        public const string SyllabusKey = "syllabus";

        public const string LicensedServerKey = "licensedserver";

        public const int MaxAttemptCount = 3;

        public const string
            BackupSuffix = "_backup",
            BackupContentFileName = "backup_content.out",
            TempExtension = ".tmp",
            CurrentSubjectKey = "__current_subject__";

        /// <summary>
        /// Built once at type initialization from StringTable patterns. MultilinePatternRegex and
        /// MultilineAltRegex use the same pattern and options, so they match identically. These
        /// fields are not readonly, so any assignment replaces the shared instance for every user.
        /// </summary>
        public static System.Text.RegularExpressions.Regex
            MultilinePatternRegex = new Regex(StringTable.GetText653(), RegexOptions.IgnoreCase | RegexOptions.Multiline),
            IgnoreCaseRegex = new Regex(StringTable.GetText654(), RegexOptions.IgnoreCase),
            MultilineAltRegex = new Regex(StringTable.GetText653(), RegexOptions.IgnoreCase | RegexOptions.Multiline),
            MultilineFilterRegex = new Regex(StringTable.GetText655(), RegexOptions.IgnoreCase | RegexOptions.Multiline),
            ReferencedFileRegex = new Regex(StringTable.GetText656()),
            SpecialCharRegex = new Regex(StringTable.GetText657());

        /// <summary>
        /// Read from StringTable at type initialization rather than fixed at compile time like the
        /// constants above.
        /// </summary>
        public static string
            ItemSeparator = StringTable.GetText518(),
            DefaultContentName = StringTable.GetText466();
    }
}
