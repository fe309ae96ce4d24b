/*
 * Checks how LanguageUtil.getCurrentLanguage picks a language from the USE_LANGUAGE setting and
 * the thread's UI culture, and what isChinese answers after that pick. Both are shared state, so
 * fields capture them when xUnit builds the instance for each test and Dispose puts them back.
 */
using System;
using System.Globalization;
using System.Threading;
using EvlaZo.Common;
using Xunit;

namespace EvlaZo.Tests.Settings
{
    public class LanguageUtilTests : IDisposable
    {
        private readonly string _setting = LanguageUtil.USE_LANGUAGE;
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;

        public void Dispose()
        {
            LanguageUtil.USE_LANGUAGE = _setting;
            Thread.CurrentThread.CurrentUICulture = _culture;
        }

        /// <summary>
        /// Sets both inputs before asking, so each test fixes the setting and culture it depends
        /// on.
        /// </summary>
        private static string Current(string setting, string culture)
        {
            LanguageUtil.USE_LANGUAGE = setting;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            return LanguageUtil.getCurrentLanguage();
        }

        [Fact]
        public void ChosenLanguageWinsOverCulture()
        {
            Assert.Equal(LanguageUtil.LANGUAGE_KO_KR, Current("ko", "en-US"));
        }

        [Fact]
        public void AutoTakesTheCulturesLanguage()
        {
            Assert.Equal(LanguageUtil.LANGUAGE_DE_DE, Current(LanguageUtil.LANGUAGE_AUTO, "de-DE"));
        }

        [Fact]
        public void TraditionalChineseCultureGivesZhTwAndCountsAsChinese()
        {
            Assert.Equal(LanguageUtil.LANGUAGE_ZH_TW, Current(LanguageUtil.LANGUAGE_AUTO, "zh-HK"));
            Assert.True(LanguageUtil.isChinese());
        }

        [Fact]
        public void UnknownSettingFollowsCulture()
        {
            // An unrecognised setting behaves like auto and follows the culture.
            Assert.Equal(LanguageUtil.LANGUAGE_JA_JP, Current("xx", "ja-JP"));
        }

        [Fact]
        public void UnknownCultureFallsBackToEnglish()
        {
            Assert.Equal(LanguageUtil.LANGUAGE_EN_US, Current(LanguageUtil.LANGUAGE_AUTO, "fi-FI"));
            Assert.False(LanguageUtil.isChinese());
        }
    }
}
