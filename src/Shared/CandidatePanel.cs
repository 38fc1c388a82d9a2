using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.CaptureCrypto;
using App.Strings;

namespace Shared
{
    /// <summary>
    /// A header row: drop-down arrow button, title, and extra buttons packed from the right.
    /// </summary>
    class CandidatePanel
    {
        private Panel panel;
        private ImageButton menuButton;
        private Label title;
        private DropDownPopup menu;
        int areaHeight = 40;
        List<ImageButton> buttonsPool = new List<ImageButton>();

        public Panel Container
        {
            get { return panel; }
        }

        public ImageButton ArrowButton
        {
            get { return menuButton; }
        }

        public Label TitleLabel
        {
            get { return title; }
        }

        public DropDownPopup DropDown
        {
            get { return menu; }
        }

        public CandidatePanel()
        {
            setUp();
        }

        void setUp()
        {
            // The width is a placeholder until ResizeToWidth is called.
            panel = new Panel() { Width = 100, Height = areaHeight };

            int margin = 8;
            int top = 0;
            int titleHeight = 32;

            menuButton = FormFactory.CreateClickableLabel(StringTable.GetText0(), 40, titleHeight, 0, 0, ThemeColors.SuccessColor,
                TestCentre.Properties.Resources.arrow_down1);
            menuButton.setMaskHeight(4);
            menuButton.ImageAlign = ContentAlignment.MiddleCenter;
            menuButton.Text = StringTable.GetText0();
            menuButton.showItemBelow(true);
            menuButton.Top = top;
            menuButton.Left = margin;
            panel.Controls.Add(menuButton);

            title = new Label()
            {
                Font = AppFonts.BaseFont,
                TextAlign = ContentAlignment.MiddleLeft,
                Height = menuButton.Height,
                Left = menuButton.Right + margin,
                Top = menuButton.Top,
                Width = 100,
                ForeColor = ThemeColors.TextColor,
                Text = StringTable.GetText0()
            };
            panel.Controls.Add(title);
            menu = new DropDownPopup();

            // Fits the panel to the button. A 32-high button at top 0 with margin 8 gives 40.
            panel.Height = menuButton.Bottom + margin;

            menuButton.Click += List_Click;
        }

        /// <summary>
        /// The button is placed only by ResizeToWidth. It is brought to front so it covers the
        /// title where they overlap.
        /// </summary>
        public void AddButton(ImageButton button)
        {
            buttonsPool.Add(button);
            button.Top = 0;
            panel.Controls.Add(button);
            button.BringToFront();
        }

        public void ResizeToWidth(int width)
        {
            // Subtracts Left so the panel's right edge lands at the given width.
            width = width - panel.Left;
            panel.Width = width;
            title.Width = width - title.Left - 8;

            int right = width;
            // The first button added sits rightmost. For example, width 500 with buttons 40 then
            // 60 wide puts them at 452 and 384.
            foreach (ImageButton button in buttonsPool)
            {
                button.Left = right - button.Width - 8;
                right = button.Left;
            }
        }

        private void List_Click(object sender, EventArgs e)
        {
            // Opens the drop-down just below the arrow button.
            menu.showUnder(menuButton, new System.Drawing.Point(0, menuButton.Height));
        }
    }
}
