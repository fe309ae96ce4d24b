/*
 * Application-wide language and skin preferences, stored as JSON at SavePath and loaded and saved
 * through GlobalData.
 */
using System;
using Newtonsoft.Json;
using EvlaZo.Common;

namespace EvlaZo.ViewModel.Data
{
    class AppConfig
    {
        /// <summary>
        /// Resolves to TG_TEMP_PATH, then a resource folder, then AppConfig.json.
        /// </summary>
        public static readonly String SavePath = Common.Constants.TG_TEMP_PATH + System.IO.Path.DirectorySeparatorChar + "resource" + System.IO.Path.DirectorySeparatorChar + "AppConfig.json";

        /// <summary>
        /// 语言
        /// </summary>
        public String Lang { get; set; } = LanguageUtil.LANGUAGE_AUTO;

        /// <summary>
        /// 皮肤
        /// </summary>
        public EvlaZo.Model.SkinType Skin { get; set; } = EvlaZo.Model.SkinType.Default;
    }
}
