/*
 * Holds the queue that StatisticsOperation's add methods fill with report beans, and the endpoint
 * URL for each report. Each URL is a static field built once, when the type is initialized, by
 * appending an api path to a base taken from Common.AppCenterConstant. A later change to that base
 * does not reach these strings. The two helper methods pass through to the common date lookup and
 * the operating-system lookup.
 */
using System.Collections.Generic;
using EvlaZo.Statistics.Model;

namespace EvlaZo.Statistics
{
    public class StatisticsConstant
    {
        // 待发送队列
        public static Queue<StatisticsBaseBean> SEND_QUEUE = new Queue<StatisticsBaseBean>();

        // ---------------- Statistics URLs ----------------

        //  Install, Update and UnInstall
        public static string STATISTICS_URL_TG_INSTALL = Common.AppCenterConstant.tgServerUrl + "/api.ReportInstallSuccess";
        /// <summary>
        /// StatisticsOperation.sendTGUninstall posts the uninstall report directly rather than
        /// through SEND_QUEUE, and only when COLLECT_INFORMATION is set.
        /// </summary>
        public static string STATISTICS_URL_TG_UNINSTALL = Common.AppCenterConstant.tgServerUrl + "/api.ReportUnstall";
        public static string STATISTICS_URL_TG_UPGRADE = Common.AppCenterConstant.tgServerUrl + "/api.ReportUpgrade";

        //  启动统计
        public static string STATISTICS_URL_TG_STARTED = Common.AppCenterConstant.tgServerUrl + "/api.ReportStartSuccess";

        //  统计手机连接成功
        public static string STATISTICS_URL_MOBILE_CONNECTED = Common.AppCenterConstant.tgServerUrl + "/api.ReportConnectionSuccess";

        //  统计手机连接失败
        public static string STATISTICS_URL_MOBILE_CONNECTED_FAILED = Common.AppCenterConstant.tgServerUrl + "/api.ReportConnectionFailed";

        //  统计 心跳
        public static string STATISTICS_URL_ACTIVE_USED = Common.AppCenterConstant.tgServerUrl + "/api.ReportHeartbeat";

        // Apk安装统计
        public static string STATISTICS_URL_APK_INSTALL_FAILED = Common.AppCenterConstant.tgServerUrl + "/api.ReportApkFaildInstall";
        public static string STATISTICS_URL_APK_INSTALL_SUCCESS = Common.AppCenterConstant.tgServerUrl + "/api.ReportApkSuccessInstall";

        // 上报APK状态
        public static string STATISTICS_URL_APK_LOCAL_INSTALL = Common.AppCenterConstant.tgServerUrl + "/api.ReportLocalInstallApk";
        /// <summary>
        /// sendApkUsed posts the per-package apk usage report to this URL.
        /// </summary>
        public static string STATISTICS_URL_APP_USED = Common.AppCenterConstant.tgServerUrl + "/api.ReportApkStart";

        // 统计apk 累计安装量
        public static string STATISTICS_URL_APP_DOWNLOADSUCCESS = Common.AppCenterConstant.tgServerUrl + "/api.ReportDownloadSuccess";

        // 请求游戏热键版本库信息
        public static string STATISTICS_URL_REQUEST_HOTKEY = Common.AppCenterConstant.tgServerUrl + "/api.GetNewScript";

        /// <summary>
        /// Unlike the other URLs, the integral endpoint is built on tgWebUrl rather than
        /// tgServerUrl.
        /// </summary>
        public static string STATISTICS_URL_INTEGRAL = Common.AppCenterConstant.tgWebUrl + "/api.Integral";

        public static string getCurrentDate()
        {
            return Common.Constants.getCurrentDate();
        }

        // 操作系统名称
        public static string getComputerInfo()
        {
            // The OS name is read lazily. When it is null or empty, InitReadOSystem runs first,
            // and the field is then returned as it stands after that call.
            if (Common.StringHelper.IsNullOrEmpty(Common.GetOSystem.OSystemName))
            {
                Common.GetOSystem.InitReadOSystem();
            }

            return Common.GetOSystem.OSystemName;
        }
    }
}
