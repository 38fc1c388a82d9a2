using App.Background;
using App.CaptureCrypto;
using App.Strings;
using Xunit;

namespace TestCentre.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void PathSeparatorAndEmptyTextAreWhatProgramMainJoinsWith()
        {
            Assert.Equal("", StringTable.GetText0());
            Assert.Equal(";", StringTable.GetText284());
        }

        [Fact]
        public void ValidatorMessagesFormatWithTheArgumentsTheValidatorsPass()
        {
            var exact = new LengthValidator(4, 4, "PIN");
            Assert.False(exact.Validate("12"));
            Assert.Contains("PIN", exact.Message);
            Assert.Contains("4", exact.Message);

            var range = new RangeValidator(1, 5, "Seat");
            Assert.False(range.Validate("9"));
            Assert.Contains("Seat", range.Message);
            Assert.Contains("5", range.Message);
        }

        [Fact]
        public void ExamKeysAreTheFieldKeysTheExamServerReads()
        {
            Assert.Equal(FieldKeys.RegnoKey, StringTable.GetCachedString934());
            Assert.Equal(FieldKeys.TestCodeKey, StringTable.GetCachedString975());
            Assert.Equal(FieldKeys.TestDataKey, StringTable.GetCachedString976());
            Assert.Equal(FieldKeys.InfoKey, StringTable.GetCachedString980());
            Assert.Equal(FieldKeys.ConfigKey, StringTable.GetCachedString981());
            Assert.Equal(FieldKeys.CbtKey, StringTable.GetCachedString982());
            Assert.Equal(FieldKeys.SettingsKey, StringTable.GetCachedString1024());
        }

        [Fact]
        public void UrlPatternJoinsUrlsAndTheDefaultDesKeyRoundTrips()
        {
            Assert.Equal("http://localhost/api/test/a.png", AppUtilities.JoinPaths("http://localhost/api", "test", "a.png"));
            Assert.Equal(System.IO.Path.Combine("data", "a.png"), AppUtilities.JoinPaths("data", "a.png"));
            Assert.Equal("hello", CryptoUtilities.DesDecrypt(CryptoUtilities.DesEncrypt("hello")));
        }
    }
}
