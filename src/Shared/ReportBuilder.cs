/*
 * Produces HTML fragments for a result report by filling StringTable templates with string.Format.
 * The ResultStatus supplies the name, the section list and per-section paper summaries. The
 * SummaryData, built from that status when none is passed, supplies per-section scores, times, a
 * value matrix and totals. Each Build method stands alone and returns a string. Font family and
 * sizes are read at call time, so changing them before a call changes that output.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using App.CaptureCrypto;

namespace Shared
{
    /// <summary>
    /// 學習報告生成器
    /// </summary>
    class ReportBuilder
    {
        public const string PrimaryColor = "#1976D2";
        private ResultStatus status;
        private SummaryData data;
        public string FontFamily { get; set; } = StringTable.GetText66();
        public int MediumFontSize { get; set; } = 12;
        public int SmallFontSize { get; set; } = 10;
        public int LargeFontSize { get; set; } = 16;
        public ReportBuilder(ResultStatus status, SummaryData data = null)
        {
            this.status = status;
            if (data == null)
            {
                // Without explicit data, the figures are derived from the same status that
                // supplies the section names.
                data = new SummaryData(status);
            }
            this.data = data;
        }

        public string BuildReport(string heading)
        {
            string header = StringTable.GetCachedString765();
            header = string.Format(header, heading, status.GetName(), DateTime.Now.ToString(StringTable.GetDateTimeFormat()));
            string summary = StringTable.GetCachedString766();
            List<string> sections = status.GetSectionNames();
            summary = string.Format(summary, status.GetSubtitle(), string.Join(StringTable.GetListSeparator(), sections), status.GetSummaryText());
            string table = StringTable.GetCachedString767();
            string rows = StringTable.GetText0();
            // Scores and times are read by section position, so each array needs at least as many
            // entries as GetSectionNames returns, or the loop throws IndexOutOfRangeException.
            double[] times = data.Times();
            double[] scores = data.Scores();
            for (int i = 0; i < sections.Count; i++)
            {
                string section = sections[i];
                double score = scores[i];
                double time = times[i];
                // The time reaches FormatShortSeconds as a string formatted in the current
                // culture.
                rows += string.Format(StringTable.GetCachedString768(), section, score, TimeUtilities.FormatShortSeconds(time.ToString()));
            }
            table = string.Format(table, rows, data.ScoreTotal(), data.TimeTotal());
            string html = header + summary + table;
            // Placeholders in the combined templates are replaced after the parts are joined, one
            // of them with FontFamily.
            return html.Replace(StringTable.GetCachedString769(), FontFamily).Replace(StringTable.GetCachedString770(), StringTable.GetCachedString771());
        }

        public string BuildLectureSummary(string section)
        {
            string div = StringTable.GetText0();
            string cellOpen = string.Format(StringTable.GetCachedString772(), MediumFontSize, FontFamily);
            string headerOpen = string.Format(StringTable.GetCachedString773(), MediumFontSize, FontFamily);
            // Throws KeyNotFoundException when the section has no paper summary.
            PaperSummary summary = status.GetPaperSummaries()[section];
            string tableBuilder = StringTable.GetCachedString774() + headerOpen + StringTable.GetCachedString775() + 
                headerOpen + StringTable.GetCachedString776() + headerOpen + StringTable.GetCachedString777() + 
                headerOpen + StringTable.GetCachedString778();
            // Rows are numbered from 1 in the key order of the dictionary.
            int number = 0;
            foreach (string topic in summary.ScoreByName().Keys)
            {
                number++;
                ScoreRecord record = summary.ScoreByName()[topic];
                // AwayFromZero rounds 2.5 to 3, where the default banker's rounding would give 2.
                double score = Math.Round(record.Score(), 0, MidpointRounding.AwayFromZero);
                double weight = Math.Round(record.Weight(), 0, MidpointRounding.AwayFromZero);
                int count = record.Count();
                tableBuilder += string.Format(StringTable.GetCachedString779(), cellOpen, number, cellOpen, topic, cellOpen, score, weight, cellOpen, count);
            }
            tableBuilder = StringTable.GetCachedString780() + tableBuilder + StringTable.GetCachedString781();
            div += tableBuilder + StringTable.GetText77();
            div = StringTable.GetCachedString782() + FontFamily + StringTable.GetCachedString783() + div + StringTable.GetCachedString784();
            return div;
        }

        public string BuildMatrixTable()
        {
            List<string> sections = status.GetSectionNames();
            string cellOpen = string.Format(StringTable.GetCachedString785(), LargeFontSize, FontFamily);
            string headerOpen = string.Format(StringTable.GetCachedString786(), LargeFontSize, FontFamily);
            // Values holds one array per column, each indexed by section, which is why it is read
            // as values[valueIndex][sectionIndex]. RowNames supplies the column headings.
            List<double[]> values = data.Values;
            string[] columns = data.RowNames;
            string[] totals = data.Totals;
            string tableBuilder = StringTable.GetText0();
            string row = string.Format(StringTable.GetCachedString787(), headerOpen);
            foreach (string column in columns)
            {
                row += string.Format(StringTable.GetCachedString788(), column, headerOpen);
            }
            row = string.Format(StringTable.GetText82(), row);
            tableBuilder = row;
            int sectionIndex = 0;
            foreach (string section in sections)
            {
                string cells = string.Format(StringTable.GetCachedString789(), section, cellOpen);
                int valueIndex = 0;
                foreach (string column in columns)
                {
                    double value = values[valueIndex][sectionIndex];
                    string content = value.ToString();
                    // A column whose lowercased name contains the table's marker string shows its
                    // value as formatted seconds instead of the raw number.
                    if (column.ToLower().Contains(StringTable.GetCachedString790()))
                    {
                        content = TimeUtilities.FormatShortSeconds(content);
                    }
                    cells += string.Format(StringTable.GetCachedString789(), content, cellOpen);
                    valueIndex++;
                }
                tableBuilder += string.Format(StringTable.GetText82(), cells);
                sectionIndex++;
            }
            row = StringTable.GetCachedString791();
            int totalIndex = 0;
            // The totals row walks the same columns, so Totals needs one entry per column.
            foreach (string column in columns)
            {
                row += string.Format(StringTable.GetCachedString788(), totals[totalIndex], cellOpen);
                totalIndex++;
            }
            row = string.Format(StringTable.GetText82(), row);
            tableBuilder += row;
            tableBuilder = string.Format(StringTable.GetCachedString792(), tableBuilder);
            return tableBuilder;
        }
    }
}
