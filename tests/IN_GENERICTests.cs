/*
 * Tests for IN_GENERIC's stored settings: plain round trips, the license last day, the list of
 * used keys and the PC id. The first three tests remove their key before starting, so values left
 * from earlier runs cannot change the result. Keeping them in one class matters because xUnit runs
 * the tests of one class one after another but may run different classes in parallel.
 */
using System;
using System.Collections.Generic;
using _６分間Walker_WPF__20190317__;
using Xunit;

namespace tests
{
    /// <summary>
    /// All tests that write the program's registry values sit in this one class.
    /// </summary>
    public class IN_GENERICTests
    {
        [Fact]
        public void SETTING_round_trip_and_err_value()
        {
            string key = "test|SETTING";
            IN_GENERIC.SETTING.remove(key);
            Assert.False(IN_GENERIC.SETTING.containskey(key));
            // When the key is absent, item returns the supplied fallback, here "err".
            Assert.Equal("err", IN_GENERIC.SETTING.item(key, "err"));
            IN_GENERIC.SETTING.add(key, "値 value");
            Assert.True(IN_GENERIC.SETTING.containskey(key));
            Assert.Equal("値 value", IN_GENERIC.SETTING.item(key, "err"));
            IN_GENERIC.SETTING.remove(key);
            Assert.False(IN_GENERIC.SETTING.containskey(key));
            Assert.Equal("err", IN_GENERIC.SETTING.item(key, "err"));
        }

        [Fact]
        public void license_lastday_defaults_to_yesterday_and_adddays_extends_the_stored_day()
        {
            string key = "ライセンスキー最終日|IHyjeahdobwxgf";
            IN_GENERIC.SETTING.remove(key);
            try
            {
                // With no stored value the last day is the end of yesterday at 23:59:59. Passing
                // 10 stores that moment plus 10 days, and a later call with 0 returns the stored
                // value unchanged.
                DateTime yesterday = DateTime.Today.AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59);
                Assert.Equal(yesterday, IN_GENERIC.license_lastday(0));
                Assert.Equal(yesterday.AddDays(10), IN_GENERIC.license_lastday(10));
                Assert.Equal(yesterday.AddDays(10), IN_GENERIC.license_lastday(0));
            }
            finally
            {
                IN_GENERIC.SETTING.remove(key);
            }
        }

        [Fact]
        public void license_usedkeys_keeps_keys_in_order()
        {
            string key = "使用済みライセンスキー|W;xdrpifrwc";
            IN_GENERIC.SETTING.remove(key);
            try
            {
                // Passing "" only reads the list, so here it is empty, and later it returns
                // exactly the three keys added.
                Assert.Empty(IN_GENERIC.license_usedkeys(""));
                // The keys hold quotes, punctuation and an escaped URL, checking that the stored
                // list keeps any character and the order of adding.
                List<string> keys = new List<string> { "!key\"#one", "https://x/?licensekey=a%2Bb&c=1", "$%&'()*+,-./" };
                foreach (string used in keys)
                {
                    IN_GENERIC.license_usedkeys(used);
                }
                Assert.Equal(keys, IN_GENERIC.license_usedkeys(""));
            }
            finally
            {
                IN_GENERIC.SETTING.remove(key);
            }
        }

        [Fact]
        public void PCid_stays_until_reset()
        {
            // PCid(false) must return the same non-empty id on repeated calls. PCid(true) replaces
            // that id, and the new id then persists.
            string first = IN_GENERIC.PCid(false);
            Assert.NotEqual("", first);
            Assert.Equal(first, IN_GENERIC.PCid(false));
            string reset = IN_GENERIC.PCid(true);
            Assert.NotEqual(first, reset);
            Assert.Equal(reset, IN_GENERIC.PCid(false));
        }
    }
}
