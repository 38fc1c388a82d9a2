/*
 * Builds an HTML report of a QuestionBank by string concatenation: BuildReport wraps one table per
 * paper, BuildTable adds a paper's rows and totals line, and BuildRow renders one question with
 * its answers and optional solution. All markup comes from the string table, and the static
 * FontFamily and Spacing are formatted into each table, so changing them affects later calls.
 * SummaryData separately gathers per-section scores, correct counts, times and speeds from a
 * ResultStatus into four value rows plus four formatted totals.
 */
using System.Collections.Generic;
using System.Linq;
using App.CaptureCrypto;
using App.Strings;

namespace Shared{
   class HtmlReportBuilder
    {
        public static string FontFamily { get => fontFamily; set => fontFamily = value; }

        public static int Columns { get => columns; set => columns = value; }
        public static int Rows { get => rows; set => rows = value; }

        public static int Spacing { get => spacing; set => spacing = value; }

        private static string fontFamily = StringTable.GetText66();
        private static int columns = 12;
        private static int rows = 10;
        private static int spacing = 16;

        public static string BuildReport(QuestionBank bank)
        {
            // Papers follow the dictionary's key order, each with no suffix and no extra wrapping;
            // bank.Title() is inserted both before the tables and in the outer document.
            var body = StringTable.GetCachedString704() + bank.Title() + StringTable.GetCachedString705();
            foreach (string key in bank.Papers().Keys)
            {
                body += BuildTable(bank, key, StringTable.GetText0(), false);
            }

            return StringTable.GetCachedString706() + bank.Title() + StringTable.gxw() + body + StringTable.GetCachedString707();
        }

        public static string BuildTable(QuestionBank bank, string key, string suffix = "", bool wrap = false)
        {
            SeasonPaper paper = bank.Papers()[key];
            // Totals are recalculated first, so SubTotal, AnsweredCount and PositiveCount below
            // reflect the current entries.
            paper.RecalculateTotals();
            var table = StringTable.gxv() + paper.Subject + suffix + StringTable.gxw();
            int count = paper.EntryCount();
            int index = 0;
            while (index < count) {
                // Rows are numbered from 1 and each gets the entry count, e.g. the third of 20
                // entries is BuildRow(entry, 3, 20).
                table = table + BuildRow(paper.Entries()[index], index + 1, count);
                index++;
            }

            string subTotal = TimeUtilities.FormatShortSeconds(paper.SubTotal().ToString());
            string cellOpen = StringTable.GetCachedString708();
            string cellSeparator = StringTable.GetCachedString709();

            // Arguments fill the format string by position, with the cell separator repeated
            // between answered count, positive count and formatted subtotal.
            var totals = string.Format(StringTable.GetCachedString710(), cellOpen, cellSeparator, cellSeparator, paper.AnsweredCount(), cellSeparator, cellSeparator, paper.PositiveCount(), cellSeparator, cellSeparator, subTotal);
            table = table + StringTable.GetCachedString711() + totals;
            var result = string.Format(StringTable.GetCachedString712(), Spacing, FontFamily, table);
            // wrap adds an outer layer carrying the bank title; BuildReport passes false because
            // it adds its own document wrapper.
            if (wrap) {
                result = string.Format(StringTable.GetCachedString713(), Spacing, FontFamily, bank.Title(), result);
            }

            return result;
        }

        /// <summary>
        /// Layout depends on OptionCount: more than one gives a lettered option list with expected
        /// and given letters, exactly one shows that option beside the given answer, and zero or
        /// fewer shows CorrectAnswer beside the given answer.
        /// </summary>
        public static string BuildRow(PageStatus entry, int number, int total)
        {
            string row = string.Format(StringTable.GetCachedString714(), number, total);
            row = row + entry.QuestionHtml;
            if (entry.OptionCount > 1) {
                string options = StringTable.GetText0();
                for (int i = 0; i < entry.OptionCount; i++) {
                    options = options + StringTable.GetCachedString715() + entry.Options[i] + StringTable.GetCachedString716();
                }

                row = row + StringTable.GetCachedString717() + options + StringTable.GetCachedString718();
                // Option numbers become letters by adding 64 to the 1-based index, so 1 gives A
                // and 3 gives C; a given option of zero or less keeps the string-table placeholder
                // instead.
                string expected = char.ConvertFromUtf32(64 + entry.CorrectOption());
                string given = StringTable.GetCachedString719();
                if (entry.GivenOption() > 0) {
                    given = char.ConvertFromUtf32(64 + entry.GivenOption());
                }

                row = row + StringTable.GetCachedString720() + expected + StringTable.GetCachedString721() + given + StringTable.GetCachedString722();
            } else if (entry.OptionCount == 1) {
                row = row + StringTable.GetCachedString723() + entry.Options[0] + StringTable.GetCachedString724() + entry.GivenAnswer() + StringTable.GetCachedString722();
            } else {
                row = row + StringTable.GetCachedString725() + entry.CorrectAnswer + StringTable.GetCachedString726() + entry.GivenAnswer() + StringTable.GetCachedString727();
            }

            // The solution block is appended only when HasSolution is true, after whichever answer
            // layout was chosen.
            if (entry.HasSolution()) {
                row = row + StringTable.GetCachedString728() + entry.Solution + StringTable.GetCachedString727();
            }

            return row;
        }
    }
    
    /// <summary>
    /// Holds one label row and one value row per RowNames entry (four), indexed by section
    /// position; the accessors below read those fixed positions.
    /// </summary>
    class SummaryData
    {
        private string[] totals = new string[] { };
        private string[] rowNames = {
            StringTable.gzy(),
            StringTable.GetCachedString729(),
            StringTable.gzt(),
            StringTable.GetCachedString730()
        };
        private List<string[]> rows = new List<string[]>();
        private List<double[]> values = new List<double[]>();

        public string[] Totals { get => totals; set => totals = value; }
        public string[] RowNames { get => rowNames; set => rowNames = value; }
        public List<string[]> Rows { get => rows; set => rows = value; }
        public List<double[]> Values { get => values; set => values = value; }

        public SummaryData(ResultStatus status)
        {
            // Every Rows entry is the same section-name array, and each value row is sized to the
            // section count.
            string[] labels = status.SectionNames().ToArray();
            foreach ( string name in RowNames )
            {
                Rows.Add(labels);
                double[] row = new double[labels.Length];
                Values.Add(row);
            }

            Totals = new string[RowNames.Length];
            int column = 0;
            // Column k holds the k-th summary in key order, lining up with the k-th section name
            // only if both enumerate in the same order; more summaries than section names make the
            // write throw IndexOutOfRangeException.
            foreach (string key in status.PaperSummaries().Keys) {
                PaperSummary summary = status.PaperSummaries()[key];
                Values[0][column] = summary.AdjustedScore();
                Values[1][column] = summary.Positive();
                Values[2][column] = summary.SubTotal();
                Values[3][column] = summary.SpeedPerMinute();
                column++;
            }

            Totals[0] = string.Format(StringTable.GetCachedString731(), status.Score(), status.OutOf());
            Totals[1] = string.Format(StringTable.GetCachedString731(), status.CorrectCount(), status.QuestionCount());
            // TimeSpent is turned into a string by concatenation before being formatted as short
            // seconds.
            Totals[2] = StringTable.GetCachedString732() + TimeUtilities.FormatShortSeconds(status.TimeSpent() + StringTable.GetText0());
            Totals[3] = string.Format(StringTable.GetCachedString733(), status.AnswersPerMinute());
        }

        public double[] Scores() => Values[0];

        public double[] CorrectCounts() => Values[1];

        public double[] Times() => Values[2];

        public double[] Speeds() => Values[3];
        public string ScoreTotal() => Totals[0];
        public string CorrectTotal() => Totals[1];
        public string TimeTotal() => Totals[2];
        public string SpeedTotal() => Totals[3];
    }
}
