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
    }
}
