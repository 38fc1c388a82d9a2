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
        private ResultStatus test;
        private SummaryData generator;
        public string Title { get; set; } = StringTable.GetText66();
        public int MediumFontSize { get; set; } = 12;
        public int SmallFontSize { get; set; } = 10;
        public int LargeFontSize { get; set; } = 16;
        public ReportBuilder(ResultStatus test, SummaryData generator = null)
        {
            this.test = test;
            if (generator == null)
            {
                generator = new SummaryData(test);
            }
            this.generator = generator;
        }

        public string BuildReport(string heading)
        {
            _ = generator.Values;
            _ = generator.RowNames;
            _ = generator.Headers;
            string cellPadding = Title;
            string divStyle = StringTable.GetCachedString765();
            divStyle = string.Format(divStyle, heading, test.GetName(), DateTime.Now.ToString(StringTable.GetDateTimeFormat()));
            string tableStyle = StringTable.GetCachedString766();
            List<string> headerRows = test.GetSectionNames();
            tableStyle = string.Format(tableStyle, test.GetSubtitle(), string.Join(StringTable.GetListSeparator(), headerRows), test.GetSummaryText());
            string trStyle = StringTable.GetCachedString767();
            string trContent = StringTable.GetText0();
            double[] secondCloseRate = generator.ThirdValues();
            double[] firstCloseRate = generator.FirstValues();
            for (int i = 0; i < headerRows.Count; i++)
            {
                string th = headerRows[i];
                double b1 = firstCloseRate[i];
                double b2 = secondCloseRate[i];
                trContent += string.Format(StringTable.GetCachedString768(), th, b1, TimeUtilities.FormatShortSeconds(b2.ToString()));
            }
            trStyle = string.Format(trStyle, trContent, generator.FirstRowName(), generator.ThirdRowName());
            string html = divStyle + tableStyle + trStyle;
            return html.Replace(StringTable.GetCachedString769(), cellPadding).Replace(StringTable.GetCachedString770(), StringTable.GetCachedString771());
        }

        public string BuildLectureSummary(string version)
        {
            string div = StringTable.GetText0();
            string valueStart = string.Format(StringTable.GetCachedString772(), MediumFontSize, Title);
            string valueFinish = string.Format(StringTable.GetCachedString773(), MediumFontSize, Title);
            PaperSummary dataVersion = test.GetPaperSummaries()[version];
            string tableBuilder = StringTable.GetCachedString774() + valueFinish + StringTable.GetCachedString775() + 
                valueFinish + StringTable.GetCachedString776() + valueFinish + StringTable.GetCachedString777() + 
                valueFinish + StringTable.GetCachedString778();
            int key = 0;
            foreach (string lectureCode in dataVersion.ScoreByName().Keys)
            {
                key++;
                ScoreRecord score = dataVersion.ScoreByName()[lectureCode];
                double firstScore = Math.Round(score.Score(), 0, MidpointRounding.AwayFromZero);
                double bestScore = Math.Round(score.Weight(), 0, MidpointRounding.AwayFromZero);
                int bestNumber = score.Count();
                tableBuilder += string.Format(StringTable.GetCachedString779(), valueStart, key, valueStart, lectureCode, valueStart, firstScore, bestScore, valueStart, bestNumber);
            }
            tableBuilder = StringTable.GetCachedString780() + tableBuilder + StringTable.GetCachedString781();
            div += tableBuilder + StringTable.GetText77();
            div = StringTable.GetCachedString782() + Title + StringTable.GetCachedString783() + div + StringTable.GetCachedString784();
            return div;
        }

        public string BuildMatrixTable()
        {
            List<string> headerRows = test.GetSectionNames();
            string valueStart = string.Format(StringTable.GetCachedString785(), LargeFontSize, Title);
            string valueFinish = string.Format(StringTable.GetCachedString786(), LargeFontSize, Title);
            List<double[]> tableValues = generator.Values;
            string[] headerColumns = generator.RowNames;
            string[] columnWidthIds = generator.Headers;
            string tableBuilder = StringTable.GetText0();
            string tr = string.Format(StringTable.GetCachedString787(), valueFinish);
            foreach (string cv in headerColumns)
            {
                tr += string.Format(StringTable.GetCachedString788(), cv, valueFinish);
            }
            tr = string.Format(StringTable.GetText82(), tr);
            tableBuilder = tr;
            int key = 0;
            foreach (string hr in headerRows)
            {
                string td = string.Format(StringTable.GetCachedString789(), hr, valueStart);
                int ck = 0;
                foreach (string cv in headerColumns)
                {
                    double tv = tableValues[ck][key];
                    string content = tv.ToString();
                    if (cv.ToLower().Contains(StringTable.GetCachedString790()))
                    {
                        content = TimeUtilities.FormatShortSeconds(content);
                    }
                    td += string.Format(StringTable.GetCachedString789(), content, valueStart);
                    ck++;
                }
                tableBuilder += string.Format(StringTable.GetText82(), td);
                key++;
            }
            tr = StringTable.GetCachedString791();
            int cw = 0;
            foreach (string cv in headerColumns)
            {
                tr += string.Format(StringTable.GetCachedString788(), columnWidthIds[cw], valueStart);
                cw++;
            }
            tr = string.Format(StringTable.GetText82(), tr);
            tableBuilder += tr;
            tableBuilder = string.Format(StringTable.GetCachedString792(), tableBuilder);
            return tableBuilder;
        }
    }
}
