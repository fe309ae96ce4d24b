using System;

namespace EvlaZo.AppCenter.Download.Model
{
    /// <summary>
    /// An app offered by the app center: its name, the package it installs and whether it still
    /// has to be downloaded and installed on the phone.
    /// </summary>
    public class ApkInfo
    {
        public string ApkName { get; set; }

        public string ApkPackagePath { get; set; }

        /// <summary>The app is not on the phone yet.</summary>
        public bool IsNeedInstall { get; set; }

        /// <summary>The installer is not on this computer yet.</summary>
        public bool IsNeedDownload { get; set; }
    }
}
