/*
 * Builds and restyles a WinForms chart. One of the two PlotCategories overloads, for numeric or
 * text X values, creates a fresh Chart through BuildChart, and BuildChart ends in
 * ApplyChartSettings, which sizes and styles the chart, docks it into the host, and attaches a
 * tooltip handler and a context menu. AddRangeSeries, AddXYSeries and AddCategorySeries then add
 * more series to the first chart area, and SetAxisInterval keeps a running X range and interval
 * across those calls. The context menu prints, saves, pops the chart out into its own window
 * through CloneChart, or opens edit dialogs. Each edit setter changes the live chart and also
 * writes the value back into the matching public field, so later charts and clones pick it up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using App.Strings;

namespace App.CaptureCrypto
{
    /// <summary>
    /// Unified chart data display for DataVisualization.Charting Chart class
    /// </summary>
    public class ChartBuilder
    {
        /// <summary>
        /// Host control that receives the chart. ApplyChartSettings clears it and adds
        /// ChartControl, so it must be set before BuildChart or ApplyChartSettings runs.
        /// </summary>
        Control container;
        /// <summary>
        /// Replaced with a new Chart on every BuildChart call and in CloneChart, so a caller
        /// holding an old reference keeps a detached chart.
        /// </summary>
        public Chart ChartControl = new Chart();
        public int ChartWidth = 500;
        public int ChartHeight = 300;
        public DockStyle ChartDock = DockStyle.Fill;
        public Padding ChartMargin = new Padding(0, 5, 0, 5);
        public Color BackgroundColor = Color.White;
        /// <summary>
        /// Border color is parsed as an HTML color string from the string table.
        /// </summary>
        public Color BorderColor = ColorTranslator.FromHtml(StringTable.GetText347());
        public ChartDashStyle BorderDashStyle = ChartDashStyle.Solid;
        public int BorderWidth = 5;
        public Font TitleFont = new Font(StringTable.GetText66(), 11, FontStyle.Regular);
        public Color ChartAreaBackColor = Color.White;
        public Color ForeColor = Color.Black;
        public Color GridColor = Color.Black;
        public Font XTitleFont = new Font(StringTable.GetText66(), 10, FontStyle.Regular);
        public Font YTitleFont = new Font(StringTable.GetText66(), 10, FontStyle.Regular);
        public bool ShowMajorGridX = true;
        public bool ShowMajorGridY = true;
        public bool ShowMinorGridX;
        public bool ShowMinorGridY;
        /// <summary>
        /// lastInterval, lastMinX and lastMaxX carry state between SetAxisInterval calls on one
        /// chart. BuildChart resets all three to zero, so a fresh chart starts with no prior range
        /// or interval.
        /// </summary>
        public double lastInterval;
        public int RoundingDigits = 4;
        public double lastMinX;
        public double lastMaxX;
        /// <summary>
        /// Static, so changing it affects the X interval of every ChartBuilder instance.
        /// SetAxisInterval divides the X span by this value, giving about ten labelled steps.
        /// </summary>
        public static double AxisIntervalDivisor = 10;
        /// <summary>
        /// Passed to Helpers.RoundSignificant as its second argument when rounding a numeric X
        /// interval.
        /// </summary>
        public static int MaxIntervalStep = 2;
        public int SeriesBorderWidth = 2;
        public int ShadowOffset = 1;
        public Color ShadowColor = Color.Gray;
        public Color SeriesColor = Color.Blue;
        public Color MarkerColor = Color.Orange;
        public Color MarkerBorderColor = Color.Red;
        public MarkerStyle MarkerStyle = MarkerStyle.Circle;
        public Font LegendFont = new Font(StringTable.GetText66(), 9, FontStyle.Bold);
        public bool LegendEnabled = true;

        /// <summary>
        /// Rebuilt on each ApplyChartSettings call and attached as the chart's context menu.
        /// </summary>
        public ContextMenuStrip MenuStrip;

        public ChartBuilder() { }

        /// <summary>
        /// Numeric-X entry point. It stores the host and plot arguments, then builds a fresh chart
        /// holding one series.
        /// </summary>
        public void PlotCategories(Control host, IEnumerable<double> xValues, IEnumerable<double> yValues, SeriesChartType type, string title = "Chart", string xTitle = "x", string yTitle = "Frequency", string legendText = "", bool showMarkers = true, bool showInLegend = true, bool areaFlag = false, ChartDashStyle dashStyle = ChartDashStyle.Solid)
        {
            // Assigned before BuildChart because ApplyChartSettings, called inside BuildChart,
            // uses container.
            container = host;
            values = yValues;
            chartType = type;
            chartTitle = title;
            xAxisTitle = xTitle;
            yAxisTitle = yTitle;

            // Creates a new ChartControl, so any series added earlier through the Add methods are
            // dropped.
            BuildChart(xValues, yValues, type, title, xTitle, yTitle, legendText, showMarkers, showInLegend, areaFlag, dashStyle);
            // Leaves the newly built chart as the host's only child control.
            container.Controls.Clear();
            container.Controls.Add(ChartControl);
        }

        //string categorised X series
        public void PlotCategories(Control host, IEnumerable<string> xValues, IEnumerable<double> yValues, SeriesChartType type, string title = "Chart", string xTitle = "x", string yTitle = "Frequency", string legendText = "", bool showMarkers = true, bool showInLegend = true, bool areaFlag = false, ChartDashStyle dashStyle = ChartDashStyle.Solid)
        {
            container = host;
            categories = xValues;
            values = yValues;
            chartType = type;
            chartTitle = title;
            xAxisTitle = xTitle;
            yAxisTitle = yTitle;
            showMarkers = showMarkers;

            BuildChart(xValues, yValues, type, title, xTitle, yTitle, legendText, showMarkers, showInLegend, areaFlag, dashStyle);
            container.Controls.Clear();
            container.Controls.Add(ChartControl);
        }

        /// <summary>
        /// Record the last plotted data, type and titles. The title fields are also kept in step by
        /// the setters below.
        /// </summary>
        IEnumerable<string> categories;
        IEnumerable<double> values;
        SeriesChartType chartType;

        string chartTitle;
        string xAxisTitle;
        string yAxisTitle;

        bool markersShown;

        /// <summary>
        /// Each setter below writes to the first title or first chart area and mirrors the value
        /// into its field. Calling one before a chart has been built fails, because those
        /// collections are still empty.
        /// </summary>
        void SetTitle(string text)
        {
            ChartControl.Titles[0].Text = text;
            chartTitle = text;
        }

        void SetTitleFont(Font font) 
        {
            ChartControl.Titles[0].Font = font;
            TitleFont = font;
        }

        void SetXAxisTitle(string text)
        {
            ChartControl.ChartAreas[0].AxisX.Title = text;
            xAxisTitle = text;
        }

        void SetXAxisTitleFont(Font font)
        {
            ChartControl.ChartAreas[0].AxisX.TitleFont = font;
            XTitleFont = font;
        }

        void SetYAxisTitle(string text)
        {
            ChartControl.ChartAreas[0].AxisY.Title = text;
            yAxisTitle = text;
        }

        void SetYAxisTitleFont(Font font)
        {
            ChartControl.ChartAreas[0].AxisY.TitleFont = font;
            YTitleFont = font;
        }

        /// <summary>
        /// Covers axis titles, axis labels, axis lines and the main title. InterlacedColor is
        /// changed by SetGridColor instead, although CreateChartArea first sets it from ForeColor.
        /// </summary>
        void SetForeColor(Color color)
        {
            ChartControl.ChartAreas[0].AxisX.TitleForeColor = color;
            ChartControl.ChartAreas[0].AxisY.TitleForeColor = color;
            ChartControl.ChartAreas[0].AxisX.LabelStyle.ForeColor = color;
            ChartControl.ChartAreas[0].AxisY.LabelStyle.ForeColor = color;
            ChartControl.ChartAreas[0].AxisX.LineColor = color;
            ChartControl.ChartAreas[0].AxisY.LineColor = color;
            ChartControl.Titles[0].ForeColor = color;
            ForeColor = color;
        }

        /// <summary>
        /// Applies one color to minor and major gridlines, tick marks and interlaced bands on both
        /// axes.
        /// </summary>
        void SetGridColor(Color color)
        {
            ChartControl.ChartAreas[0].AxisX.MinorGrid.LineColor = color;
            ChartControl.ChartAreas[0].AxisX.MajorGrid.LineColor = color;
            ChartControl.ChartAreas[0].AxisY.MinorGrid.LineColor = color;
            ChartControl.ChartAreas[0].AxisY.MajorGrid.LineColor = color;
            ChartControl.ChartAreas[0].AxisX.MinorTickMark.LineColor = color;
            ChartControl.ChartAreas[0].AxisX.MajorTickMark.LineColor = color;
            ChartControl.ChartAreas[0].AxisY.MinorTickMark.LineColor = color;
            ChartControl.ChartAreas[0].AxisY.MajorTickMark.LineColor = color;
            ChartControl.ChartAreas[0].AxisX.InterlacedColor = color;
            ChartControl.ChartAreas[0].AxisY.InterlacedColor = color;
            GridColor = color;
        }

        /// <summary>
        /// Recolors every series now on the chart. New series from the Add methods still use the
        /// color passed to them or the next palette color.
        /// </summary>
        void SetSeriesColor(Color color)
        {
            for (int i = 0, count = ChartControl.Series.Count; i < count; i++)
            {
                ChartControl.Series[i].Color = color;
            }
            SeriesColor = color;
        }

        /// <summary>
        /// Sets both the outer chart and the plot area, keeping BackgroundColor and
        /// ChartAreaBackColor equal afterwards.
        /// </summary>
        void SetBackgroundColor(Color color)
        {
            ChartControl.BackColor = color;
            ChartControl.ChartAreas[0].BackColor = color;
            BackgroundColor = color;
            ChartAreaBackColor = color;
        }

        /// <summary>
        /// The grid setters are driven by the checkboxes in OnGridDialogConfirmed.
        /// </summary>
        void SetMinorGridX(bool enabled)
        {
            ChartControl.ChartAreas[0].AxisX.MinorGrid.Enabled = enabled;
            ShowMinorGridX = enabled;
        }

        void SetMajorGridX(bool enabled)
        {
            ChartControl.ChartAreas[0].AxisX.MajorGrid.Enabled = enabled;
            ShowMajorGridX = enabled;
        }

        void SetMinorGridY(bool enabled)
        {
            ChartControl.ChartAreas[0].AxisY.MinorGrid.Enabled = enabled;
            ShowMinorGridY = enabled;
        }
        
        void SetMajorGridY(bool enabled)
        {
            ChartControl.ChartAreas[0].AxisY.MajorGrid.Enabled = enabled;
            ShowMajorGridY = enabled;
        }

        /// <summary>
        /// Driven by the first checkbox in the legend dialog.
        /// </summary>
        void SetLegendEnabled(bool enabled)
        {
            ChartControl.Legends[0].Enabled = enabled;
            LegendEnabled = enabled;
        }

        //chart histogram/spectrogram type - categorised as bars or lines
        public void AddRangeSeries(IEnumerable<double[]> xSets, IEnumerable<double[]> ySets, double rangeBottom, SeriesChartType type = SeriesChartType.Range, string legendText = "", bool showMarkers = true, bool showInLegend = true, Color? color = null, int borderWidth = 2, int shadowOffset = 1, ChartDashStyle dashStyle = ChartDashStyle.Solid, int alpha = 127)
        {
            //alternating series colors
            Color seriesColor = color ?? NextPaletteColor();

            // The color is chosen once before the loop, so every X/Y pair in one call shares a
            // color. ySets needs at least as many arrays as xSets, and each xs must be non-empty,
            // because Min and Max throw on an empty sequence.
            for (int i = 0, count = xSets.Count(); i < count; i++)
            {
                // ElementAt re-walks the sequences on every iteration, so the arrays at matching
                // positions are paired.
                double[] xs = xSets.ElementAt(i);
                double[] ys = ySets.ElementAt(i);

                //series
                Series series = CreateSeries(xs, ys, type, legendText, showMarkers, showInLegend, seriesColor, dashStyle, rangeBottom);
                // Overrides the SeriesBorderWidth and ShadowOffset defaults that CreateSeries
                // applied.
                series.BorderWidth = borderWidth;
                series.ShadowOffset = shadowOffset;
                // The following SetAxisInterval call widens the shared X axis to cover this
                // array's range as well as earlier ones.
                ChartControl.Series.Add(series);

                //chart area
                SetAxisInterval(ChartControl.ChartAreas[0], xs.Count(), true, xs.Min(), xs.Max());
            }
        }

        //general chart method - bars or lines
        public void AddXYSeries(IEnumerable<double> xValues, IEnumerable<double> yValues, SeriesChartType type, string legendText = "", bool showMarkers = true, bool showInLegend = true, Color? color = null, int borderWidth = 2, int shadowOffset = 1, ChartDashStyle dashStyle = ChartDashStyle.Solid, double? rangeBottom = null, int alpha = 127)
        {
            //series
            Color seriesColor = color ?? NextPaletteColor();

            // A solid style is passed here and then replaced by dashStyle a few lines down. A
            // non-null rangeBottom switches CreateSeries to two-value range points.
            Series series = CreateSeries(xValues, yValues, type, legendText, showMarkers, showInLegend, seriesColor, ChartDashStyle.Solid, rangeBottom, alpha);
            // Border width and shadow passed by the caller replace the class defaults set inside
            // CreateSeries.
            series.BorderWidth = borderWidth;
            series.ShadowOffset = shadowOffset;
            series.BorderDashStyle = dashStyle;
            // xValues must be non-empty, because the axis update that follows calls Min and Max on
            // it.
            ChartControl.Series.Add(series);

            //chart area
            SetAxisInterval(ChartControl.ChartAreas[0], xValues.Count(), true, xValues.Min(), xValues.Max());
        }

        //categorised X series
        public void AddCategorySeries(IEnumerable<string> xValues, IEnumerable<double> yValues, SeriesChartType type, string legendText = "", bool showMarkers = true, bool showInLegend = true, Color? color = null, int alpha = 127)
        {
            //alternating series colors
            Color seriesColor = color ?? NextPaletteColor();

            //series
            Series series = CreateSeries(xValues, yValues, type, legendText, showMarkers, showInLegend, seriesColor);
            // For category data the axis update uses only the point count. The interval can still
            // only grow, because SetAxisInterval keeps the larger of this and the previous one.
            ChartControl.Series.Add(series);

            //chart area
            SetAxisInterval(ChartControl.ChartAreas[0], xValues.Count(), false, 0, 0);
        }

        /// <summary>
        /// Pushes the public styling fields onto ChartControl and places it in the container. Each
        /// call also subscribes the tooltip handler again and builds a new context menu.
        /// </summary>
        public void ApplyChartSettings()
        {
            ChartControl.BackColor = BackgroundColor;
            ChartControl.BorderlineWidth = BorderWidth;
            ChartControl.BorderlineDashStyle = BorderDashStyle;
            ChartControl.BorderlineColor = BorderColor;
            ChartControl.Width = ChartWidth;
            ChartControl.Height = ChartHeight;
            ChartControl.Margin = ChartMargin;

            // Removes whatever the host held before, including an earlier chart.
            container.Controls.Clear();
            container.Controls.Add(ChartControl);

            ChartControl.Dock = ChartDock;

            ChartControl.Palette = ChartColorPalette.BrightPastel;

            // Empty series tooltips are filled in by OnToolTipShowing.
            ChartControl.GetToolTipText += OnToolTipShowing;

            //print, save image and view menu items
            MenuStrip = new ContextMenuStrip();
            // Seven top-level entries. OnMenuItemClicked tells them apart by their lower-cased
            // text, not by position.
            MenuStrip.Items.Add(StringTable.GetText36());
            MenuStrip.Items.Add(StringTable.GetText12());
            MenuStrip.Items.Add(StringTable.GetText37());
            MenuStrip.Items.Add(StringTable.GetText12());
            MenuStrip.Items.Add(StringTable.GetText305());
            MenuStrip.Items.Add(StringTable.GetText12());
            MenuStrip.Items.Add(StringTable.GetText306());

            //edit menu items
            ToolStripMenuItem editItem = MenuStrip.Items[6] as ToolStripMenuItem;
            // The order of these nine entries matters: OnEditMenuItemClicked identifies the
            // clicked entry by comparing its text with DropDownItems[0] through [8].
            editItem.DropDownItems.Add(StringTable.GetText307());
            editItem.DropDownItems.Add(StringTable.GetText308());
            editItem.DropDownItems.Add(StringTable.GetText309());
            editItem.DropDownItems.Add(StringTable.GetText310());
            editItem.DropDownItems.Add(StringTable.GetText311());
            editItem.DropDownItems.Add(StringTable.GetText312());
            editItem.DropDownItems.Add(StringTable.GetText313());
            editItem.DropDownItems.Add(StringTable.GetText314());
            editItem.DropDownItems.Add(StringTable.GetText315());
            // The drop-down's own click event is handled separately from the strip's ItemClicked,
            // so edit entries go to OnEditMenuItemClicked.
            editItem.DropDownItemClicked += OnEditMenuItemClicked;

            // Print, save and pop-out requests are routed through OnMenuItemClicked.
            MenuStrip.ItemClicked += OnMenuItemClicked;
            ChartControl.ContextMenuStrip = MenuStrip;
        }

        #region PRIVATE
        /// <summary>
        /// Shared by both PlotCategories overloads. It builds one series, one area, one legend and
        /// one title, then applies the base settings, which need container already set.
        /// </summary>
        Chart BuildChart(IEnumerable<double> xValues, IEnumerable<double> yValues, SeriesChartType type, string title = "Chart", string xTitle = "x", string yTitle = "Frequency", string legendText = "", bool showMarkers = true, bool showInLegend = true, bool areaFlag = false, ChartDashStyle dashStyle = ChartDashStyle.Solid)
        {
            // A new Chart is created so no series, areas or titles from a previous plot remain.
            ChartControl = new Chart();
            // Clears the running axis state; otherwise the new chart's interval could never drop
            // below the old chart's.
            lastInterval = lastMinX = lastMaxX = 0;

            //series, area and legend
            Series series = CreateSeries(xValues, yValues, type, legendText, showMarkers, showInLegend, null, dashStyle);
            // xValues is enumerated several times here and must be non-empty for Min and Max.
            // Passing true makes the interval depend on the X span, not the point count.
            ChartArea area = CreateChartArea(xValues.Count(), xTitle, yTitle, areaFlag, true, xValues.Min(), xValues.Max());
            Legend legend = CreateLegend();

            //configure
            ChartControl.Titles.Add(title);
            // The title is added on the line above, so Titles[0] exists before it is styled here.
            ChartControl.Titles[0].Font = TitleFont;
            ChartControl.Titles[0].ForeColor = ForeColor;
            ChartControl.Series.Add(series);
            ChartControl.ChartAreas.Add(area);
            ChartControl.Legends.Add(legend);

            //base settings
            ApplyChartSettings();

            // The same chart is also reachable through ChartControl and has already been added to
            // the host.
            return ChartControl;
        }

        //categorised X series
        Chart BuildChart(IEnumerable<string> xValues, IEnumerable<double> yValues, SeriesChartType type, string title = "Chart", string xTitle = "x", string yTitle = "Frequency", string legendText = "", bool showMarkers = true, bool showInLegend = true, bool areaFlag = false, ChartDashStyle dashStyle = ChartDashStyle.Solid)
        {
            // Same steps as the numeric overload, with a fresh chart and reset axis state.
            ChartControl = new Chart();
            lastInterval = lastMinX = lastMaxX = 0;

            //series, area and legend
            Series series = CreateSeries(xValues, yValues, type, legendText, showMarkers, showInLegend, null, dashStyle);
            // Text X values have no numeric span, so the interval comes from the point count and
            // the min/max arguments are ignored.
            ChartArea area = CreateChartArea(xValues.Count(), xTitle, yTitle, areaFlag, false, 0, 0);
            Legend legend = CreateLegend();

            //configure
            ChartControl.Titles.Add(title);
            ChartControl.Titles[0].Font = TitleFont;
            ChartControl.Titles[0].ForeColor = ForeColor;
            ChartControl.Series.Add(series);
            ChartControl.ChartAreas.Add(area);
            ChartControl.Legends.Add(legend);

            //base settings
            ApplyChartSettings();

            return ChartControl;
        }

        /// <summary>
        /// Uses LegendEnabled and LegendFont as they stand now, so changing them affects only
        /// charts built afterwards.
        /// </summary>
        Legend CreateLegend()
        {
            return new Legend
            {
                Enabled = LegendEnabled,
                Font = LegendFont
            };
        }

        /// <summary>
        /// Builds the single area each chart uses. Colors, fonts and grid switches are read from
        /// the public fields, which the edit setters keep up to date.
        /// </summary>
        ChartArea CreateChartArea(int pointCount, string xTitle = "x", string yTitle = "Frequency", bool areaFlag = false, bool isXData = false, double minX = 0, double maxX = 0)
        {
            ChartArea area = new ChartArea();

            area.BackColor = ChartAreaBackColor;

            area.AxisX.Title = xTitle;
            area.AxisY.Title = yTitle;

            area.AxisX.MajorGrid.Enabled = ShowMajorGridX;
            area.AxisX.MinorGrid.Enabled = ShowMinorGridX;
            area.AxisY.MajorGrid.Enabled = ShowMajorGridY;
            area.AxisY.MinorGrid.Enabled = ShowMinorGridY;

            area.AxisX.TitleFont = XTitleFont;
            area.AxisY.TitleFont = YTitleFont;

            area.AxisX.TitleForeColor = ForeColor;
            area.AxisY.TitleForeColor = ForeColor;
            area.AxisX.LineColor = ForeColor;
            area.AxisY.LineColor = ForeColor;
            // Interlaced bands take the foreground color here, while SetGridColor later sets them
            // to the grid color.
            area.AxisX.InterlacedColor = ForeColor;
            area.AxisY.InterlacedColor = ForeColor;
            area.AxisX.MajorTickMark.LineColor = GridColor;
            area.AxisX.MinorTickMark.LineColor = GridColor;
            area.AxisY.MajorTickMark.LineColor = GridColor;
            area.AxisY.MinorTickMark.LineColor = GridColor;
            area.AxisX.LabelStyle.ForeColor = ForeColor;
            area.AxisY.LabelStyle.ForeColor = ForeColor;

            area.AxisX.MinorGrid.LineColor = GridColor;
            area.AxisX.MajorGrid.LineColor = GridColor;
            area.AxisY.MinorGrid.LineColor = GridColor;
            area.AxisY.MajorGrid.LineColor = GridColor;
            // All gridlines are dotted. No setter changes this style.
            area.AxisX.MinorGrid.LineDashStyle = ChartDashStyle.Dot;
            area.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            area.AxisY.MinorGrid.LineDashStyle = ChartDashStyle.Dot;
            area.AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;

            // For numeric data this also writes the area's X minimum and maximum.
            SetAxisInterval(area, pointCount, isXData, minX, maxX);

            return area;
        }

        /// <summary>
        /// Chooses the X label, grid and tick interval. For text categories it is based on the
        /// point count; for numeric data it is based on the merged X span. In both cases the result
        /// never falls below the previous interval on the same chart.
        /// </summary>
        void SetAxisInterval(ChartArea area, int pointCount, bool isXData, double minX, double maxX)
        {
            double interval = 1;
            // Keeps text categories to about fifteen labels.
            int maxLabels = 15;

            if (!isXData)
            {
                if (pointCount > maxLabels)
                {
                    // With 40 categories, 40 / 15 = 2.67, which rounds up to 3, so every third
                    // label is shown. At 15 or fewer the interval stays 1.
                    interval = Convert.ToInt32(Math.Ceiling(pointCount * 1.0 / (1.0 * maxLabels)));
                }
            }
            else
            {
                // A zero-width range falls back to whatever the axis already holds.
                if (minX == maxX)
                {
                    minX = area.AxisX.Minimum;
                    maxX = area.AxisX.Maximum;
                }

                // A recorded range of zero width means no earlier numeric series, so there is
                // nothing to merge. Otherwise the new range is widened to the union. For example,
                // after 0..100, a series on -50..50 yields -50..100.
                if (lastMinX != lastMaxX)
                {
                    minX = Math.Min(minX, lastMinX);
                    maxX = Math.Max(maxX, lastMaxX);
                }

                // Written before the interval is computed, so the axis shows the merged range.
                area.AxisX.Minimum = minX;
                area.AxisX.Maximum = maxX;

                lastMinX = minX;
                lastMaxX = maxX;

                // For 0..100 this gives 100 / 10 = 10. For -50..100 it gives 15.
                interval = (maxX - minX) / AxisIntervalDivisor;

                // Spans of 5 or more give intervals above 0.5, which are rounded to whole numbers
                // first. Smaller ones stay fractional, for example 0.3 for a span of 3.
                if (interval > 0.5)
                {
                    interval = Math.Round(interval);
                }

                interval = Helpers.RoundSignificant(interval, MaxIntervalStep);
            }

            // Because of this maximum, adding a narrow series after a wide one keeps the wider
            // spacing.
            interval = Math.Max(interval, lastInterval);
            lastInterval = interval;

            // The same interval is applied to labels, major gridlines and major tick marks so they
            // line up.
            area.AxisX.Interval = interval;
            area.AxisX.LabelStyle.Interval = interval;
            area.AxisX.MajorGrid.Interval = interval;
            area.AxisX.MajorTickMark.Interval = interval;
        }

        /// <summary>
        /// Numeric-X series factory. With a null rangeBottom it binds one Y value per point.
        /// Otherwise each point holds the Y value plus a shared bottom, drawn as a band.
        /// </summary>
        Series CreateSeries(IEnumerable<double> xValues, IEnumerable<double> yValues, SeriesChartType type, string legendText = "", bool showMarkers = true, bool showInLegend = true, Color? color = null, ChartDashStyle dashStyle = ChartDashStyle.Solid, double? rangeBottom = null, int alpha = 127)
        {
            Series series = new Series();

            // A null color means the class-wide SeriesColor. Both BuildChart overloads pass null
            // here.
            Color seriesColor = color ?? SeriesColor;

            series.Color = seriesColor;
            series.BorderWidth = SeriesBorderWidth;
            series.ChartType = type;

            if (rangeBottom == null)
            {
                // DataBindXY pairs X and Y by position.
                series.Points.DataBindXY(xValues, new IEnumerable<double>[] { yValues });
            }
            else
            {
                // xValues and yValues must be the same length in this branch, because both are
                // read by index up to this count.
                int count = xValues.Count();

                //2 values per XY point may break stacking behaviour if set
                series.YValuesPerPoint = 2;

                // For example, rangeBottom 0 and a Y of 7 make a point spanning 0 to 7 at its X
                // value.
                double bottom = Convert.ToDouble(rangeBottom);

                for (int i = 0; i < count; i++)
                {
                    // ElementAt is called per index, so the sequences are re-enumerated on every
                    // iteration.
                    series.Points.AddXY(xValues.ElementAt(i), 
                        yValues.ElementAt(i), 
                        bottom//bottom of range graph
                    );

                    // Each range point gets the series color with the given alpha; the default 127
                    // draws it at about half opacity.
                    series.Points[i].Color = Color.FromArgb(alpha, seriesColor);
                }
            }

            series.ShadowOffset = ShadowOffset;
            series.ShadowColor = ShadowColor;

            series.ToolTip = StringTable.GetText35();
            series.LegendText = legendText;
            series.IsVisibleInLegend = showInLegend;
            series.IsValueShownAsLabel = false;

            //markers
            if (showMarkers)
            {
                // Markers apply only to Line and Area types; other chart types ignore showMarkers.
                if(type == SeriesChartType.Line || type == SeriesChartType.Area)
                {
                    series.MarkerStyle = MarkerStyle;
                    series.MarkerColor = MarkerColor;
                    series.MarkerSize = 8;
                    series.MarkerBorderWidth = 2;
                    series.MarkerBorderColor = MarkerBorderColor;
                }
            }

            // Set last, so the caller's dash style is what the series ends with.
            series.BorderDashStyle = dashStyle;

            return series;
        }

        //categorised X series
        Series CreateSeries(IEnumerable<string> xValues, IEnumerable<double> yValues, SeriesChartType type, string legendText = "", bool showMarkers = true, bool showInLegend = true, Color? color = null, ChartDashStyle dashStyle = ChartDashStyle.Solid)
        {
            // Text-category counterpart with no range branch. The strings become the X categories.
            Series series = new Series();

            Color seriesColor = color ?? SeriesColor;

            series.ChartType = type;
            // Each string is bound as the X of the Y value at the same position.
            series.Points.DataBindXY(xValues, new IEnumerable<double>[] { yValues });

            series.ShadowOffset = ShadowOffset;
            series.ShadowColor = ShadowColor;

            series.Color = seriesColor;
            series.BorderWidth = SeriesBorderWidth;

            series.ToolTip = StringTable.GetText35();
            series.LegendText = legendText;
            series.IsVisibleInLegend = showInLegend;
            series.IsValueShownAsLabel = false;

            //markers
            if (showMarkers)
            {
                // Same marker rule as the numeric overload: only Line and Area charts get markers.
                if (type == SeriesChartType.Line || type == SeriesChartType.Area)
                {
                    series.MarkerStyle = MarkerStyle;
                    series.MarkerColor = MarkerColor;
                    series.MarkerSize = 8;
                    series.MarkerBorderWidth = 2;
                    series.MarkerBorderColor = MarkerBorderColor;
                }
            }

            series.BorderDashStyle = dashStyle;

            return series;
        }


        #region MENU ITEMS

        /// <summary>
        /// Matches the clicked text, lower-cased, against three string-table values. The menu is
        /// closed first so it does not stay open over the print dialog, save dialog or new window.
        /// </summary>
        void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text.ToLower() == StringTable.GetText316())
            {
                MenuStrip.Close();
                // Passing true shows the print dialog before printing.
                ChartControl.Printing.Print(true);
            }
            else if (e.ClickedItem.Text.ToLower() == StringTable.GetText317())
            {
                MenuStrip.Close();

                // Saves an image of the chart control as it currently looks.
                ImageExtensions.SaveControlImage(ChartControl, StringTable.GetText318(), true, true);
            }
            else if (e.ClickedItem.Text.ToLower() == StringTable.GetText319())
            {
                MenuStrip.Close();

                ShowPopupView();
            }
        }

        //popped up view
        void ShowPopupView()
        {
            // Opens a separate, non-modal, maximized window. Its panel receives an independent
            // copy of the chart.
            Form form = new Form
            {
                StartPosition = FormStartPosition.CenterScreen,
                WindowState = FormWindowState.Maximized
            };

            Panel panel = new Panel
            {
                Dock = DockStyle.Fill
            };

            form.Controls.Add(panel);

            // The copy gets its own context menu and handlers, so edits in the pop-out do not
            // change the original chart.
            CloneChart(panel);

            form.Icon = null;

            // When the window closes, its controls are cleared.
            form.FormClosing += OnHostFormClosing;

            form.Show();
        }

        /// <summary>
        /// Advanced before each read, so the first call returns Red at index 1 and Blue comes only
        /// after wrapping. The modulo cycles through the thirteen colors indefinitely.
        /// </summary>
        public int paletteIndex;
        Color NextPaletteColor()
        {
            paletteIndex++;
            Color[] palette = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Violet, Color.Brown, Color.Crimson, Color.Magenta, Color.Gold, Color.Yellow, Color.Pink, Color.Navy, Color.MintCream };
            return palette[paletteIndex % palette.Length];
        }

        /// <summary>
        /// Produces a new ChartBuilder showing this chart in the host. Public instance fields are
        /// copied by reflection, except three names from the string table. The chart's areas,
        /// series, legends and titles are copied through a serialize-and-load round trip, so the
        /// two charts share no chart elements.
        /// </summary>
        public ChartBuilder CloneChart(Control host)
        {
            // Field names skipped by the copy loop, together with the name checked inside it.
            string[] excluded = new string[] { StringTable.GetText320(), StringTable.GetText321() };

            //fetch the settings fields with public modifier
            FieldInfo[] properties = typeof(ChartBuilder).GetFields(BindingFlags.Instance | BindingFlags.Public);

            // The copy starts from field initializers; the loop below overwrites them. Private
            // fields and static fields are not copied.
            ChartBuilder copy = new ChartBuilder();

            //dynamically copy all apt settings
            foreach (FieldInfo property in properties)
            {
                // SetValue copies field values directly, so reference-type fields such as fonts
                // end up shared between the two builders.
                if (!property.Name.Equals(StringTable.GetText89()) && !excluded.Contains(property.Name))
                {
                    property.SetValue(copy, property.GetValue(this));
                }
            }

            // These four colors are assigned explicitly after the reflective copy.
            copy.BackgroundColor = BackgroundColor;
            copy.ChartAreaBackColor = ChartAreaBackColor;
            copy.SeriesColor = SeriesColor;
            copy.ForeColor = ForeColor;


            //copy chart series, area, titles and legends

            //reinstantiate new chart
            copy.ChartControl = new Chart();

            //reasign container
            copy.container = host;

            //copies of the elements, so that the two charts share none of them
            Chart source = new Chart();
            // The chart serializer writes this chart into memory, and the stream is rewound so a
            // throwaway chart can load it. Everything below comes from that loaded copy.
            using (MemoryStream stream = new MemoryStream())
            {
                // The stream position must be reset to 0 after Save; otherwise Load would start
                // reading at the end.
                ChartControl.Serializer.Save(stream);
                stream.Position = 0;
                source.Serializer.Load(stream);
            }

            //area
            int seriesCount = source.Series.Count;
            // Areas, series, legends and titles are added in that order from the loaded chart into
            // the copy's new Chart.
            for (int i = 0, count = source.ChartAreas.Count; i < count; i++)
            {
                ChartArea area = source.ChartAreas[i];
                copy.ChartControl.ChartAreas.Add(area);
            }

            //series
            for (int i = 0; i < seriesCount; i++)
            {
                // Series keep their chart-area and legend names from serialization, and those
                // areas and legends were added to the copy with them.
                Series series = source.Series[i];
                copy.ChartControl.Series.Add(series);
            }

            //legend
            for (int i = 0, count = source.Legends.Count; i < count; i++)
            {
                Legend legend = source.Legends[i];
                copy.ChartControl.Legends.Add(legend);
            }

            //titles
            for (int i = 0, count = source.Titles.Count; i < count; i++)
            {
                // With several titles, chartTitle ends up holding the last one's text.
                copy.chartTitle = source.Titles[i].Text;
                copy.ChartControl.Titles.Add(source.Titles[i]);
            }

            // Docks the copy into the host and gives it its own context menu and tooltip handler.
            copy.ApplyChartSettings();

            return copy;
        }

        /// <summary>
        /// Wired to the pop-out window's FormClosing event.
        /// </summary>
        public void OnHostFormClosing(object sender, EventArgs e)
        {
            (sender as Form).Controls.Clear();
        }
        #endregion

        /// <summary>
        /// Replaces a null tooltip, or one that matches a string-table value after trimming, with a
        /// fixed string-table text.
        /// </summary>
        public void OnToolTipShowing(object sender, ToolTipEventArgs e)
        {
            if (e.Text == null || e.Text.Trim() == StringTable.GetText0())
            {
                e.Text = StringTable.GetText322();
            }
        }


        #region CONFIGURATION
        /// <summary>
        /// Handles all nine edit entries. Entries 0–2 edit the main, X and Y titles; 3, 4, 5 and 7
        /// open a color picker for foreground, series, background and grid; 6 edits the grid
        /// switches; 8 edits the legend. Dialog results arrive later through the three confirm
        /// handlers.
        /// </summary>
        void OnEditMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Closes the context menu before any dialog opens.
            MenuStrip.Close();

            ToolStripMenuItem editItem = sender as ToolStripMenuItem;

            // One dialog instance is created per click and used only by the branch that matches.
            InputDialog dialog = new InputDialog(null);

            // Combo choices offered for font size in the three title dialogs.
            string fontSizes = StringTable.GetText323();

            // The clicked entry is identified by comparing its text with the drop-down entry at
            // each index, so two entries with the same text would always resolve to the lower
            // index.
            if (e.ClickedItem.Text == editItem.DropDownItems[0].Text)
            {
                InputDialog.InputType[] inputTypes = { InputDialog.InputType.TEXT, InputDialog.InputType.COMBO };
                string[] inputValues = { ChartControl.Titles[0].Text, fontSizes };
                Dictionary<int, string> selected = new Dictionary<int, string>();
                // Pre-selects the combo, input 1, with the title's current font size.
                selected[1] = ChartControl.Titles[0].Font.Size.ToString();

                // The string passed just before the selection map is the same value
                // OnTitleDialogConfirmed compares against to decide which title to update.
                dialog.ShowInputs(new string[] { StringTable.GetText324(), StringTable.GetText325() }, inputTypes, StringTable.GetText326(), inputValues, StringTable.GetText327(), StringTable.GetText328(), OnTitleDialogConfirmed, null, StringTable.GetText329(), selected);
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[1].Text)
            {
                InputDialog.InputType[] inputTypes = { InputDialog.InputType.TEXT, InputDialog.InputType.COMBO };
                string[] inputValues = { ChartControl.ChartAreas[0].AxisX.Title, fontSizes };
                Dictionary<int, string> selected = new Dictionary<int, string>();
                selected[1] = ChartControl.ChartAreas[0].AxisX.TitleFont.Size.ToString();

                dialog.ShowInputs(new string[] { StringTable.GetText330(), StringTable.GetText325() }, inputTypes, StringTable.GetText331(), inputValues, StringTable.GetText327(), StringTable.GetText328(), OnTitleDialogConfirmed, null, StringTable.GetText332(), selected);
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[2].Text)
            {
                InputDialog.InputType[] inputTypes = { InputDialog.InputType.TEXT, InputDialog.InputType.COMBO };
                string[] inputValues = { ChartControl.ChartAreas[0].AxisY.Title, fontSizes };
                Dictionary<int, string> selected = new Dictionary<int, string>();
                selected[1] = ChartControl.ChartAreas[0].AxisY.TitleFont.Size.ToString();

                dialog.ShowInputs(new string[] { StringTable.GetText333(), StringTable.GetText325() }, inputTypes, StringTable.GetText334(), inputValues, StringTable.GetText327(), StringTable.GetText328(), OnTitleDialogConfirmed, null, StringTable.GetText335(), selected);
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[3].Text)
            {
                // Cancelling the color dialog leaves everything unchanged.
                ColorDialog colorDialog = new ColorDialog();
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    SetForeColor(colorDialog.Color);
                }
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[4].Text)
            {
                ColorDialog colorDialog = new ColorDialog();
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    SetSeriesColor(colorDialog.Color);
                }
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[5].Text)
            {
                ColorDialog colorDialog = new ColorDialog();
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    SetBackgroundColor(colorDialog.Color);
                }
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[6].Text)
            {
                // Four checkboxes in the same order OnGridDialogConfirmed reads them: minor X,
                // major X, minor Y, major Y.
                InputDialog.InputType[] inputTypes = { InputDialog.InputType.CHECK, InputDialog.InputType.CHECK, InputDialog.InputType.CHECK, InputDialog.InputType.CHECK };
                string[] inputValues = { StringTable.GetText336(), StringTable.GetText337(), StringTable.GetText338(), StringTable.GetText339() };

                Dictionary<int, string> selected = new Dictionary<int, string>();
                // Each checkbox starts from the matching public switch, passed in as text.
                selected[0] = ShowMinorGridX.ToString();
                selected[1] = ShowMajorGridX.ToString();
                selected[2] = ShowMinorGridY.ToString();
                selected[3] = ShowMajorGridY.ToString();

                dialog.ShowInputs(new string[] { StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0() }, inputTypes, StringTable.GetText340(), inputValues, StringTable.GetText327(), StringTable.GetText328(), OnGridDialogConfirmed, null, null, selected);
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[7].Text)
            {
                ColorDialog colorDialog = new ColorDialog();
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    SetGridColor(colorDialog.Color);
                }
            }
            else if (e.ClickedItem.Text == editItem.DropDownItems[8].Text)
            {
                // One text input is built per series present when the dialog opens.
                // OnLegendDialogConfirmed maps them back by position.
                int seriesCount = ChartControl.Series.Count;

                List<InputDialog.InputType> inputTypes = new List<InputDialog.InputType>();
                inputTypes.Add(InputDialog.InputType.CHECK);

                List<string> inputValues = new List<string>();
                inputValues.Add(StringTable.GetText341());

                Dictionary<int, string> selected = new Dictionary<int, string>();
                selected[0] = LegendEnabled.ToString();

                List<string> labels = new List<string>();
                // The legend checkbox comes first, so the series inputs begin at index 1.
                labels.Add(StringTable.GetText0());

                for (int i = 0; i < seriesCount; i++)
                {
                    int number = i + 1;
                    // Each series label is built from two string-table pieces around its 1-based
                    // number.
                    labels.Add(StringTable.GetText342() + number.ToString() + StringTable.GetText343());
                    inputTypes.Add(InputDialog.InputType.TEXT);
                    inputValues.Add(ChartControl.Series[i].LegendText);
                }

                // The selection map pre-checks only the legend checkbox, using LegendEnabled.
                dialog.ShowInputs(labels.ToArray(), inputTypes.ToArray(), StringTable.GetText344(), inputValues.ToArray(), StringTable.GetText327(), StringTable.GetText328(), OnLegendDialogConfirmed, null, null, selected);
            }
        }

        /// <summary>
        /// Shared by the three title dialogs. It reads the text box and size combo, picks the
        /// target from the tag entry, and always applies the text; the font changes only when the
        /// size parses to a positive integer.
        /// </summary>
        void OnTitleDialogConfirmed(object sender, EventArgs e)
        {
            // Depends on the dialog's button carrying a tag dictionary that holds the input
            // controls and the target key.
            Dictionary<string, object> tag = (sender as Button).Tag as Dictionary<string, object>;
            object[] inputs = (tag[StringTable.GetText345()] as object[]);
            TextBox textBox = inputs[0] as TextBox;
            ComboBox comboBox = inputs[1] as ComboBox;

            // Compared below against the same three string-table values passed as dialog arguments
            // in OnEditMenuItemClicked.
            string target = tag[StringTable.GetText346()].ToString();

            // TryParse leaves size at 0 for empty, fractional or non-numeric text, so such input
            // skips the font change.
            int size = 0;
            int.TryParse(comboBox.Text, out size);

            if (target == StringTable.GetText329())
            {
                SetTitle(textBox.Text);
            }
            else if (target == StringTable.GetText332())
            {
                SetXAxisTitle(textBox.Text);
            }
            else if (target == StringTable.GetText335())
            {
                SetYAxisTitle(textBox.Text);
            }

            // With "12" chosen, size is 12 and a 12-point font is built. By this point the second
            // parse cannot fail.
            if (size > 0)
            {
                // All three targets take their font family from TitleFont, so an axis font change
                // also switches to the main title's family.
                Font font = new Font(TitleFont.FontFamily, Convert.ToInt32(comboBox.Text));

                if (target == StringTable.GetText329())
                {
                    SetTitleFont(font);
                }
                else if (target == StringTable.GetText332())
                {
                    SetXAxisTitleFont(font);
                }
                else if (target == StringTable.GetText335())
                {
                    SetYAxisTitleFont(font);
                }
            }
        }

        /// <summary>
        /// The checkbox order must match the four inputs built for entry 6 in
        /// OnEditMenuItemClicked.
        /// </summary>
        void OnGridDialogConfirmed(object sender, EventArgs e)
        {
            Dictionary<string, object> tag = (sender as Button).Tag as Dictionary<string, object>;
            object[] inputs = (tag[StringTable.GetText345()] as object[]);
            CheckBox minorX = inputs[0] as CheckBox;
            CheckBox majorX = inputs[1] as CheckBox;
            CheckBox minorY = inputs[2] as CheckBox;
            CheckBox majorY = inputs[3] as CheckBox;

            // Each setter updates the live area and the switch that CreateChartArea and CloneChart
            // reuse.
            SetMinorGridX(minorX.Checked);
            SetMajorGridX(majorX.Checked);
            SetMinorGridY(minorY.Checked);
            SetMajorGridY(majorY.Checked);
        }
        /// <summary>
        /// Applies the legend checkbox, then copies each text box into the legend text of the
        /// series at the same position.
        /// </summary>
        void OnLegendDialogConfirmed(object sender, EventArgs e)
        {
            Dictionary<string, object> tag = (sender as Button).Tag as Dictionary<string, object>;
            object[] inputs = (tag[StringTable.GetText345()] as object[]);
            CheckBox legendCheck = inputs[0] as CheckBox;

            SetLegendEnabled(legendCheck.Checked);

            // Input 0 is the checkbox, so N series give N + 1 inputs and the loop runs N times.
            int inputCount = inputs.Count();
            if (inputCount > 1)
            {
                for (int i = 0; i < inputCount-1; i++)
                {
                    // Indexes ChartControl.Series directly, so the series count must not have
                    // shrunk since the dialog was opened.
                    ChartControl.Series[i].LegendText = (inputs[i + 1] as TextBox).Text;
                }
            }
        }
        #endregion
        #endregion
    }
}
