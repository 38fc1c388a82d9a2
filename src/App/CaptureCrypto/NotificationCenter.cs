using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace App.CaptureCrypto
{
    /// <summary>
    /// What a notice shows: title, text, icon, and how long it stays (milliseconds).
    /// </summary>
    class NotificationBuilder
    {
        public string Title { get; private set; } = "";
        public string Content { get; private set; } = "";
        public Image Icon { get; private set; }
        public int Timeout { get; private set; } = 6000;

        public NotificationBuilder setTitle(string title)
        {
            Title = title;
            return this;
        }

        public NotificationBuilder setContent(string content)
        {
            Content = content;
            return this;
        }

        public NotificationBuilder setIcon(Image icon)
        {
            Icon = icon;
            return this;
        }

        public NotificationBuilder setTimeout(int milliseconds)
        {
            Timeout = milliseconds;
            return this;
        }
    }

    /// <summary>
    /// Notices in the corner of the screen: addItem makes a notice window of a width at the left, middle or right of
    /// the screen's bottom (above the notices already open), addData fills and shows it; it closes on a click or when
    /// its time is up.
    /// </summary>
    class NotificationCenter : Form
    {
        const int Gap = 8;
        static readonly List<NotificationCenter> openNotices = new List<NotificationCenter>();

        readonly Lib.ItemAlignment alignment;
        readonly Timer timer = new Timer();

        NotificationCenter(int width, Lib.ItemAlignment alignment)
        {
            this.alignment = alignment;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = ThemeColors.SecondaryGrey;
            Padding = new Padding(12);
            Width = width;
            timer.Tick += (sender, e) => Close();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public static NotificationCenter addItem(int width, Lib.ItemAlignment alignment)
        {
            return new NotificationCenter(width, alignment);
        }

        public void addData(NotificationBuilder data)
        {
            int textLeft = Padding.Left;
            if (data.Icon != null)
            {
                Controls.Add(new PictureBox { Image = data.Icon, SizeMode = PictureBoxSizeMode.Zoom, Left = Padding.Left, Top = Padding.Top, Width = 40, Height = 40 });
                textLeft += 40 + Gap;
            }
            int textWidth = Width - textLeft - Padding.Right;
            Label title = new Label { Text = data.Title, Font = AppFonts.BaseFontBold, ForeColor = Color.White, Left = textLeft, Top = Padding.Top, Width = textWidth, AutoSize = false };
            title.Height = TextRenderer.MeasureText(data.Title ?? "", title.Font, new Size(textWidth, int.MaxValue), TextFormatFlags.WordBreak).Height + 4;
            Label content = new Label { Text = data.Content, Font = AppFonts.BaseFont, ForeColor = Color.WhiteSmoke, Left = textLeft, Top = title.Bottom + 4, Width = textWidth, AutoSize = false };
            content.Height = TextRenderer.MeasureText(data.Content ?? "", content.Font, new Size(textWidth, int.MaxValue), TextFormatFlags.WordBreak).Height + 4;
            Controls.Add(title);
            Controls.Add(content);
            Height = Math.Max(content.Bottom, 40 + Padding.Top) + Padding.Bottom;
            foreach (Control control in Controls)
            {
                control.Click += (sender, e) => Close();
            }
            Click += (sender, e) => Close();

            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            int bottom = area.Bottom - Gap;
            foreach (NotificationCenter notice in openNotices)
            {
                bottom = Math.Min(bottom, notice.Top - Gap);
            }
            int left = alignment == Lib.ItemAlignment.Left ? area.Left + Gap
                : alignment == Lib.ItemAlignment.Center ? area.Left + (area.Width - Width) / 2
                : area.Right - Width - Gap;
            Location = new Point(left, bottom - Height);
            openNotices.Add(this);
            timer.Interval = Math.Max(1, data.Timeout);
            timer.Start();
            Show();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            timer.Dispose();
            openNotices.Remove(this);
            base.OnFormClosed(e);
        }
    }
}
