using System.Collections.Generic;
using System.Linq;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Data;

namespace EvlaZo.Common
{
    /// <summary>
    /// The part of LanguageUtil that reads the stored settings and the language dictionaries.
    /// </summary>
    public partial class LanguageUtil
    {
        /// <summary>
        /// The codes offered in the language lists, LANGUAGE_AUTO first. Set by InitLangsDatum.
        /// </summary>
        private static List<string> LANGS_DATUM = new List<string>();

        /// <summary>
        /// The items of the language combo box, each a display name and its code. Set by
        /// LoadLangsComboBoxDatum.
        /// </summary>
        internal static List<LangsComboBoxData> LANGS_COMBOBOX = new List<LangsComboBoxData>();

        /// <summary>
        /// International builds offer every language, the others only Chinese and English, as the
        /// settings pages do.
        /// </summary>
        public static void InitLangsDatum()
        {
            LANGS_DATUM = new List<string> { LANGUAGE_AUTO };
            if (Constants.International)
            {
                LANGS_DATUM.AddRange(LANGUAGES);
            }
            else
            {
                LANGS_DATUM.Add(LANGUAGE_ZH_CN);
                LANGS_DATUM.Add(LANGUAGE_EN_US);
            }
        }

        /// <summary>
        /// Names come from the language dictionary in use, so this runs again after a switch. The
        /// Turkish name is kept under the key ending in "tu".
        /// </summary>
        public static void LoadLangsComboBoxDatum()
        {
            LANGS_COMBOBOX = LANGS_DATUM.Select(code => new LangsComboBoxData
            {
                Name = CommonHelper.GetLanguageStr("tg.setting.dialog.item.language.set." + (code == LANGUAGE_TR_TR ? "tu" : code)),
                Value = code
            }).ToList();
        }

        /// <summary>
        /// Takes the language setting from the application config; LANGUAGE_AUTO before it is
        /// loaded.
        /// </summary>
        public static void loadCurrentLanguage()
        {
            string lang = GlobalData.Config?.Lang;
            USE_LANGUAGE = string.IsNullOrEmpty(lang) ? LANGUAGE_AUTO : lang;
        }

        /// <summary>
        /// The language kept by the global settings, where it was stored before the application
        /// config existed.
        /// </summary>
        public static string getLanguageOld()
        {
            string lang = GlobalConfigHelper.Instance.SettingsModel.LanguageSelected;
            return string.IsNullOrEmpty(lang) ? LANGUAGE_AUTO : lang;
        }
    }
}
