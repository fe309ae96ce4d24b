using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace EvlaZo.Common
{
    /// <summary>
    /// The language codes of the program and the choice of the one in use. A code names both the
    /// setting value and the dictionary Resources/Lang/&lt;code&gt;.xaml. USE_LANGUAGE holds the
    /// setting as chosen, which may be LANGUAGE_AUTO; getCurrentLanguage turns it into a code.
    /// </summary>
    public partial class LanguageUtil
    {
        public const string LANGUAGE_AUTO = "auto";
        public const string LANGUAGE_ZH_CN = "zh";
        public const string LANGUAGE_ZH_TW = "zh_tw";
        public const string LANGUAGE_EN_US = "en";
        public const string LANGUAGE_KO_KR = "ko";
        public const string LANGUAGE_JA_JP = "ja";
        public const string LANGUAGE_PT_PT = "pt";
        public const string LANGUAGE_DE_DE = "de";
        public const string LANGUAGE_AR_EG = "ar";
        public const string LANGUAGE_ES_ES = "es";
        public const string LANGUAGE_RU_RU = "ru";
        public const string LANGUAGE_FR_FR = "fr";
        public const string LANGUAGE_TR_TR = "tr";

        /// <summary>
        /// Every language the program has, in the order the settings list shows them.
        /// </summary>
        private static readonly string[] LANGUAGES =
        {
            LANGUAGE_ZH_CN, LANGUAGE_ZH_TW, LANGUAGE_EN_US, LANGUAGE_KO_KR, LANGUAGE_JA_JP, LANGUAGE_PT_PT,
            LANGUAGE_DE_DE, LANGUAGE_AR_EG, LANGUAGE_ES_ES, LANGUAGE_RU_RU, LANGUAGE_FR_FR, LANGUAGE_TR_TR
        };

        /// <summary>
        /// The language setting in use, as chosen: a code or LANGUAGE_AUTO.
        /// </summary>
        public static string USE_LANGUAGE = LANGUAGE_AUTO;

        /// <summary>
        /// The code in use. A known code in USE_LANGUAGE is taken as it is; LANGUAGE_AUTO, an empty
        /// or an unknown value follow the UI culture of the calling thread, and a culture the
        /// program has no language for gives English.
        /// </summary>
        public static string getCurrentLanguage()
        {
            string setting = USE_LANGUAGE?.Trim().ToLowerInvariant();
            if (!string.IsNullOrEmpty(setting) && LANGUAGES.Contains(setting))
            {
                return setting;
            }
            return getLanguageByCulture(Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Traditional Chinese cultures (zh-TW, zh-HK, zh-MO, zh-Hant) give LANGUAGE_ZH_TW, the other
        /// Chinese ones LANGUAGE_ZH_CN; any other culture gives its two-letter name when that is one
        /// of the codes, else LANGUAGE_EN_US.
        /// </summary>
        private static string getLanguageByCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                return LANGUAGE_EN_US;
            }
            string name = culture.Name;
            string twoLetter = culture.TwoLetterISOLanguageName;
            if (twoLetter == "zh")
            {
                if (name.StartsWith("zh-Hant", StringComparison.OrdinalIgnoreCase) || name.Equals("zh-TW", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("zh-HK", StringComparison.OrdinalIgnoreCase) || name.Equals("zh-MO", StringComparison.OrdinalIgnoreCase))
                {
                    return LANGUAGE_ZH_TW;
                }
                return LANGUAGE_ZH_CN;
            }
            return LANGUAGES.Contains(twoLetter) ? twoLetter : LANGUAGE_EN_US;
        }

        /// <summary>
        /// True for simplified and traditional Chinese.
        /// </summary>
        public static bool isChinese()
        {
            string lang = getCurrentLanguage();
            return lang == LANGUAGE_ZH_CN || lang == LANGUAGE_ZH_TW;
        }

        /// <summary>
        /// Inserted into the official site's host name: empty for Chinese, "-en" for the others,
        /// which share the English site.
        /// </summary>
        public static string getLangFlagForOfficialWeb()
        {
            return isChinese() ? "" : "-en";
        }

        /// <summary>
        /// Inserted into the support site's help paths: empty for Chinese, "/" and the code for the
        /// others, e.g. "help/en/thc-pc.html".
        /// </summary>
        public static string getLangFlagForSupportWeb()
        {
            return isChinese() ? "" : "/" + getCurrentLanguage();
        }

        /// <summary>
        /// Suffix of the localized picture names: the Chinese pictures have none, the others use
        /// the English set, named with "-en".
        /// </summary>
        public static string getPicLangStr()
        {
            return isChinese() ? "" : "-en";
        }
    }
}
