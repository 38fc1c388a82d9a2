using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A page laid over a host control: a header (BackButton, TitleLabel(), close button) and a Body().
    /// ShowOverHost lays it over the host's other controls (revealed by the transition), the close button takes it
    /// off again. CloseHandler is called on close, BackHandler on back. The flags: title shown, close button, back button, shown at once.
    /// </summary>
    class DocumentPanel : Panel
    {
        const int HeaderHeight = 48;

        readonly Control host;
        readonly Panel header;
        readonly Label title;
        readonly Label closeButton;
        readonly Panel body;
        readonly Panel page;

        public Label BackButton;
        public EventHandler CloseHandler;
        public EventHandler BackHandler;

        public DocumentPanel(Control host, bool showTitle, bool showClose, bool showBack, bool showNow)
        {
            this.host = host;
            Size = host.ClientSize;
            BackColor = Color.White;
            page = new Panel { Size = Size };

            header = new Panel { Left = 0, Top = 0, Width = Width, Height = HeaderHeight, BackColor = ThemeColors.SecondaryGrey, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            BackButton = HeaderButton("<", showBack);
            BackButton.Left = 0;
            BackButton.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            BackButton.Click += (sender, e) => BackHandler?.Invoke(this, e);
            closeButton = HeaderButton("X", showClose);
            closeButton.Left = header.Width - closeButton.Width;
            closeButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            closeButton.Click += (sender, e) => Close(e);
            title = new Label
            {
                AutoSize = false,
                Left = HeaderHeight,
                Top = 0,
                Width = Math.Max(0, header.Width - 2 * HeaderHeight),
                Height = HeaderHeight,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.White,
                Font = AppFonts.LargeFontBold,
                Visible = showTitle,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };
            header.Controls.Add(title);
            header.Controls.Add(BackButton);
            header.Controls.Add(closeButton);

            body = new Panel { Left = 0, Top = HeaderHeight, Width = Width, Height = Math.Max(0, Height - HeaderHeight), Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom };
            page.Controls.Add(body);
            page.Controls.Add(header);
            page.Dock = DockStyle.Fill;
            Controls.Add(page);

            if (showNow)
            {
                ShowOverHost(null);
            }
        }

        Label HeaderButton(string text, bool visible)
        {
            return new Label
            {
                Text = text,
                AutoSize = false,
                Top = 0,
                Width = HeaderHeight,
                Height = HeaderHeight,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.White,
                Font = AppFonts.LargeFontBold,
                Cursor = Cursors.Hand,
                Visible = visible
            };
        }

        // The header's colour.
        public void SetHeaderColor(Color color)
        {
            header.BackColor = color;
        }

        // Shows the page over the host.
        public void ShowOverHost(Transition transition)
        {
            if (Parent != host)
            {
                host.Controls.Add(this);
                Dock = DockStyle.Fill;
            }
            BringToFront();
            if (transition != null && Width > 0 && Height > 0)
            {
                new TransitionRunner(this, page, transition, null, null).Start();
            }
        }

        public Label TitleLabel()
        {
            return title;
        }

        public Panel Body()
        {
            return body;
        }

        void Close(EventArgs e)
        {
            CloseHandler?.Invoke(this, e);
            if (Parent == host)
            {
                host.Controls.Remove(this);
            }
        }
    }
}
