using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Background;
using NiceViews;
using Shared;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A dialog built block by block: a header (icon, title, close box), a column of blocks (texts, controls, input
    /// fields, split lines) and a row of buttons. FormFactory, ExamScreen and CandidateResultPanel call SetTitle,
    /// AppendDisplayButton, SetPopup, AllowClosing and Dismiss; ArchiveImporter calls AppendDisplayView,
    /// AppendDisplayIconButtonLink, MakeaPopup, SetCloseable and CloseDialog: each pair is one implementation.
    /// </summary>
    class ModalDialog : Form
    {
        const int HeaderHeight = 44;
        const int ButtonRowHeight = 52;
        const int BlockSpacing = 8;

        readonly Panel header;
        readonly PictureBox iconBox;
        readonly Label titleLabel;
        readonly Label closeBox;
        readonly FlowLayoutPanel body;
        readonly FlowLayoutPanel buttonRow;
        readonly List<FieldBase> inputs = new List<FieldBase>();
        bool closeable = true;
        bool closingByCode;

        public ModalDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            KeyPreview = true;
            BackColor = Color.White;
            ClientSize = new Size(560, 240);

            header = new Panel { Dock = DockStyle.Top, Height = HeaderHeight, BackColor = ThemeColors.SelectionColor };
            iconBox = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Left = 8, Width = 32, Height = 32, Top = (HeaderHeight - 32) / 2 };
            titleLabel = new Label { AutoSize = false, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft, Top = 0, Height = HeaderHeight, Font = AppFonts.BaseFontBold };
            closeBox = new Label { Text = "X", AutoSize = false, Width = HeaderHeight, Height = HeaderHeight, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White, Cursor = Cursors.Hand, Font = AppFonts.BaseFontBold, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            closeBox.Click += (sender, e) => Dismiss();
            header.Controls.Add(iconBox);
            header.Controls.Add(titleLabel);
            header.Controls.Add(closeBox);
            header.Resize += (sender, e) => LayoutHeader();

            body = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                Padding = new Padding(16, BlockSpacing, 16, BlockSpacing)
            };
            buttonRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = ButtonRowHeight,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(12, 8, 12, 8)
            };
            Controls.Add(body);
            Controls.Add(buttonRow);
            Controls.Add(header);
            LayoutHeader();
        }

        int ContentWidth
        {
            get { return ClientSize.Width - body.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth; }
        }

        void LayoutHeader()
        {
            closeBox.Left = header.Width - closeBox.Width;
            titleLabel.Left = iconBox.Image != null ? iconBox.Right + 8 : 12;
            titleLabel.Width = Math.Max(0, closeBox.Left - titleLabel.Left);
        }

        // The dialog's width.
        public void SetWidth(ModalSize size)
        {
            int width;
            switch (size)
            {
                case ModalSize.TINY: width = 320; break;
                case ModalSize.SMALL: width = 420; break;
                case ModalSize.MEDIUM: width = 560; break;
                case ModalSize.LARGE: width = 760; break;
                case ModalSize.FULL: width = Screen.PrimaryScreen.WorkingArea.Width; break;
                default: width = ClientSize.Width; break;
            }
            ClientSize = new Size(width, ClientSize.Height);
        }

        // The size of the icon in the header.
        public void SetIconSize(ModalSize size)
        {
            int side;
            switch (size)
            {
                case ModalSize.TINY: side = 16; break;
                case ModalSize.SMALL: side = 24; break;
                case ModalSize.LARGE: side = 40; break;
                case ModalSize.FULL: side = 40; break;
                default: side = 32; break;
            }
            iconBox.Width = side;
            iconBox.Height = side;
            iconBox.Top = (HeaderHeight - side) / 2;
            LayoutHeader();
        }

        // The header's colour.
        public void SetHeaderColor(Color color)
        {
            header.BackColor = color;
        }

        // The colour behind the blocks.
        public void SetBodyColor(Color color)
        {
            body.BackColor = color;
            buttonRow.BackColor = color;
        }

        public new Icon Icon
        {
            get { return base.Icon; }
            set
            {
                base.Icon = value;
                iconBox.Image = value == null ? null : value.ToBitmap();
                LayoutHeader();
            }
        }

        // The title.
        public void SetTitle(string title)
        {
            Text = title;
            titleLabel.Text = title;
        }

        public void AppendDisplayView(string title)
        {
            SetTitle(title);
        }

        // A block of text; scrollable puts a long text in a box of its own with a scroll bar.
        public void AppendDisplayText(string text, bool scrollable, ContentAlignment alignment, float spacing, float widthRatio, bool bold, string name, Color? foreColor)
        {
            int width = Convert.ToInt32(ContentWidth * (widthRatio > 0 ? widthRatio : 1f));
            Font font = bold ? AppFonts.BaseFontBold : Font;
            Size textSize = TextRenderer.MeasureText(text ?? "", font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak);
            Control block;
            if (scrollable)
            {
                block = new TextBox
                {
                    Multiline = true,
                    ReadOnly = true,
                    TabStop = false,
                    ScrollBars = ScrollBars.Vertical,
                    BorderStyle = BorderStyle.None,
                    BackColor = body.BackColor,
                    Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                    Height = Math.Min(textSize.Height + 8, 240)
                };
            }
            else
            {
                block = new Label { AutoSize = false, TextAlign = alignment, Text = text, Height = textSize.Height + 8 };
            }
            block.Name = name;
            block.Font = font;
            block.Width = width;
            block.ForeColor = foreColor ?? ThemeColors.TextColor;
            AddBlock(block, spacing);
        }

        // A control of its own; unless keepWidth it takes widthRatio of the dialog's width.
        public void AppendDisplayControl(Control control, float widthRatio, bool keepWidth, string name)
        {
            if (!keepWidth)
            {
                control.Width = Convert.ToInt32(ContentWidth * (widthRatio > 0 ? widthRatio : 1f));
            }
            if (!string.IsNullOrEmpty(name))
            {
                control.Name = name;
            }
            AddBlock(control, 0f);
        }

        // A button in the button row; its handler decides whether the dialog closes (Dismiss).
        public void AppendDisplayButton(string text, Image image, EventHandler click, string name, string hint)
        {
            ImageButton button = CreateButton(text, image, ThemeColors.FocusColor);
            button.Name = name;
            if (!string.IsNullOrEmpty(hint))
            {
                new ToolTip().SetToolTip(button, hint);
            }
            if (click != null)
            {
                button.Click += click;
            }
            buttonRow.Controls.Add(button);
        }

        public void AppendDisplayIconButtonLink(string text, Image image, EventHandler click, string name, string hint)
        {
            AppendDisplayButton(text, image, click, name, hint);
        }

        // A button that closes the dialog.
        public void AppendCloseButton(string text)
        {
            ImageButton button = CreateButton(text, null, ThemeColors.SecondaryGreyHover);
            button.Click += (sender, e) => Dismiss();
            buttonRow.Controls.Add(button);
        }

        public TextField AppendDisplayInput(string label, int lines, string text, bool password, string hint, ColorScheme validator)
        {
            int height = 80 + Math.Max(0, lines - 1) * 20;
            TextField field = FieldFactory.CreateTextField(label, ContentWidth, height, 0);
            TextBox editor = field.TextEditor();
            editor.Multiline = lines > 1;
            editor.UseSystemPasswordChar = password;
            editor.Text = text;
            field.SubText = hint;
            field.Validator = validator;
            inputs.Add(field);
            AddBlock(field, 0f);
            return field;
        }

        public void AppendDisplaySplitLine(string color)
        {
            Label line = new Label { AutoSize = false, Height = 1, Width = ContentWidth, BackColor = ColorTranslator.FromHtml(color) };
            AddBlock(line, 1f);
        }

        // Checks every input field (each shows its own error); true when all pass.
        public bool ValidateInputs()
        {
            bool valid = true;
            foreach (FieldBase field in inputs)
            {
                valid &= field.CheckValidity();
            }
            return valid;
        }

        // Popup: no window frame, the header is the only chrome.
        public void SetPopup(bool popup)
        {
            FormBorderStyle = popup ? FormBorderStyle.None : FormBorderStyle.FixedDialog;
        }

        public void MakeaPopup(bool popup)
        {
            SetPopup(popup);
        }

        // Whether the user may close the dialog other than by its buttons (close box, Escape, the window frame).
        public void AllowClosing(bool closeable)
        {
            this.closeable = closeable;
            closeBox.Visible = closeable;
            ControlBox = closeable;
        }

        public void SetCloseable(bool closeable)
        {
            AllowClosing(closeable);
        }

        public void Dismiss()
        {
            closingByCode = true;
            Close();
        }

        public void CloseDialog()
        {
            Dismiss();
        }

        void AddBlock(Control block, float spacing)
        {
            block.Margin = new Padding(0, Convert.ToInt32(spacing * BlockSpacing), 0, Convert.ToInt32(spacing * BlockSpacing));
            body.Controls.Add(block);
        }

        ImageButton CreateButton(string text, Image image, Color color)
        {
            ImageButton button = new ImageButton
            {
                Text = text,
                Font = AppFonts.BaseFont,
                ForeColor = ImageExtensions.PickContrastColor(color, null, null),
                TextAlign = ContentAlignment.MiddleCenter,
                Height = ButtonRowHeight - 16,
                Cursor = Cursors.Hand,
                Margin = new Padding(4, 0, 4, 0)
            };
            button.SetFillColor(color);
            button.SetCornerRadius(6);
            if (image != null)
            {
                button.Image = ImageExtensions.ResizeImage(ImageExtensions.TintImage(image, button.ForeColor), new Size(20, 20), true);
            }
            button.Width = Math.Max(96, TextRenderer.MeasureText(text ?? "", button.Font).Width + 24 + (image != null ? 24 : 0));
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int blocks = body.Padding.Vertical;
            foreach (Control block in body.Controls)
            {
                blocks += block.Height + block.Margin.Vertical;
            }
            int buttons = buttonRow.Controls.Count > 0 ? ButtonRowHeight : 0;
            buttonRow.Visible = buttons > 0;
            Rectangle area = Screen.FromControl(this).WorkingArea;
            int height = Math.Min(HeaderHeight + blocks + buttons, area.Height * 9 / 10);
            ClientSize = new Size(ClientSize.Width, height);
            if (Owner == null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && closeable)
            {
                Dismiss();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!closingByCode && !closeable && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            closingByCode = false;
            base.OnFormClosing(e);
        }
    }
}
