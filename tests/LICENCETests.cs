/*
 * Tests for RSA key creation in named containers and for rejection of invalid license keys.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;
using LICENCE = TSUBOSSIE_WPF.WPF_GENERIC.LICENCE;
using RSA = TSUBOSSIE_WPF.WPF_GENERIC.STRING.RSA;

namespace tests
{
    public class LICENCETests
    {
        [Fact]
        public void CreateKey_gives_the_same_pair_for_the_same_container()
        {
            // Container keys persist in the key store, so these names give the same pair across
            // runs.
            string container = "tests-container";
            string secret = RSA.CreateKey(container, true);
            string publickey = RSA.CreateKey(container, false);
            Assert.Equal(secret, RSA.CreateKey(container, true));
            Assert.Contains("<D>", secret);
            Assert.DoesNotContain("<D>", publickey);
            // ToXmlString writes Modulus and Exponent first, so the public XML up to </Exponent>
            // must be the start of the private XML.
            Assert.StartsWith(publickey.Substring(0, publickey.IndexOf("</Exponent>")), secret);
            Assert.NotEqual(secret, RSA.CreateKey(container + "-other", true));
        }

        /// <summary>
        /// The three inputs fail at different steps: one has no signature part, one has a signature
        /// that does not verify, and one wraps that same key in a licensekey URL parameter.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("bm90IGEga2V5.c2lnbmF0dXJl")]
        [InlineData("https://example.invalid/licence?licensekey=bm90IGEga2V5.c2lnbmF0dXJl")]
        public void licence_key_entry_refuses_invalid_keys(string entered)
        {
            string publickey = RSA.CreateKey("tests-licence", false);
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Setting en-US fixes the message language, so the English text can be compared.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Exception ex = Assert.ThrowsAny<Exception>(() => LICENCE.licensekeyURL_or_licensekey_TO_usedays(entered, publickey, "PC"));
                Assert.Equal("This license key is not valid.", ex.Message);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
