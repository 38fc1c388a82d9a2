using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Views
{
    /// <summary>
    /// Shows a rich text lecture note (.htm) in a read-only RichTextBox: RTF as it is,
    /// an HTML note as its text with paragraphs and line breaks kept.
    /// </summary>
    class RichTextViewer : Shared.ViewerBase
    {
        RichTextBox textBox;

        public RichTextViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            textBox = new RichTextBox
            {
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                BackColor = Color.White,
                Font = Shared.AppFonts.BaseFont,
                Height = 600
            };
        }

        public override void Release()
        {
            textBox.Clear();
        }

        public override Control GetControl()
        {
            return textBox;
        }

        public override void Resize(int width, int height)
        {
            textBox.Width = width;
        }

        public override void Load(Shared.QuizItem item)
        {
            LoadAsync(item);
        }

        async Task LoadAsync(Shared.QuizItem item)
        {
            if (System.IO.File.Exists(item.GetLocalFilePath()))
            {
                var body = await Task.Run(() => item.GetTextContent());
                if (body.TrimStart().StartsWith(@"{\rtf"))
                {
                    textBox.Rtf = body;
                }
                else
                {
                    textBox.Text = HtmlToText(body);
                }

                context.ReportProgress(100);
            }
        }

        static string HtmlToText(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s*\n\s*", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6]|li|tr)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li[^>]*>", "• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", "");
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
