/*
 * Holds an app package name and its key-script version together with device details: IDs, SDK and
 * kernel versions, resolution, brand, model and manufacturer. The base constructor runs first and
 * stamps the device ID, version and product ID. Both constructors here then set language from
 * LanguageUtil, so every instance starts with it filled. The device fields stay null until they
 * are assigned through their properties.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class RequestHotkeyMsg : StatisticsBaseBean
    {
        private String AppPackName;
        private int AppKeyScriptVersion;
        private String Pid;
        private String Vid;
        private String SdkVersion;
        private String KernelVersion;
        private String Resolution;
        private String Brand;
        private String Model;
        private String Language;
        private String Manufacturer;

        public RequestHotkeyMsg(String appPackName, int appKeyScriptVersion)
        {
            this.AppPackName = appPackName;
            this.AppKeyScriptVersion = appKeyScriptVersion;
            this.language = EvlaZo.Common.LanguageUtil.getCurrentLanguage();
        }

        /// <summary>
        /// Leaves appPackName null and appKeyScriptVersion 0 until they are assigned through the
        /// properties.
        /// </summary>
        public RequestHotkeyMsg() {
            this.language = EvlaZo.Common.LanguageUtil.getCurrentLanguage();

        }

        public string appPackName { get { return AppPackName; } set { AppPackName = value; } }
        public int appKeyScriptVersion { get { return AppKeyScriptVersion; } set { AppKeyScriptVersion = value; } }
        public string pid { get { return Pid; } set { Pid = value; } }
        public string vid { get { return Vid; } set { Vid = value; } }
        public string sdkVersion { get { return SdkVersion; } set { SdkVersion = value; } }
        public string kernelVersion { get { return KernelVersion; } set { KernelVersion = value; } }
        public string resolution { get { return Resolution; } set { Resolution = value; } }
        public string brand { get { return Brand; } set { Brand = value; } }
        public string model { get { return Model; } set { Model = value; } }
        public string language { get { return Language; } set { Language = value; } }
        public string manufacturer { get { return Manufacturer; } set { Manufacturer = value; } }


    }
}
