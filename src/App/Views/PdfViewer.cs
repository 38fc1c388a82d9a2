using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using PdfiumViewer;

namespace App.Views
{
    /// <summary>
    /// Shows a PDF lecture file one page at a time (PdfiumViewer renders the page), opens it at the page
    /// last read, counts the pages viewed and reports how far through the document the reader has come.
    /// </summary>
    class PdfViewer : Shared.ViewerBase
    {
        Panel panel;
        Button previousPageButton;
        Button nextPageButton;
        Label pageLabel;
        PictureBox pageBox;

        PdfDocument document;
        int pageIndex;
        int pageWidth = 600;

        public PdfViewer(Shared.IDisplayInfo display) : base(display)
        {

        }

        protected override void BuildControls()
        {
            panel = new Panel
            {
                Height = 700
            };
            previousPageButton = new Button
            {
                Text = "<",
                Width = 40,
                Height = 30,
                Left = 0,
                Top = 0
            };
            nextPageButton = new Button
            {
                Text = ">",
                Width = 40,
                Height = 30,
                Left = 44,
                Top = 0
            };
            pageLabel = new Label
            {
                AutoSize = true,
                Left = 96,
                Top = 7
            };
            pageBox = new PictureBox
            {
                Top = 36,
                Left = 0,
                SizeMode = PictureBoxSizeMode.AutoSize
            };
            var scroller = new Panel
            {
                AutoScroll = true,
                Top = 36,
                Left = 0
            };
            pageBox.Top = 0;
            scroller.Controls.Add(pageBox);
            panel.Controls.Add(previousPageButton);
            panel.Controls.Add(nextPageButton);
            panel.Controls.Add(pageLabel);
            panel.Controls.Add(scroller);
            panel.Resize += (s, e) => scroller.Size = new Size(panel.Width, panel.Height - scroller.Top);

            previousPageButton.Click += (s, e) => ShowPage(pageIndex - 1);
            nextPageButton.Click += (s, e) => ShowPage(pageIndex + 1);
        }

        public override void Release()
        {
            if (document != null)
            {
                document.Dispose();
                document = null;
            }
            if (pageBox.Image != null)
            {
                pageBox.Image.Dispose();
                pageBox.Image = null;
            }
            pageLabel.Text = "";
        }

        public override Control GetControl()
        {
            return panel;
        }

        public override void Resize(int width, int height)
        {
            panel.Width = width;
            pageWidth = Math.Max(100, width - 20);
            if (document != null)
            {
                ShowPage(pageIndex);
            }
        }

        public override void Load(Shared.QuizItem item)
        {
            LoadAsync(item);
        }

        async Task LoadAsync(Shared.QuizItem item)
        {
            if (!System.IO.File.Exists(item.GetLocalFilePath()))
            {
                return;
            }

            document = await Task.Run(() =>
            {
                using (var stream = item.OpenStream())
                {
                    stream.Position = 0;
                    return PdfDocument.Load(stream);
                }
            });

            var progress = context.GetSession().GetState(null);
            ShowPage(Math.Min(progress.GetPageNumber(), document.PageCount - 1));
        }

        void ShowPage(int index)
        {
            if (document == null || index < 0 || index >= document.PageCount)
            {
                return;
            }

            bool turned = index != pageIndex || pageBox.Image == null;
            pageIndex = index;
            var size = document.PageSizes[index];
            var image = document.Render(index, pageWidth, (int)(pageWidth * size.Height / size.Width), 96, 96, false);
            if (pageBox.Image != null)
            {
                pageBox.Image.Dispose();
            }
            pageBox.Image = image;
            pageLabel.Text = (index + 1) + " / " + document.PageCount;
            previousPageButton.Enabled = index > 0;
            nextPageButton.Enabled = index < document.PageCount - 1;

            if (turned)
            {
                var progress = context.GetSession().GetState(null);
                progress.SetPageNumber(index);
                progress.SetPageViewCount(progress.GetPageViewCount() + 1);
                context.GetSession().SetState(progress, null);
                context.ReportProgress((index + 1) * 100 / document.PageCount);
            }
        }
    }
}
