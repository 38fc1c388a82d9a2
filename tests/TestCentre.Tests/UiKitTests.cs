using System.Linq;
using System.Windows.Forms;
using App.Background;
using App.CaptureCrypto;
using Shared;
using Xunit;

namespace TestCentre.Tests
{
    // The UI kit: the field rules as FieldBase calls them (ColorScheme.buz / bva / bvb), a field showing its rule's
    // error, the status strip switching between ready and busy, and a message dialog opening and closing.
    // In the serial collection of the other tests that make WinForms controls: Mono's WinForms breaks when test
    // classes on parallel threads make them.
    [Collection("database")]
    public class UiKitTests
    {
        static void AssertFails(ColorScheme rule, string input)
        {
            Assert.False(rule.buz(input));
            Assert.NotEqual("", rule.bva());
        }

        static void AssertPasses(ColorScheme rule, string input)
        {
            Assert.True(rule.buz(input));
            Assert.Equal("", rule.bva());
        }

        [Fact]
        public void RegexValidatorMatchesItsPattern()
        {
            ColorScheme rule = new RegexValidator(@"^\d{3}$", "Code");
            AssertFails(rule, "12a");
            AssertPasses(rule, "123");
        }

        [Fact]
        public void LengthValidatorBoundsTrimmedInput()
        {
            ColorScheme rule = new LengthValidator(2, 4, "Code");
            AssertPasses(rule, "  ab  ");
            AssertFails(rule, "a");
            string rangeMessage = rule.bva();
            AssertFails(rule, "abcde");

            ColorScheme exact = new LengthValidator(3, 3, "Code");
            AssertFails(exact, "ab");
            Assert.NotEqual(rangeMessage, exact.bva());

            ValidatorBase untrimmed = new LengthValidator(3, 3, "Code") { TrimInput = false };
            AssertPasses(untrimmed, " ab");
        }

        [Fact]
        public void RangeValidatorNeedsANumberInRange()
        {
            ColorScheme rule = new RangeValidator(1, 10, "Score");
            AssertPasses(rule, "10");
            AssertFails(rule, "11");
            string outOfRange = rule.bva();
            AssertFails(rule, "ten");
            Assert.NotEqual(outOfRange, rule.bva());
        }

        [Fact]
        public void ListValidatorComparesCaseAsSet()
        {
            ValidatorBase rule = new ListValidator(new[] { "Science", "Arts" }, "Class");
            AssertPasses(rule, " science ");
            AssertFails(rule, "Commerce");
            rule.CaseSensitive = true;
            AssertFails(rule, "science");
        }

        [Fact]
        public void DefaultValidatorRequiresTextAndFiltersIt()
        {
            ColorScheme required = ColorScheme.createDefaultValidator("Regno", false);
            AssertFails(required, "   ");
            AssertPasses(required, " R1 ");
            Assert.Equal("R1", required.bvb(" R1 "));
            AssertPasses(ColorScheme.FromName("Note", true), "");

            ValidatorBase kept = new RegexValidator(".*") { TrimInput = false };
            Assert.Equal(" pw ", kept.bvb(" pw "));
        }

        [Fact]
        public void TextFieldShowsItsValidatorsError()
        {
            var field = new TextField { Validator = new RangeValidator(1, 10, "Score") };
            field.TextEditor().Text = "42";
            Assert.True(field.HasError);
            Assert.Equal(field.Validator.bva(), field.SubText);
            Assert.NotEqual("", field.SubText);

            field.TextEditor().Text = "7";
            Assert.False(field.HasError);
            Assert.Equal("", field.SubText);
            Assert.Equal("7", field.DisplayText());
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
    }
}
