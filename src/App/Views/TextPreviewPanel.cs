using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App.Views
{
    /// <summary>
    /// Shows a plain text lecture file (.txt), read only.
    /// </summary>
    class TextPreviewPanel : Shared.ViewerBase
    {
        TextBox textBox;

        public TextPreviewPanel(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            textBox = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                WordWrap = true,
                BackColor = Color.White,
                Font = Shared.AppFonts.BaseFont,
                Height = 600
            };
        }

        public override void Release()
        {
            textBox.Text = App.Strings.StringTable.GetText0();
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
                var text = await Task.Run(() => item.GetTextContent());
                textBox.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                textBox.SelectionStart = 0;

                context.ReportProgress(100);
            }
        }
    }
}
