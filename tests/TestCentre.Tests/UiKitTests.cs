using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Background;
using App.CaptureCrypto;
using Newtonsoft.Json.Linq;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // The main window at start, the UI kit: required fields showing their rule's error, the status strip switching
    // between ready and busy, and a message dialog opening and closing.
    // In the serial collection of the other tests that make WinForms controls: Mono's WinForms breaks when test
    // classes on parallel threads make them.
    [Collection("database")]
    public class UiKitTests : IDisposable
    {
        readonly TestSettings settings = new TestSettings();

        public void Dispose()
        {
            settings.Dispose();
        }

        [Fact]
        public void MainWindowStartsWithItsStripsAndTheServerAddressOfTheSettingsFile()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ClientSettings.SettingsFileName);
            string endpoint = (string)JObject.Parse(File.ReadAllText(file))["server_endpoint"];
            // a new program: no server strip made yet
            typeof(ServerStatus).GetField("sharedInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            var form = new MainForm();   // kept, as the program keeps it: disposing it would dispose the shared strips

            Assert.Contains(ServerStatus.GetInstance().ItemList, form.Controls.Cast<Control>());
            Assert.Contains(StatusIndicator.GetInstance().ItemList, form.Controls.Cast<Control>());
            Assert.Equal(endpoint, ServerStatus.GetInstance().ServerItem.getText());
            Assert.StartsWith(ClientSettings.DataFolder, TestCentreContext.DataSource);

            // under a language other than the neutral one, WinForms asks for satellite resources: none is packed
            var resolve = typeof(Program).GetMethod("CurrentDomain_AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Null(resolve.Invoke(null, new object[] { null, new ResolveEventArgs("System.Windows.Forms.resources, Version=4.0.0.0, Culture=de-DE, PublicKeyToken=b77a5c561934e089") }));
        }

        [Fact]
        public void RequiredFieldsFilterTheirTextAndNameThemselvesInTheirErrors()
        {
            var field = new TextField { Validator = ThemeProvider.ezn() };
            field.TextEditor().Text = "   ";
            Assert.True(field.HasError);
            Assert.Equal("Invalid username format", field.SubText);

            field.TextEditor().Text = " ada ";
            Assert.False(field.HasError);
            Assert.Equal("", field.SubText);
            Assert.Equal("ada", field.DisplayText());
            ColorScheme centreId = ThemeProvider.GetAccentColor();
            Assert.False(centreId.buz(""));
            Assert.Equal("Invalid centre id format", centreId.bva());
        }

        [Fact]
        public void StatusStripTurnsBusyWhileAnItemIsAdded()
        {
            StatusIndicator status = StatusIndicator.GetInstance();
            ItemList strip = status.ItemList;
            int shown = strip.Controls.Count;
            Assert.Equal(ThemeColors.BorderColor, strip.BackColor);

            string first = status.AddItem("Loading", null, Lib.ItemAlignment.Center, null);
            string second = status.AddItem("Uploading", null, Lib.ItemAlignment.Center, null);
            Assert.Equal(ThemeColors.GridLineColor, strip.BackColor);
            Assert.Equal(shown + 2, strip.Controls.Count);
            Assert.NotNull(status.FindItem(first));

            status.RemoveItem(first);
            Assert.Equal(ThemeColors.GridLineColor, strip.BackColor);
            status.RemoveItem(second);
            Assert.Equal(ThemeColors.BorderColor, strip.BackColor);
            Assert.Equal(shown, strip.Controls.Count);
            Assert.Null(status.FindItem(first));
        }

        [Fact]
        public void MessageDialogOpensAndCloses()
        {
            string seenTitle = null;
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                ModalDialog open = Application.OpenForms.OfType<ModalDialog>().FirstOrDefault();
                if (open == null || !open.Visible)
                {
                    return;
                }
                timer.Stop();
                seenTitle = open.Text;
                open.bae();
            };
            timer.Start();
            FormFactory.ShowMessageDialog("Saved.", "Result");
            timer.Dispose();
            Assert.Equal("Result", seenTitle);
        }

        [Fact]
        public void WebBrowserFromTheFactoryStandsAtTheGivenPlace()
        {
            var browser = FormFactory.CreateWebBrowser(10, 40, 300, 120);
            Assert.Equal(10, browser.Left);
            Assert.Equal(40, browser.Top);
            browser.Dispose();
        }

        [Fact]
        public void InputValidatorJudgesTheTextAsItIsAfterEachChange()
        {
            var field = new TextField();
            FormFactory.AttachInputValidator(field, "^[0-9]*$", "Digits only");
            field.TextEditor().AppendText("1");
            Assert.False(field.HasError);
            field.TextEditor().AppendText("a");
            Assert.True(field.HasError);
            Assert.Equal("Digits only", field.SubText);
            field.TextEditor().Text = "12";
            Assert.False(field.HasError);
        }

        [Fact]
        public void StripItemsLeaveTheGraphicsOfTheirPaintEventUsable()
        {
            ListItem[] items = { FormFactory.CreateImageItem("Ready", null, Lib.ItemAlignment.Left), FormFactory.CreateImageTextItem("Open", null, Lib.ItemAlignment.Left), FormFactory.CreateTextItem("Live", Lib.ItemAlignment.Left) };
            using (var bitmap = new Bitmap(200, 40))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                foreach (ListItem item in items)
                {
                    typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.HostControl, new object[] { new PaintEventArgs(graphics, new Rectangle(0, 0, 200, 40)) });
                    graphics.FillRectangle(Brushes.White, 0, 0, 1, 1);
                }
            }
        }
    }
}
