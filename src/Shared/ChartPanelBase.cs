/*
 * Defines the shared contract for chart panels: derived classes lay themselves out to a given
 * size, select pages by text and index or by number, and apply per-page status, flags and
 * summaries. The base class supplies only the layout constants, the content panel, an optional row
 * filter and a default color parsed from the string table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// Base class for rendered panels.
    /// </summary>
    abstract class ChartPanelBase
    {
        protected const int PanelGap = 20;
        protected const int HeaderHeight = 60;
        protected const int RowHeight = 50;
        protected System.Windows.Forms.Panel contentPanel;
        public Func<string, int, bool> RowFilter;
        public System.Windows.Forms.Panel ContentPanel => contentPanel;

        public abstract void ResizeLayout(Size size);
        public abstract void SelectPage(string text, int index);
        public abstract void SelectPage(int value);
        public abstract void SetPageFlag(int value, bool flag);
        public abstract void ApplyPageStatus(string text, int index, PageStatus status, bool flag);
        public abstract void UpdateSummary();
        /// <summary>
        /// Reset keeps no state of its own; it only reruns the derived UpdateSummary.
        /// </summary>
        public void Reset() => UpdateSummary();
        public abstract void RefreshPageStatus(string text, int index, PageStatus status, bool flag);
        protected static Color DefaultColor = ColorTranslator.FromHtml(StringTable.GetCachedString703());
    }
}
