/*
 * Holds one message in five languages and picks one by the current thread's UI culture, falling
 * back to English for any other language.
 */
using System.Globalization;

namespace TSUBOSSIE_NETstandard
{
    /// <summary>
    /// 一つの文章を五つの言語で持ち、利用者の言語のものを返す
    /// </summary>
    public class languagestring
    {
        /// <summary>
        /// Each text defaults to empty, so a language left unset yields "" rather than null.
        /// </summary>
        public string Japanese = "";
        public string ChineseSimplified = "";
        public string ChineseTraditional = "";
        public string English = "";
        public string Spain = "";

        public string str()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            switch (culture.TwoLetterISOLanguageName)
            {
                case "ja":
                    return Japanese;
                case "es":
                    return Spain;
                case "zh":
                    string name = culture.Name;
                    // Traditional script is chosen for zh-Hant cultures and the zh-TW, zh-HK,
                    // zh-MO and zh-CHT names. Every other Chinese culture, such as zh-CN or plain
                    // zh, gets Simplified.
                    if (name.StartsWith("zh-Hant") || name == "zh-TW" || name == "zh-HK" || name == "zh-MO" || name == "zh-CHT")
                    {
                        return ChineseTraditional;
                    }
                    return ChineseSimplified;
                default:
                    return English;
            }
        }
    }
}
