using System.Globalization;
using System.Threading;
using EvlaZo.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvlaZo.Tests.Common
{
    public class StringHelperTests
    {
        [Fact]
        public void ParseIntGivesDefaultOnBadInputAndTrims()
        {
            Assert.Equal(7, StringHelper.ParseInt("abc", 7));
            Assert.Equal(7, StringHelper.ParseInt(null, 7));
            // Without a default, bad input such as "12.5" gives 0; ParseInt does not round.
            Assert.Equal(0, StringHelper.ParseInt("12.5"));
            Assert.Equal(42, StringHelper.ParseInt(" 42 ", 7));
        }

        [Fact]
        public void ConvertToIntRoundsDecimalTextAndGivesZeroOnBadInput()
        {
            // ConvertToInt, unlike ParseInt, accepts decimal text and rounds it, so 12.6 gives 13.
            Assert.Equal(13, StringHelper.ConvertToInt("12.6"));
            Assert.Equal(-5, StringHelper.ConvertToInt(" -5 "));
            Assert.Equal(0, StringHelper.ConvertToInt("x1"));
        }

        [Fact]
        public void NumbersAreReadTheSameInEveryCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, so a culture-dependent parse would
                // misread "0.75"; the expected values show the period is always used.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(0.75f, StringHelper.ObjectToFloat("0.75"));
                Assert.Equal(1.5, StringHelper.ParseDouble("1.5", 0));
                Assert.Equal(0f, StringHelper.ObjectToFloat("sim"));
            }
            finally
            {
                // The culture belongs to the thread and xUnit reuses threads, so it is restored
                // even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void ParseBoolReadsOnlyTrueAndFalse()
        {
            Assert.True(StringHelper.ParseBool(" TRUE "));
            // "1" is not accepted as true; the second argument is only the default, which is why
            // the same input gives true here and false on the next line.
            Assert.True(StringHelper.ParseBool("1", true));
            Assert.False(StringHelper.ParseBool("1"));
            // ParseBoolEmpty gives null instead of false for text that is neither true nor false.
            Assert.Null(StringHelper.ParseBoolEmpty("yes"));
            Assert.False(StringHelper.ParseBoolEmpty("false"));
        }

        [Fact]
        public void JsonNullCountsAsEmpty()
        {
            // A JSON null token counts as empty, but a single space does not.
            Assert.True(StringHelper.IsNullOrEmpty(JValue.CreateNull()));
            Assert.True(StringHelper.IsNullOrEmpty<string>(null));
            Assert.False(StringHelper.IsNullOrEmpty(" "));
        }

        [Fact]
        public void UnicodeEscapesAreDecodedAndOtherTextKept()
        {
            Assert.Equal("\u4f60a,b", StringHelper.UnicodeToString("\\u4f60a,b"));
        }

        [Fact]
        public void AsteriskMasksTheMiddleThird()
        {
            // The 11-digit number keeps 3 characters at each end and masks the 5 between them, and
            // the 2-character "ab" keeps only its first character.
            Assert.Equal("138*****678", StringHelper.StringToAsterisk("13812345678"));
            Assert.Equal("a*", StringHelper.StringToAsterisk("ab"));
        }
    }
}
