/*
 * Builds one row of a score view: a horizontal flow panel with a clickable LetterButton tile on
 * the left and a WebBrowser showing HTML beside it. A click does not change the tile's checked
 * state here. It passes the button to the owner's callback, which sets selection through
 * SetTileSelected. The browser's height is refitted after each loaded document and on each resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;

namespace Shared
{
    /// <summary>
    /// 顯示 html 文件
    /// </summary>
    class ScoreTile
    {
        /// <summary>
        /// Fixed tile size. ResizeBrowser subtracts this width when sizing the browser.
        /// </summary>
        private const int webBrowserTitleWidth = 72;
        private const int webBrowserTitleHeight = 28;
        private FlowLayoutPanel flowComponent;
        private LetterButton checkBox;
        private WebBrowser webBrowser;
        private int index;
        private Action<LetterButton> checkedChanged;

        public FlowLayoutPanel Panel
        {
            get { return flowComponent; }
        }
        public LetterButton Tile
        {
            get { return checkBox; }
        }

        public ScoreTile (int index, Action<LetterButton> checkedChanged)
        {
            this.index = index;
            this.checkedChanged = checkedChanged;
            _createBrowserContainer();
        }

        private void _createBrowserContainer ()
        {
            flowComponent = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(0),
                Margin = new Padding(0)
            };
            checkBox = new LetterButton()
            {
                Width = webBrowserTitleWidth,
                Height = webBrowserTitleHeight,
                HoverColor = ThemeColors.AccentColorLight,
                BackgroundColor = Color.White,
                CheckedColor = ThemeColors.FocusColor,
                UncheckedColor = ThemeColors.HighlightPanelColor,
                Index = index,
                Margin = new Padding(0),
                Font = AppFonts.BaseFontBold,
                Cursor = Cursors.Hand
            };
            checkBox.Click += _browserTitleClick;
            flowComponent.Controls.Add(checkBox);
            webBrowser = FormFactory.CreateWebBrowser(0, 0, 100, 50);
            webBrowser.Margin = new Padding(0);
            webBrowser.MinimumSize = new Size(20, 60);
            // Refits the height whenever a document finishes loading, since the content size is
            // known only then.
            webBrowser.DocumentCompleted += ControlLayout.FitWebBrowserHeight;
            flowComponent.Controls.Add(webBrowser);
        }

        private void _browserTitleClick (object sender, EventArgs e)
        {
            checkedChanged?.Invoke(checkBox);
        }
        /// <summary>
        /// 調整網頁瀏覽器體積
        /// </summary>
        public void ResizeBrowser (Size size)
        {
            // With all margins at zero as set above, a width of 500 leaves 500 - 72 = 428 for the
            // browser.
            webBrowser.Width = size.Width - webBrowserTitleWidth - webBrowser.Margin.Left - webBrowser.Margin.Right - checkBox.Margin.Left - checkBox.Margin.Right;
            ControlLayout.FitWebBrowserHeight(webBrowser, null);
        }
        public void ShowHtml (string html)
        {
            // Setting DocumentText loads the page asynchronously, and DocumentCompleted fits the
            // height once loading ends.
            webBrowser.DocumentText = html;
        }

        public void SetTileSelected (bool selected)
        {
            checkBox.Checked = selected;
            // Invalidate requests a repaint so that the changed state is drawn.
            checkBox.Invalidate();
        }

        public void SetTileFlags (bool showMark, bool right)
        {
            checkBox.ShowMark = showMark;
            checkBox.TickStyle = right;
            checkBox.Invalidate();
        }

        public bool IsTileSelected ()
        {
            return checkBox.Checked;
        }
    }
}
