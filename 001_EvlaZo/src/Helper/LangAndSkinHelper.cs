using System;
using System.Linq;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Model;
using EvlaZo.ViewModel.Data;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Swaps the language and skin dictionaries merged into the application resources:
    /// Resources/Lang/&lt;code&gt;.xaml and Resources/Skin/&lt;SkinType&gt;.xaml. The Change and Update
    /// methods also store the choice in GlobalData.Config.
    /// </summary>
    public class LangAndSkinHelper
    {
        private const string LANG_FOLDER = "Resources/Lang/";
        private const string SKIN_FOLDER = "Resources/Skin/";

        /// <summary>
        /// Applies the language and keeps it as the application's language setting.
        /// </summary>
        public static void UpdateLanguage(string lang)
        {
            ControlLangResources(lang);
            LanguageUtil.LoadLangsComboBoxDatum();
            if (GlobalData.Config != null)
            {
                GlobalData.Config.Lang = LanguageUtil.USE_LANGUAGE;
                GlobalData.Save();
            }
        }

        /// <summary>
        /// Makes lang (a code or LANGUAGE_AUTO) the language in use and loads the dictionary of the
        /// code it stands for; English when that dictionary is missing.
        /// </summary>
        public static void ControlLangResources(string lang)
        {
            LanguageUtil.USE_LANGUAGE = string.IsNullOrEmpty(lang) ? LanguageUtil.LANGUAGE_AUTO : lang;
            ReplaceDictionary(LANG_FOLDER, LanguageUtil.getCurrentLanguage(), LanguageUtil.LANGUAGE_EN_US);
        }

        /// <summary>
        /// Loads the skin's dictionary; the Default skin when that one is missing.
        /// </summary>
        public static void ControlSkinResources(SkinType skinType)
        {
            ReplaceDictionary(SKIN_FOLDER, skinType.ToString(), SkinType.Default.ToString());
        }

        /// <summary>
        /// Applies the skin and keeps it as the application's skin setting.
        /// </summary>
        public static void ChangeSkin(SkinType skinType)
        {
            ControlSkinResources(skinType);
            if (GlobalData.Config != null)
            {
                GlobalData.Config.Skin = skinType;
                GlobalData.Save();
            }
        }

        /// <summary>
        /// Puts the dictionary in the place of the merged one from the same folder, or adds it when
        /// there is none. Does nothing without an application.
        /// </summary>
        private static void ReplaceDictionary(string folder, string name, string fallbackName)
        {
            Application app = Application.Current;
            if (app == null)
            {
                return;
            }
            ResourceDictionary dictionary = LoadDictionary(folder, name) ?? LoadDictionary(folder, fallbackName);
            if (dictionary == null)
            {
                return;
            }
            var merged = app.Resources.MergedDictionaries;
            ResourceDictionary old = merged.FirstOrDefault(d => d.Source != null && d.Source.OriginalString.Contains(folder));
            if (old != null)
            {
                merged[merged.IndexOf(old)] = dictionary;
            }
            else
            {
                merged.Add(dictionary);
            }
        }

        private static ResourceDictionary LoadDictionary(string folder, string name)
        {
            try
            {
                return new ResourceDictionary { Source = new Uri("pack://application:,,,/EvlaZo;component/" + folder + name + ".xaml", UriKind.Absolute) };
            }
            catch (Exception ex)
            {
                Log.SystemErr("", typeof(LangAndSkinHelper).Name, "", "Load dictionary " + folder + name + " error. " + ex.Message);
                return null;
            }
        }
    }
}
