/*
 * Extends the shared statistics record with an app package identifier and app name, inherited by
 * the app-event records.
 */
using System;

namespace EvlaZo.Statistics.Model
{
    public class ApkBean : StatisticsBaseBean
    {
        private String ApkPack;
        private String ApkName;

        public String apkPack { get { return ApkPack; } set { ApkPack = value; } }
        public String apkName { get { return ApkName; } set { ApkName = value; } }
    }
}
