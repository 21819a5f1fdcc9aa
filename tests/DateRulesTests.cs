/*
 * Checks how the Common date helpers turn day-first text into month-first text or into DateTime
 * under the en-GB culture. They fall back to DateTime.MinValue, or to a given default, when the
 * text is empty or not a valid date.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace BELLERIO.Tests
{
    // The date rules that the document pages rest on, under the culture that Web.config sets.
    public class DateRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the culture is set on the running thread
        /// before every test.
        /// </summary>
        public DateRulesTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
        }

        /// <summary>
        /// For example, "25-03-2026" is read as 25 March, so a dash separator is accepted too. It
        /// comes back as "03/25/2026" with slashes.
        /// </summary>
        [Theory]
        [InlineData("05/03/2026", "03/05/2026")]
        [InlineData("25/03/2026", "03/25/2026")]
        [InlineData("25-03-2026", "03/25/2026")]
        public void ToMDY_SwapsDayAndMonth(string dmy, string mdy)
        {
            Assert.Equal(mdy, Common.ToMDY(dmy));
        }

        [Theory]
        [InlineData("")]
        [InlineData("not a date")]
        public void ToMDY_GivesMinValueForNoDate(string input)
        {
            // The expected text is MinValue in the short date format of the set culture.
            Assert.Equal(DateTime.MinValue.ToShortDateString(), Common.ToMDY(input));
        }

        [Fact]
        public void ConvertFromDmy_ReadsDayFirst_AndMinValueOnBadText()
        {
            Assert.Equal(new DateTime(2026, 3, 5), Common.ConvertFromDmy("05/03/2026"));
            // Read day-first, "03/25/2026" has month 25, so it is invalid and gives MinValue.
            Assert.Equal(DateTime.MinValue, Common.ConvertFromDmy("03/25/2026"));
        }

        [Fact]
        public void ToDateDmy_ReadsDayFirst_AndMinValueOnBadText()
        {
            Assert.Equal(new DateTime(2026, 12, 1), Common.ToDateDmy("01/12/2026"));
            // An ISO-style date is not accepted by this day-first reader.
            Assert.Equal(DateTime.MinValue, Common.ToDateDmy("2026-12-01"));
        }

        [Fact]
        public void ConvertStandardDate_UsesDefaultForEmptyOrBadText()
        {
            var fallback = new DateTime(2020, 1, 2);
            Assert.Equal(new DateTime(2026, 3, 5), Common.ConvertStandardDate("05/03/2026", fallback));
            // Whitespace counts as no date. Month 31 is invalid, and without a fallback the result
            // is MinValue.
            Assert.Equal(fallback, Common.ConvertStandardDate(" ", fallback));
            Assert.Equal(fallback, Common.ConvertStandardDate("31/31/2026", fallback));
            Assert.Equal(DateTime.MinValue, Common.ConvertStandardDate(""));
        }
    }
}
