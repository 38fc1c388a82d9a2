using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Background;
using App.CaptureCrypto;
using Newtonsoft.Json.Linq;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // The main window at start, the UI kit: required fields showing their rule's error, the status strip switching
    // between ready and busy, a message dialog opening and closing, the factory's browser and input validator, the
    // painting of strip items and drawn controls, the layout handlers, badges and SVG paths.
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
            var field = new TextField { Validator = ThemeProvider.UsernameValidator() };
            field.TextEditor().Text = "   ";
            Assert.True(field.HasError);
            Assert.Equal("Invalid username format", field.SubText);

            field.TextEditor().Text = " ada ";
            Assert.False(field.HasError);
            Assert.Equal("", field.SubText);
            Assert.Equal("ada", field.DisplayText());
            ColorScheme centreId = ThemeProvider.CentreIdValidator();
            Assert.False(centreId.Accepts(""));
            Assert.Equal("Invalid centre id format", centreId.ErrorMessage());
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
                open.Dismiss();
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

        static Color PixelOf(Control control, int x, int y)
        {
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
                return bitmap.GetPixel(x, y);
            }
        }

        [Fact]
        public void KitControlsDrawTheirPieAndFillWhereverTheyArePlacedAndRepaintOnANewValue()
        {
            var toggle = new CircleToggleButton { Size = new Size(40, 40) };
            toggle.SetHoverEnabled(false);
            Assert.Equal(toggle.GetFillColor().ToArgb(), PixelOf(toggle, 20, 20).ToArgb());

            var pie = new PieChart(Color.Red) { Location = new Point(50, 50), Size = new Size(40, 40) };
            pie.SetSweepAngle(360f);
            Assert.Equal(Color.Red.ToArgb(), PixelOf(pie, 20, 20).ToArgb());

            var progress = new TriangleProgress { Size = new Size(60, 30) };
            progress.CreateControl();
            progress.Show();
            int invalidated = 0;
            progress.Invalidated += (s, e) => invalidated++;
            progress.SetValue(50);
            Assert.Equal(50, progress.GetValue());
            Assert.True(invalidated > 0);
        }

        [Fact]
        public void FadeTransitionFinishesOverAPictureBoxWithABackgroundImageThatPaintsAfterwards()
        {
            foreach (Image image in new[] { null, new Bitmap(20, 20) })
            {
                var box = new PictureBox { Size = new Size(20, 20), BackgroundImage = new Bitmap(20, 20), Image = image };
                var fade = new FadeTransition(box, new Bitmap(20, 20), new Bitmap(20, 20), new Transition(1), null, true);
                fade.Finish();
                Assert.True(fade.IsFinished());
                Assert.NotNull(box.Image);
                using (var bitmap = new Bitmap(20, 20))
                    box.DrawToBitmap(bitmap, new Rectangle(0, 0, 20, 20));
            }
        }

        [Fact]
        public void CalculatorRejectsATypedStatementThatStartsWithMultiplyOrDivide()
        {
            var host = new Panel { Size = new Size(400, 500) };
            new CalculatorPanel(host, new Control[0], 300);
            TextBox box = (TextBox)host.Controls[0].Controls[1].Controls[0];
            MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            Action<string> type = keys =>
            {
                foreach (char key in keys)
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102, (IntPtr)key, IntPtr.Zero) });   // WM_CHAR
            };
            type("2*3");
            Assert.Equal("2\u00D73", box.Text);
            box.Text = "";
            type("*3");
            Assert.Equal("3", box.Text);
            box.Text = "";
            type("/3");
            Assert.Equal("3", box.Text);
        }

        [Fact]
        public void LayoutHandlersFitTheContainerItselfAndCentreAChildOfNoWidth()
        {
            var outer = new Panel { Size = new Size(200, 200) };
            var container = new Panel { Size = new Size(100, 50) };
            container.Controls.Add(new Panel { Top = 10, Height = 60, Width = 30 });
            outer.Controls.Add(container);
            ControlLayout.FitParentHeightToChildren(container, EventArgs.Empty);
            ControlLayout.FitParentWidthToChildren(container, EventArgs.Empty);
            Assert.Equal(new Size(30, 70), container.Size);
            Assert.Equal(new Size(200, 200), outer.Size);

            var parent = new Panel { Size = new Size(100, 40) };
            var child = new Panel { Left = 0, Width = 0, Margin = Padding.Empty };
            parent.Controls.Add(child);
            ControlLayout.ScaleFirstChildWidth(parent, EventArgs.Empty);
            Assert.Equal(0, child.Width);
            Assert.Equal(50, child.Left);
            child.Left = 0;
            ControlLayout.ScaleChildrenWidths(parent, EventArgs.Empty);
            Assert.Equal(0, child.Width);
            Assert.Equal(50, child.Left);
        }

        [Fact]
        public void BorderedTextBadgeFillsInsideItsBorder()
        {
            using (var badge = (Bitmap)ImageExtensions.CreateTextBadge("", new Size(40, 20), SystemFonts.DefaultFont, Color.Black, Color.White, true, 4, 2, Color.Red))
            {
                Assert.Equal(Color.Red.ToArgb(), badge.GetPixel(0, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), badge.GetPixel(20, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), badge.GetPixel(20, 10).ToArgb());
            }
        }

        [Fact]
        public void SvgPathsKeepTheirQuadraticCurvesSubpathsAndRelativeAndArcCommands()
        {
            using (GraphicsPath quadratic = ImageExtensions.ParseSvgPath("M0 0 Q30 30 60 0"))
            {
                Assert.Equal(new[] { new PointF(0, 0), new PointF(20, 20), new PointF(40, 20), new PointF(60, 0) }, quadratic.PathPoints);
            }
            using (GraphicsPath twoLines = ImageExtensions.ParseSvgPath("M0 0 L10 0 M20 0 L30 0"))
            {
                Assert.Equal((byte)PathPointType.Start, twoLines.PathTypes[2]);
            }
            using (GraphicsPath smooth = ImageExtensions.ParseSvgPath("M0 0 q10 10 20 0 t20 0"))
            {
                Assert.Equal(new PointF(40, 0), smooth.PathPoints.Last());
                Assert.Equal(new PointF(20, 0), smooth.PathPoints[3]);
            }
            foreach (string arc in new[] { "M0 0 A10 10 0 0 1 20 0", "M0 0 a10 10 0 0 1 20 0" })
            {
                using (GraphicsPath path = ImageExtensions.ParseSvgPath(arc))
                {
                    RectangleF bounds = path.GetBounds();
                    Assert.InRange(bounds.Top, -10.5f, -9.5f);
                    Assert.InRange(bounds.Right, 19.5f, 20.5f);
                    Assert.InRange(path.PathPoints.Last().X, 19.9f, 20.1f);
                }
            }
        }
    }
}
