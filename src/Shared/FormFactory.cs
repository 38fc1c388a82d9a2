/*
 * Builds pre-styled WinForms controls and dialogs so screens share one look. Each static method
 * creates a control, applies AppFonts fonts and ThemeColors or string-table colors, and returns it
 * unattached for the caller to add to a parent. Size and position parameters mostly default to
 * NoOffset (zero); where a method measures its text, a zero or too-small size falls back to the
 * measured size plus padding. The shared state is held in static fields: the tooltip, colors and
 * paddings, created once when the class is first used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Background;
using App.CaptureCrypto;
using App.Strings;
using TestCentre.Properties;

namespace Shared
{
    class FormFactory
    {
        public const int LabelSpacing = 1;
        public const int StandardHeight = 25;
        /// <summary>
        /// MinimumGap serves both as the one-pixel height of separator lines and as the unit for
        /// the extra label height (4 × MinimumGap = 4 px).
        /// </summary>
        public const int MinimumGap = 1;
        private const int ButtonPadding = 4;
        private const int TextPadding = 10;
        private const int LabelPadding = 15;
        private const int ControlMargin = 20;
        private const int PickerMargin = 20;
        private const int GroupPadding = 7;
        private const int OverlayPadding = 10;
        /// <summary>
        /// NoOffset is zero; for the width and height of CreateAutoLabel it means "measure the text
        /// instead".
        /// </summary>
        private const int NoOffset = 0;
        /// <summary>
        /// Returns a LabeledDivider of fixed StandardHeight (25 px) in the bold base font, with its
        /// line in the accent color; the caller controls only text, width and position.
        /// </summary>
        public static LabeledDivider CreateDivider(string text, int width, int top = NoOffset, int left = NoOffset)
        {
            LabeledDivider divider = new LabeledDivider()
            {
                Font = AppFonts.BaseFontBold,
                ForeColor = ThemeColors.DarkGrayShade
            };
            divider.SetLineColor(ThemeColors.AccentColor);
            divider.Text = text;
            divider.Width = width;
            divider.Height = StandardHeight;
            divider.Left = left;
            divider.Top = top;
            return divider;
        }
        /// <summary>
        /// A single balloon-style ToolTip instance, so every control that registers a tip through
        /// it shares the same style.
        /// </summary>
        public static ToolTip ToolTipHelper = new ToolTip { IsBalloon = true };
        /// <summary>
        /// Popup-button background, parsed from an HTML color string in the string table when the
        /// class is first used.
        /// </summary>
        private static Color ButtonBackColor = ColorTranslator.FromHtml(    StringTable.hcm());
        private static Color ButtonForeColor = Color.White;
        /// <summary>
        /// Text color for the centered title in CreateHeaderPanel.
        /// </summary>
        private static Color DividerTextColor = Color.FromArgb(255, 192, 255, 255);
        /// <summary>
        /// Default color for the one-pixel lines from CreateHeaderPanel and CreateSeparatorLine; it
        /// is public and static, so reassigning it changes every line created afterwards.
        /// </summary>
        public static Color SeparatorColor = ColorTranslator.FromHtml(     StringTable.GetCachedString700());
        private static Padding ToolbarIconPadding = new Padding(20, 5, 20, 0);
        /// <summary>
        /// Builds a pill-shaped ImageButton: the corner radius is half the height, so both ends are
        /// fully round, and the button widens to fit its text.
        /// </summary>
        public static ImageButton CreateClickableLabel(string text, int width = NoOffset, int height = 40, int left = NoOffset, int top = NoOffset, Color? backColor = null, Image image = null)
        {
            Color color = backColor ?? AppBranding.SecondaryColor;
            int buttonHeight = height;
            // Width is the larger of the request and the measured text plus TextPadding; e.g.
            // width 0 with text measuring 72 px gives 82 px, while a request of 120 keeps 120.
            int buttonWidth = Math.Max(width, TextRenderer.MeasureText(text, AppFonts.BaseFont).Width + TextPadding);
            var label = new ImageButton()
            {
                Left = left,
                Top = top,
                Height = buttonHeight,
            };
            label.SetCornerRadius(buttonHeight / 2);
            label.Width = buttonWidth;
            label.Text = text;
            label.SetFillColor( color);
            label.Font = AppFonts.BaseFont;
            // The text color is picked for contrast against the fill, and the same color tints the
            // optional image below, so both stay readable on any backColor.
            label.ForeColor = ImageExtensions.PickContrastColor(color, null, null);
            label.Cursor = Cursors.Hand;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.ImageAlign = ContentAlignment.MiddleLeft;
            label.SetInnerPadding(ButtonPadding + 2);
            label.SetImageGap(2);
            label.SetHoverEffect(true);

            // The image is tinted to ForeColor, so this must run after ForeColor is set; a null
            // image leaves the button text-only.
            if(image != null){
                label.Image = ImageExtensions.TintImage(image, label.ForeColor);
            }
            return label;
        }

        /// <summary>
        /// Builds a flat popup button in the fixed button colors, at least as large as its measured
        /// text plus TextPadding in each direction; zero for width or height means size to the
        /// text.
        /// </summary>
        public static System.Windows.Forms.Button CreatePopupButton(string text, int width = NoOffset, int height = NoOffset, int top = NoOffset, int left = NoOffset)
        {
            Font font = AppFonts.BaseFont;
            Button button = new Button()
            {
                Text = text,
                Cursor = Cursors.Hand,
                Top = top,
                Left = left,
                FlatStyle = FlatStyle.Popup,
                BackColor = ButtonBackColor,
                ForeColor = ButtonForeColor,
                Font = font,
            };
            SizeF size;
            // The Graphics is disposed right after measuring; MeasureString returns fractional
            // sizes, which Convert.ToInt32 rounds below (e.g. 57.6 becomes 58).
            using (Graphics graphics = button.CreateGraphics())
            {
                size = graphics.MeasureString(text, AppFonts.BaseFont);
            }
            int textWidth = Convert.ToInt32(size.Width) + TextPadding;
            int textHeight = Convert.ToInt32(size.Height) + TextPadding;
            width = Math.Max(width, textWidth);
            height = Math.Max(height, textHeight);
            button.Width = width;
            button.Height = height;
            return button;
        }
        /// <summary>
        /// Creates a non-autosizing label aligned middle-left; passing both width and height gives
        /// a fixed label, while passing zero for either replaces that dimension with the measured
        /// text size.
        /// </summary>
        public static System.Windows.Forms.Label CreateAutoLabel(string text, int top = NoOffset, int left = NoOffset, int width = NoOffset, int height = NoOffset, Font font = null)
        {
            font = ResolveFont(font);
            Label label = new Label()
            {
                Text = text,
                Top = top,
                Left = left,
                AutoSize = false,
                Font = font,
                ForeColor = ThemeColors.TextColor,
                TextAlign = ContentAlignment.MiddleLeft,
            };
            // Text is measured only when a dimension is missing: width gets LabelPadding (15 px)
            // extra and height 4 px extra, so text measuring 60 × 17 yields 75 × 21 when both are
            // zero.
            if (width == NoOffset || height == NoOffset) {
                SizeF size = label.CreateGraphics().MeasureString(text, font);
                width = width == NoOffset ? Convert.ToInt32(size.Width) + LabelPadding : width;
                height = height == NoOffset ? Convert.ToInt32(size.Height) + MinimumGap * 4 : height;
            }

            label.Width = width;
            label.Height = height;
            return label;
        }

        /// <summary>
        /// Resizes an existing label's width to its current text and font, with the same 15 px
        /// padding as CreateAutoLabel, leaving height unchanged; call it after changing Text or
        /// Font.
        /// </summary>
        public static void FitLabelWidth(Label label)
        {
            SizeF size = label.CreateGraphics().MeasureString(label.Text, label.Font);
            int width = Convert.ToInt32(size.Width) + LabelPadding;
            label.Width = width;
        }

        /// <summary>
        /// A null font falls back to AppFonts.BaseFont; any other font is returned as given.
        /// </summary>
        private static Font ResolveFont(Font font)
        {
            if (font == null) {
                font = AppFonts.BaseFont;
            }

            return font;
        }
        /// <summary>
        /// DropDownList style lets the user pick only existing items, not type free text; the zero
        /// margin places the control flush inside layout panels.
        /// </summary>
        public static ComboBox CreateDropDownList(int width, int top = NoOffset, int left = NoOffset, Font font = null)
        {
            font = ResolveFont(font);
            return new ComboBox()
            {
                Width = width,
                Top = top,
                Left = left,
                Font = font,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Margin = new Padding(NoOffset),
            };
        }

        /// <summary>
        /// Builds a StandardHeight panel with a centered title flanked by two one-pixel lines that
        /// fill the space on either side.
        /// </summary>
        public static Panel CreateHeaderPanel(string text, int width, int top = NoOffset, int left = NoOffset)
        {
            int height = StandardHeight;
            Label title = CreateAutoLabel(text, NoOffset, StandardHeight, NoOffset, NoOffset, AppFonts.BaseFont);
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.ForeColor = DividerTextColor;
            // Each side line takes half the width the title leaves, with integer division dropping
            // an odd pixel; e.g. width 300 and title width 80 give 110 px lines, the title at left
            // 110 and the right line from 190.
            int lineWidth = (width - title.Width) / 2;
            // Lines sit one pixel above the title's vertical midpoint; since the title is placed
            // at the panel top, the title's measured height, not the panel height, decides where
            // they fall.
            int lineTop = title.Height / 2 - MinimumGap;
            title.Left = lineWidth;
            title.Top = NoOffset;
            Panel container = new Panel()
            {
                Width = width,
                Height = height,
                Top = top,
                Left = left,
            };

            Label leftLine = new Label()
            {
                Height = MinimumGap,
                BackColor = SeparatorColor,
                Width = lineWidth,
                Left = NoOffset,
                Top = lineTop
            };

            // The title must already be positioned, because this line starts at title.Right.
            Label rightLine = new Label()
            {
                Height = MinimumGap,
                BackColor = SeparatorColor,
                Width = lineWidth,
                Left = title.Right,
                Top = lineTop
            };
            container.Controls.Add(title);
            container.Controls.Add(leftLine);
            container.Controls.Add(rightLine);
            return container;
        }

        /// <summary>
        /// Gera um Separador de Linha
        /// </summary>
        /// <param name="lineWidth">Largura da linha</param>
        /// <param name="top">Posição superior</param>
        /// <param name="left">Posição a esquerda</param>
        /// <param name="color">Cor da linha</param>
        /// <returns></returns>
        public static Label CreateSeparatorLine(int lineWidth, int top = NoOffset, int left = NoOffset, Color? color = null)
        {
            // A label with MinimumGap height serves as the line; a null color uses the shared
            // SeparatorColor.
            return new Label()
            {
                Height = MinimumGap,
                BackColor = color ?? SeparatorColor,
                Width = lineWidth,
                Left = left,
                Top = top,
            };
        }
        /// <summary>
        /// Shows an up-down spinner with a custom display format instead of a calendar drop-down;
        /// width defaults to zero, so callers normally pass one.
        /// </summary>
        public static DateTimePicker CreateDatePicker(int width = NoOffset, int top = NoOffset, int left = NoOffset)
        {
            return new DateTimePicker()
            {
                Width = width,
                Left = left,
                Top = top,
                Font = AppFonts.BaseFont,
                Format = DateTimePickerFormat.Custom,
                CustomFormat = StringTable.grn(),
                ShowUpDown = true,
                Text = StringTable.grz(),
            };
        }

        /// <summary>
        /// Builds an IconLabel in grey with accent hover and rounded corners, with the extra text
        /// as its tooltip; UpdateView is called after all the styling setters.
        /// </summary>
        public static IconLabel CreateImageItem(string text, Image icon, Lib.ItemAlignment alignment, string extra = "", int iconSize = 26)
        {
            IconLabel item = new IconLabel(text, icon, iconSize);
            item.SetNormalBackColor(ThemeColors.SecondaryGrey);
            item.SetHoverBackColor(ThemeColors.AccentColor);
            item.SetNormalForeColor(System.Drawing.Color.WhiteSmoke);
            item.SetHoverForeColor(System.Drawing.Color.White);
            item.SetItemFont(AppFonts.BaseFontBold);
            item.SetAlignment(alignment);
            item.SetToolTip(extra);
            item.SetCornerRadius(36);
            item.UpdateView();
            return item;
        }

        /// <summary>
        /// Same setup as CreateImageItem but for the clickable variant, with the colors swapped
        /// (accent at rest, grey on hover) and no corner radius set.
        /// </summary>
        public static ClickableIconLabel CreateImageTextItem(string text, Image icon, Lib.ItemAlignment alignment, string extra = "", int iconSize = 26)
        {
            ClickableIconLabel item = new ClickableIconLabel(text, icon, iconSize);
            item.SetNormalBackColor(ThemeColors.AccentColor);
            item.SetHoverBackColor(ThemeColors.SecondaryGrey);
            item.SetNormalForeColor(System.Drawing.Color.WhiteSmoke);
            item.SetHoverForeColor(System.Drawing.Color.White);
            item.SetItemFont(AppFonts.BaseFontBold);
            item.SetAlignment(alignment);
            item.SetToolTip(extra);
            item.UpdateView();
            return item;
        }

        /// <summary>
        /// Builds an icon-less ToggleSwitch with the same color scheme as CreateImageTextItem; size
        /// goes to its constructor.
        /// </summary>
        public static ToggleSwitch CreateTextItem(string text, Lib.ItemAlignment alignment, string extra = "", int size = 26)
        {
            ToggleSwitch item = new ToggleSwitch(text, size);
            item.SetNormalBackColor(ThemeColors.AccentColor);
            item.SetHoverBackColor(ThemeColors.SecondaryGrey);
            item.SetNormalForeColor(Color.WhiteSmoke);
            item.SetHoverForeColor(Color.White);
            item.SetItemFont(AppFonts.BaseFontBold);
            item.SetAlignment(alignment);
            item.SetToolTip(extra);
            item.UpdateView();
            return item;
        }
        /// <summary>
        /// Returns a ModalDialog that has not been shown, sized by modalSize, with theme header and
        /// body colors and the application icon; callers add content and show it, as
        /// ShowMessageDialog does.
        /// </summary>
        public static ModalDialog CreateModal(NiceViews.ModalSize modalSize = NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize iconSize = NiceViews.ModalSize.MEDIUM)
        {
            var modal = new ModalDialog{
                Font = AppFonts.BaseFont
            };
            modal.SetWidth(modalSize);
            modal.SetIconSize(iconSize);
            modal.SetHeaderColor(ThemeColors.SelectionColor);
            modal.SetBodyColor(ThemeColors.TabBackColor);
            modal.Icon = AppBranding.AppIcon;
            return modal;
        }
        /// <summary>
        /// Builds a PercentSplitBox tied to parent, 36 px high, with offset handed to SetPercent;
        /// Top is left for the caller to set.
        /// </summary>
        public static PercentSplitBox CreateOverlayLabel(Control parent, string text, int width, int offset, int left = NoOffset)
        {
            PercentSplitBox box = new PercentSplitBox(parent);
            box.SetPercent(offset);
            box.Text = text;
            box.Font = AppFonts.BaseFont;
            box.ForeColor = ThemeColors.SecondaryGreyHover;
            box.Width = width;
            box.Height = 36;
            box.SetTextPadding(OverlayPadding);
            box.SetSplitColor(ThemeColors.SecondaryGrey);
            box.Margin = new Padding(ButtonPadding);
            box.Left = left;
            return box;
        }

        /// <summary>
        /// Validates on every text change: a non-matching value flags the field with message, and a
        /// matching one clears the flag and subtext. Regex.IsMatch finds a match anywhere, so
        /// pattern needs ^ and $ to check the whole value. The initial text is not checked until
        /// edited, and each call adds another handler.
        /// </summary>
        public static void AttachInputValidator(TextField field, string pattern, string message = "Invalid Input")
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            field.TextEditor().TextChanged += (sender, args) =>
            {
                string value = field.TextEditor().Text;
                if (!regex.IsMatch(value)) {
                    field.HasError = true;
                    field.SubText = message;
                    return;
                }

                field.HasError = false;
                field.SubText = StringTable.GetText0();
            };
        }

        /// <summary>
        /// Builds a three-item import menu with icons; a click passes the item's display text to
        /// callback, so callers compare it with the same string-table texts. A null callback makes
        /// clicks do nothing.
        /// </summary>
        public static ContextMenuStrip CreateImportMenu(Action<string> callback)
        {
            ContextMenuStrip menu = new ContextMenuStrip()
            {
                Items =
                {
                    { StringTable.hcj(),      Resources.xls_import},
                    { StringTable.hck(),      Resources.csv_import},
                    { StringTable.hcl(),   Resources.link }
                },
            };
            menu.ItemClicked += (sender, args) =>
            {
                callback?.Invoke(args.ClickedItem.Text);
            };
            menu.Cursor = Cursors.Hand;
            return menu;
        }

        /// <summary>
        /// Shows a small blocking modal with a centered message and a close button; when actionText
        /// is given, an extra button dismisses the modal and then runs callback.
        /// </summary>
        public static void ShowMessageDialog(string message, string title, string actionText = "", Action callback = null, Form owner = null)
        {
            var modal = CreateModal(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
            modal.AppendDisplayText(
                message,
                false,
                ContentAlignment.MiddleCenter,
                1f,
                1f,
                false,
                StringTable.GetText0(),
                null
            );
            modal.AppendCloseButton(StringTable.GetText25());
            if (!String.IsNullOrEmpty(actionText)) modal.AppendDisplayButton(actionText, null, (sender, args) => { modal.Dismiss(); callback?.Invoke(); }, StringTable.GetText0(), StringTable.GetText0()
            );
            modal.SetTitle(title);
            modal.SetPopup(true);
            // Closing is allowed only when no callback was passed; with a callback but empty
            // actionText, the callback is never invoked.
            modal.AllowClosing(callback == null);
            // With an owner the modal is owned by that form; without one, ShowDialog uses the
            // active window as owner.
            if (owner != null)
            {
                modal.ShowDialog(owner);
                return;
            }

            modal.ShowDialog();
        }

        /// <summary>
        /// Plain DateTimePicker in its default format; note the parameter order is width, left,
        /// top, unlike CreateDatePicker's width, top, left.
        /// </summary>
        public static DateTimePicker CreateTimePicker(int width = 100, int left = NoOffset, int top = NoOffset)
        {
            return new DateTimePicker()
            {
                Font = AppFonts.BaseFont,
                Width = width,
                Left = left,
                Top = top,
            };
        }

        /// <summary>
        /// AutoSize is not set, so the text shows only as far as width allows; the default of 30
        /// leaves little room beyond the box.
        /// </summary>
        public static CheckBox CreateCheckBox(string text, int width = 30, int left = NoOffset, int top = NoOffset)
        {
            return new CheckBox() {
                Text = text,
                Width = width,
                Left = left,
                Top = top,
                Font = AppFonts.BaseFont,
                ForeColor = ThemeColors.TextColor
            };
        }

        /// <summary>
        /// Read-only display grid: users cannot add, delete or reorder, columns fill the width, the
        /// header is fixed at 32 px, and rows alternate WhiteSmoke and White.
        /// </summary>
        public static DataGridView CreateGridView(int width = 200, int height = 400)
        {
            return new DataGridView {
                Width = width,
                Height = height,
                Font = AppFonts.BaseFont,
                BorderStyle = BorderStyle.None,
                ColumnHeadersHeight = 32,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                BackgroundColor = Color.White,
                AllowUserToDeleteRows = false,
                AllowUserToAddRows = false,
                AllowUserToOrderColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                ReadOnly = true,
                ForeColor = Color.Black,
                RowsDefaultCellStyle = { BackColor = Color.WhiteSmoke },
                AlternatingRowsDefaultCellStyle = { BackColor = Color.White },
                ColumnHeadersDefaultCellStyle = { Font = AppFonts.BaseFontBold, ForeColor = Color.Black}
            };
        }

        /// <summary>
        /// Tints each item image to the accent color and resizes it to 28 × 28, then turns off
        /// ToolStrip scaling so that size is drawn unchanged; items without images only get the
        /// scaling change. Calling it again tints and resizes the already processed images.
        /// </summary>
        public static void ApplyMenuIconScaling(ContextMenuStrip menu)
        {
            foreach (ToolStripItem item in menu.Items) {
                if (item.Image != null) {
                    item.Image = ImageExtensions.ResizeImage(ImageExtensions.TintImage(item.Image, ThemeColors.AccentColor), new Size(28, 28), true);
                }

                item.ImageScaling = ToolStripItemImageScaling.None;
            }
        }

        /// <summary>
        /// Embedded browser with drops, scrollbars, shortcuts, context menu and script error
        /// dialogs all turned off, so it acts as a fixed display area.
        /// </summary>
        public static WebBrowser CreateWebBrowser(int left = NoOffset, int top = NoOffset, int width = 100, int height = 50)
        {
            return new WebBrowser() {
                Left = left,
                Top = top,
                Height = height,
                Width = width,
                AllowWebBrowserDrop = false,
                ScrollBarsEnabled = false,
                ScriptErrorsSuppressed = true,
                WebBrowserShortcutsEnabled = false,
                IsWebBrowserContextMenuEnabled = false,
            };
        }

        /// <summary>
        /// Sizes the badge from the measured text: width adds twice the text height as side room,
        /// and height adds 8 px; e.g. text measuring 40 × 15 gives 70 × 23.
        /// </summary>
        public static BadgeLabel CreateBadge(string text, Color? backColor = null, Font font = null)
        {
            font = font ?? AppFonts.BaseFont;
            Color color = backColor ?? Color.White;
            Color foreColor = ImageExtensions.PickContrastColor(color, null, null);
            SizeF textSize = ImageExtensions.MeasureStringSize(text, font, 0, 0);
            BadgeLabel badge = new BadgeLabel()
            {
                Text = text,
                ForeColor = foreColor
            };
            badge.SetBadgeColor(color);
            badge.Font = font;
            badge.Width = Convert.ToInt32(textSize.Width + (textSize.Height * 2));
            badge.Height = Convert.ToInt32(textSize.Height) + 8;
            badge.TextAlign = ContentAlignment.MiddleCenter;
            return badge;
        }

        /// <summary>
        /// Width is assigned before SplitterDistance in the initializer, so the 400 px split fits
        /// the 800 px container; with Panel1 fixed, resizing changes only Panel2, though the user
        /// can still drag the splitter.
        /// </summary>
        public static SplitContainer CreateSplitContainer() => new SplitContainer()
        {
            IsSplitterFixed = false,
            SplitterWidth = 8,
            Width = 800,
            Panel1 = { BackColor = ThemeColors.PrimaryBlue,
            },
            Panel2 = { BackColor = ThemeColors.PrimaryBlue,
            },
            SplitterDistance = 400,
            FixedPanel = FixedPanel.Panel1,
        };
    }
}
