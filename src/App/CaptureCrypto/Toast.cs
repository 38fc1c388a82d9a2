/*
 * Shows a single short message centred over a parent control and removes it after a timeout. Every
 * field is static, so a new Show disposes any message still visible and restarts the shared timer.
 * The tick handler disposes the panel and stops the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;

namespace App.CaptureCrypto
{
    public class Toast
    {
        private static readonly Timer timer = new Timer();
        private static bool tickAttached = false;
        private static Panel panel;
        /// <summary>
        /// The background colour is parsed from an HTML colour string held in the string table.
        /// </summary>
        private static System.Drawing.Color backColor = ColorTranslator.FromHtml(StringTable.gri());
        /// <summary>
        /// Display times in milliseconds, usable as the interval argument of Show.
        /// </summary>
        public const int LongDuration = 10000;
        public const int MediumDuration = 6000;
        public const int ShortDuration = 3000;

        public static void Show(Control parent, string text, int interval = MediumDuration)
        {
            if (panel != null)
                panel.Dispose();

            timer.Enabled = false;
            panel = new Panel() { BackColor = Toast.backColor, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            var label = new Label()
            {
                Text = text,
                Left = 5,
                Top = 5,
                Padding = new Padding(10),
                AutoSize = true,
                ForeColor = System.Drawing.Color.White,
                Font = new System.Drawing.Font(StringTable.grh(), 11f, System.Drawing.FontStyle.Regular)
            };
            panel.Controls.Add(label);
            // Each Show creates its own Font, so the font is disposed together with its label.
            label.Disposed += (s, e) => label.Font.Dispose();
            parent.Controls.Add(panel);
            // The panel is centred using its size after it has been added to the parent.
            panel.Left = (parent.Width - panel.Width) / 2;
            panel.Top = (parent.Height - panel.Height) / 2;
            panel.BringToFront();
            // The flag ensures the tick handler is attached only once across all calls, so one
            // tick runs the handler a single time.
            if (!tickAttached)
                timer.Tick += OnTimerTick;
            tickAttached = true;
            timer.Interval = interval;
            timer.Enabled = true;
        }

        private static void OnTimerTick(object sender, EventArgs e)
        {
            panel.Dispose();
            timer.Enabled = false;
        }
    }
}
