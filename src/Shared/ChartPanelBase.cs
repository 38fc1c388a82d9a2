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

        public abstract void ResizeTo(Size size);
        public abstract void SetLabel(string text, int index);
        public abstract void SetValue(int value);
        public abstract void SetValueWithFlag(int value, bool flag);
        public abstract void SetEntry(string text, int index, PageStatus status, bool flag);
        public abstract void Reset();
        public abstract void AddEntry(string text, int index, PageStatus status, bool flag);
        protected static Color DefaultColor = ColorTranslator.FromHtml(StringTable.GetCachedString703());
    }
}
