using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using App.Strings;

namespace App.CaptureCrypto
{
    public static class ChartFactory
    {
        public static Font HeadingFont = new Font(StringTable.GetText40(), 10, System.Drawing.FontStyle.Bold);
        public static Font LabelFont = new Font(StringTable.GetText40(), 10, System.Drawing.FontStyle.Bold);
        public static int ChartWidth = 200;
        public static int ChartHeight = 200;
        public static Padding ChartMargin = new Padding(0, 5, 0, 5);
        public static Color LegendBackColor = Color.White;
        public static Color ChartAreaBackColor = Color.White;
        public static Color SeriesColor = System.Drawing.ColorTranslator.FromHtml(StringTable.GetText41());
        public static Color LegendBorderColor = System.Drawing.ColorTranslator.FromHtml(StringTable.GetText42());

        public static ChartDashStyle BorderDashStyle = ChartDashStyle.Solid;
        public static int LegendBorderWidth = 1;

        public static Chart CreatePieChart(IEnumerable<string> xAxis, IEnumerable<double> yAxis, string textTitle)
        {
            Chart chart = new Chart();
            Series series = new Series();
            ChartArea chartArea = new ChartArea();
            Legend legend = new Legend();

            chart.Width = ChartWidth;
            chart.Height = ChartHeight;
            chart.Margin = ChartMargin;
            chart.Series.Add(series);
            chart.ChartAreas.Add(chartArea);
            chart.Legends.Add(legend);

            chart.Series[0].ChartType = SeriesChartType.Pie;
            chart.Series[0].Points.DataBindXY(xAxis, yAxis);

            chart.Titles.Add(textTitle);
            chart.Titles[0].Font = HeadingFont;
            chart.Series[0].IsValueShownAsLabel = true;
            chart.Legends[0].Enabled = true;
            chart.Legends[0].Font = LabelFont;
            chart.Visible = true;

            return chart;
        }

        public static Chart CreateDoughnutChart(IEnumerable<string> xAxis, IEnumerable<double> yAxis, string textTitle)
        {
            Chart chart = new Chart();
            Series series = new Series();
            ChartArea chartArea = new ChartArea();
            Legend legend = new Legend();

            chart.Width = ChartWidth;
            chart.Height = ChartHeight;
            chart.Margin = ChartMargin;
            chart.Series.Add(series);
            chart.ChartAreas.Add(chartArea);
            chart.Legends.Add(legend);

            chart.Series[0].ChartType = SeriesChartType.Doughnut;
            chart.Series[0].Points.DataBindXY(xAxis, yAxis);

            chart.Titles.Add(textTitle);
            chart.Titles[0].Font = HeadingFont;
            chart.Series[0].IsValueShownAsLabel = true;
            chart.Legends[0].Enabled = true;
            chart.Legends[0].Font = LabelFont;
            chart.Visible = true;

            return chart;
        }

        public static Chart CreateChart(IEnumerable<string> xAxis, IEnumerable<double> yAxis, string textTitle, SeriesChartType chartType, string textXAxis = "", string textYAxis = "")
        {
            Chart chart = new Chart();
            Series series = new Series();
            ChartArea chartArea = new ChartArea();
            Legend legend = new Legend();

            if(chartType == SeriesChartType.Line || chartType == SeriesChartType.Area)
            {
                series.MarkerStyle = MarkerStyle.Circle;
                series.MarkerColor = Color.Orange;
                series.MarkerSize = 8;
                series.MarkerBorderWidth = 2;
                series.MarkerBorderColor = Color.Red;
            }

            series.ChartType = chartType;
            series.Points.DataBindXY(xAxis, yAxis);
            series.ShadowOffset = 1;
            series.ShadowColor = Color.Gray;

            if (chartType == SeriesChartType.Line)
            {
                series.Color = Color.Blue;
            }
            else
            {
                series.Color = SeriesColor;
            }

            series.BorderWidth = 2;

            series.ToolTip = StringTable.GetText35();
            chartArea.BackColor = ChartAreaBackColor;
            chartArea.AxisX.Title = textXAxis;
            chartArea.AxisY.Title = textYAxis;
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisX.MinorGrid.Enabled = false;
            chartArea.AxisY.MajorGrid.Enabled = false;
            chartArea.AxisY.MinorGrid.Enabled = false;
            chartArea.AxisX.TitleFont = LabelFont;
            chartArea.AxisY.TitleFont = LabelFont;

            chart.BackColor = LegendBackColor;
            chart.BorderlineWidth = LegendBorderWidth;
            chart.BorderlineDashStyle = BorderDashStyle;
            chart.BorderlineColor = LegendBorderColor;

            chart.Width = ChartWidth;
            chart.Height = ChartHeight;
            chart.Margin = ChartMargin;
            chart.Titles.Add(textTitle);
            chart.Titles[0].Font = HeadingFont;

            if (chartType.Equals(SeriesChartType.Pie) || chartType.Equals(SeriesChartType.Doughnut) || chartType.Equals(SeriesChartType.Funnel))
            {
                chart.Legends.Add(legend);
                series.IsValueShownAsLabel = true;
                chart.Legends[0].Enabled = true;
                chart.Legends[0].Font = LabelFont;
            }

            chart.Series.Add(series);
            chart.ChartAreas.Add(chartArea);

            chart.GetToolTipText += new EventHandler<ToolTipEventArgs>(HandlerGetToolTipText);

            var menu = new ContextMenu();
            var item1 = new MenuItem { Text = StringTable.GetText36() };
            var item2 = new MenuItem { Text = StringTable.GetText12() };
            var item3 = new MenuItem { Text = StringTable.GetText37() };
            var strip = new ContextMenuStrip();

            item1.Tag = chart;
            item3.Tag = chart;

            item1.Click += new EventHandler(HandlerSaveReport);
            item3.Click += new EventHandler(HandlerToClipboard);

            menu.MenuItems.Add(item1);
            menu.MenuItems.Add(item2);
            menu.MenuItems.Add(item3);

            chart.ContextMenu = menu;

            return chart;
        }

        private static void HandlerToClipboard(object sender, EventArgs e)
        {
            ImageExtensions.SaveControlImage((Chart)((MenuItem)sender).Tag, StringTable.GetText38(), true, true);
        }

        private static void HandlerGetToolTipText(object sender, System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs e)
        {
            if (e.Text == null || e.Text.Trim() == StringTable.GetText0())
            {
                e.Text = StringTable.GetText39();
            }
        }

        private static void HandlerSaveReport(object sender, EventArgs e)
        {
            ((Chart)((MenuItem)sender).Tag).Printing.Print(true);
        }

        private static void HandlerMouseMoveJustForCharts(object sender, MouseEventArgs e)
        {
            Point xy = new Point(e.X, e.Y);
            Chart chart = (Chart)sender;

            chart.ChartAreas[0].CursorX.SetCursorPixelPosition(xy, true);
            chart.ChartAreas[0].CursorY.SetCursorPixelPosition(xy, true);
        }

        private static void HandlerMouseMoveExit(object sender, EventArgs e)
        {
            Point xy = new Point(0, 0);
            Chart chart = (Chart)sender;

            chart.ChartAreas[0].CursorX.SetCursorPixelPosition(xy, false);
            chart.ChartAreas[0].CursorY.SetCursorPixelPosition(xy, false);
        }
    }
}
