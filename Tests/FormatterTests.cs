using Keysight.STF.Utilities;
using Xunit;

namespace Tests
{
    public class FormatterTests
    {
        [Fact]
        public void FormatEngWritesPrefixAndUnit()
        {
            Assert.Equal("1.5 mV", Formatter.FormatEng(0.0015, "V"));
        }
    }
}
