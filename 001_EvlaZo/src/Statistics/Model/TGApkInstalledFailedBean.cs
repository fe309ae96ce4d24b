/*
 * App-event record that also carries an install error string.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class TGApkInstalledFailedBean : ApkBean
    {
        private String ApkInstallError;

        public String apkInstallError { get { return ApkInstallError; } set { ApkInstallError = value; } }
    }
}
