using System.Windows.Forms;
using System.Drawing;
using System;
using App.CaptureCrypto;
using App.Strings;
using Shared;

namespace App.Background
{
    /// <summary>
    /// A framed password field with a submit button. OnSuccess fires once the text passes Policy.
    /// </summary>
    class PasswordPrompt
    {
        public ColorScheme Policy;

        public HostField Frame;
        public ImageButton SubmitButton;
        public TextBox PasswordBox;
        int viewHeight = 120;
        public Action OnSuccess;

        public PasswordPrompt(int width, Action onConfirmed)
        {
            this.OnSuccess = onConfirmed;
            Policy = ColorScheme.createDefaultValidator(StringTable.GetCachedString891(), false);
            setUp(width);
        }

        void setUp(int viewWidth)
        {
            Frame = new HostField
            {
                Width = viewWidth,
                Height = viewHeight,
                Font = AppFonts.BaseFont,
                Margin = new Padding(6),
                BackColor = ThemeColors.SecondaryGrey
            };
            Frame.UnfocusedColor = ThemeColors.ChartBlueColor;
            Frame.FocusedColor = ThemeColors.WarningColor;
            Frame.ErrorColor = ColorTranslator.FromHtml(StringTable.GetBaseColorText());
            Frame.Text = StringTable.GetCachedString891();

            FlowLayoutPanel group = new FlowLayoutPanel()
            {
                AutoSize = false,
                FlowDirection = FlowDirection.LeftToRight,
                Width = viewWidth,
                Height = viewHeight / 2 - 12,
                Padding = new Padding(0)
            };
            // The icon is square and as tall as the row.
            PictureBox icon = new PictureBox
            {
                Image = ImageExtensions.TintImage(TestCentre.Properties.Resources.password, ThemeColors.TabBackColor),
                SizeMode = PictureBoxSizeMode.Zoom,
                Width = group.Height,
                Height = group.Height,
                Margin = new Padding(0)
            };
            PasswordBox = new TextBox
            {
                Font = new Font(StringTable.GetFontNameText(), 18, FontStyle.Bold),
                Margin = new Padding(4, 0, 6, 0),
                Height = group.Height,
                AutoSize = false,
                TextAlign = HorizontalAlignment.Center,
            };
            group.Controls.Add(icon);
            group.Controls.Add(PasswordBox);

            SubmitButton = FormFactory.CreateClickableLabel(StringTable.GetCachedString892(), 100, group.Height, 0, 0, ThemeColors.FocusColor, null);
            SubmitButton.Margin = new Padding(0);
            SubmitButton.TextAlign = ContentAlignment.MiddleCenter;
            SubmitButton.setMask(8);
            group.Controls.Add(SubmitButton);
            SubmitButton.Click += (s, e) => tryLogIn();

            // The box fills what the icon, the 100-wide button and its own 4+6 margins leave. A
            // 400-wide row with a 48 icon gives 242.
            group.Resize += (s, e) => 
            {
                PasswordBox.Height = group.Height;
                SubmitButton.Height = group.Height;
                PasswordBox.Width = group.Width - icon.Width - SubmitButton.Width - PasswordBox.Margin.Left - PasswordBox.Margin.Right;
            };

            Frame.AttachEditor(group);
            PasswordBox.GotFocus += (s, e) => {
                Frame.HasFocus = true;
                Frame.Invalidate();
            };
            PasswordBox.LostFocus += (s, e) => {
                Frame.HasFocus = false;
                Frame.Invalidate();
            };
            PasswordBox.TextChanged += (s, e) => {
                if (Policy.isValid(PasswordBox.Text))
                {
                    Frame.SubText = StringTable.GetText0();
                    Frame.HasError = false;
                } else
                {
                    Frame.SubText = Policy.errorText();
                    Frame.HasError = true;
                }
            };
            // Enter is swallowed on KeyDown so the box does not act on it. Submitting waits for
            // KeyUp, once per key release.
            PasswordBox.KeyDown += (s, e) => {
                if (e.KeyData == Keys.Enter || e.KeyData == Keys.Return)
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
            };
            PasswordBox.KeyUp += (s, e) =>
            {
                if (e.KeyData == Keys.Enter || e.KeyData == Keys.Return)
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    tryLogIn();
                }
            };
        }

        private void tryLogIn()
        {
            string passwordString = PasswordBox.Text;
            // Invalid text does nothing here, because TextChanged already shows the error.
            if (!Policy.isValid(passwordString)) return;
            passwordString = Policy.filter(passwordString);
            // The frame is disabled before OnSuccess, and nothing here enables it again. The owner
            // calls SetEnabled(true) to allow another try.
            SetEnabled(false);
            if(OnSuccess != null)
            {
                OnSuccess();
            }
        }

        public void SetEnabled(bool allow)
        {
            Frame.Enabled = allow;
        }
    }
}
