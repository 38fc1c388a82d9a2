/*
 * Renders an item's text content as HTML in a browser control with shortcuts disabled and script
 * errors suppressed.
 */
using System.Windows.Forms;
using System.Threading.Tasks;

namespace App.Views
{
    class HtmlViewer : Shared.ViewerBase
    {
        WebBrowser browser;

        public HtmlViewer(Shared.IDisplayInfo display) : base(display) { }

        protected override void BuildControls()
        {
            browser = new WebBrowser
            {
                WebBrowserShortcutsEnabled = false,
                ScriptErrorsSuppressed = true,
                ScrollBarsEnabled = true,
                Height = 700
            };
        }

        public override void Release()
        {
            // Replaces the shown document with StringTable text, so the previous page is not kept
            // when this viewer is reused for the next item.
            browser.DocumentText = App.Strings.StringTable.GetText0();
        }

        public override Control GetControl()
        {
            return browser;
        }

        public override void Resize(int width, int height)
        {
            browser.Width = width;
        }

        public override void Load(Shared.QuizItem item)
        {
            LoadAsync(item);
        }

        /// <summary>
        /// Reads the content on a thread pool thread, then resumes on the caller's UI context to
        /// assign DocumentText. When the local file is missing, nothing is shown and no progress is
        /// reported.
        /// </summary>
        async Task LoadAsync(Shared.QuizItem item)
        {
            if (System.IO.File.Exists(item.GetLocalFilePath()))
            {
                var target = browser;
                var html = await Task.Run(() => item.GetTextContent());

                target.DocumentText = html;

                target = null;

                context.ReportProgress(100);
            }
            
        }
    }
}
