/*
 * Unit tests for language selection in languagestring.str and for strict date parsing in
 * GENERIC.DATETIME.
 */
using System;
using System.Globalization;
using System.Threading;
using TSUBOSSIE_NETstandard;
using Xunit;

namespace tests
{
    public class GENERICTests
    {
        /// <summary>
        /// Each culture maps to one field; fr-FR has no text of its own and must fall back to
        /// English.
        /// </summary>
        [Theory]
        [InlineData("ja-JP", "日本語")]
        [InlineData("zh-CN", "简体")]
        [InlineData("zh-TW", "繁體")]
        [InlineData("es-ES", "Español")]
        [InlineData("fr-FR", "English")]
        public void str_picks_the_users_language(string culture, string expected)
        {
            languagestring message = new languagestring();
            message.Japanese = "日本語";
            message.ChineseSimplified = "简体";
            message.ChineseTraditional = "繁體";
            message.English = "English";
            message.Spain = "Español";
            // The UI culture belongs to the test thread, so it is saved and then restored in
            // finally, leaving later tests on that thread unaffected.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                Assert.Equal(expected, message.str());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void eightnumberTOdatetime_reads_8_or_14_digits_only()
        {
            Assert.Equal(new DateTime(2019, 3, 17), GENERIC.DATETIME.eightnumberTOdatetime("20190317"));
            Assert.Equal(new DateTime(2019, 3, 17, 23, 59, 59), GENERIC.DATETIME.eightnumberTOdatetime("20190317235959"));
            // Empty, dashed and null inputs must all throw rather than return a default date.
            Assert.ThrowsAny<Exception>(() => GENERIC.DATETIME.eightnumberTOdatetime(""));
            Assert.ThrowsAny<Exception>(() => GENERIC.DATETIME.eightnumberTOdatetime("2019-03-17"));
            Assert.ThrowsAny<Exception>(() => GENERIC.DATETIME.eightnumberTOdatetime(null));
        }
    }
}
