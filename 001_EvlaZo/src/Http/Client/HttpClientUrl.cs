/*
 * Gathers the fixed web addresses the client opens or posts to, and builds the one address that
 * depends on runtime settings, the feedback page. The constants never change.
 * PAGE_URL_SET_FEEDBACK is a mutable static that starts as the bare page path, and it carries its
 * query string only after UpdateUrl has run, so that call must come before the address is read.
 */
using System;
using EvlaZo.Common;

namespace EvlaZo.Http.Client
{
    class HttpClientUrl
    {
        /// <summary>
        /// Set once at type initialization from the value of AppCenterConstant.tgWebUrl at that
        /// moment. It has no query string until UpdateUrl replaces it.
        /// </summary>
        public static string PAGE_URL_SET_FEEDBACK = AppCenterConstant.tgWebUrl + "/CenterIndex/feedback";//意见反馈

        //锁APP
        public const String URL_LOCK_APP = "http://www{0}.vendor.example/evlazo/qa/index.php?u=80&t=qa2";
        //QQ群
        public const String URL_QQ_GROUP = "http://shang.qq.com/wpa/qunwpa?idkey=YOUR_QQ_GROUP_IDKEY";
        //QQ客服
        public const String URL_QQ_CUSTOMER = "http://wpa.qq.com/msgrd?v=3&uin=YOUR_QQ_UIN&site=qq&menu=yes";
        //帮助文档（当关闭程序前，网络请求没有完成）
        public const String URL_HELP_CODE = "http://support.vendor.example/help/?";
        //升级 连接向导 日程升级的html地址
        public const String URL_UPDATE_HTML = "http://support.vendor.example/connect/index.php";
        public const String URL_UPDATE_HTML_INTERNATIONAL = "http://support.vendor.example/connect/index-int.php";
        public const String MUTILSUPPORT_UPDATE_HTML = "http://support.vendor.example/help/control/";
        //公告
        public const String URL_ANNOUNCE = "http://support.vendor.example/announce/";     
        //读服务器
        public const String URL_REPORT = "http://log.vendor.example:8888/report.php";
        //反馈数据
        //测试环境
        public const String FEEDBACK_TEST_SERVER_URL = "http://10.11.0.166/TGServer/public_www/api.ReportUnistallFeedBack";
        //正式环境
        public const String FEEDBACK_RELEASE_SERVER_URL = "http://www.product.example:8022/api.ReportUnistallFeedBack";

        //国际版服务器
        public const String FEEDBACK_TEST_SERVER_URL_INTERNATIONAL = "http://203.0.113.48:8099/api.ReportUnistallFeedBack";
        public const String FEEDBACK_RELEASE_SERVER_URL_INTERNATIONAL = "http://global.product.example:8022/api.ReportUnistallFeedBack";
        

        //evlazo客服端
        public const String URL_EVLAZO_QQ_SUPPOST = "http://www.product.example/csr";




        //ado服务器上配置
        public const string DOWNLOAD_ADDRESS_APK_PREFIX_CHINA = "http://download.vendor.example/evlazo";
        public const string DOWNLOAD_ADDRESS_APK_PREFIX_INTERNATIONAL = "http://download1.vendor.example/evlazo";

        /// <summary>
        /// Starts again from the base address on each call, so repeated calls do not stack query
        /// strings. For example, with International true and a current language of "en", the
        /// address ends in "/CenterIndex/feedback?international=true&amp;language=en&amp;bg=white".
        /// </summary>
        public static void UpdateUrl(int testLevel)
        {
            PAGE_URL_SET_FEEDBACK = AppCenterConstant.tgWebUrl + "/CenterIndex/feedback";//意见反馈
            // bool.ToString yields "True" or "False", and ToLower turns that into "true" or
            // "false" for the query.
            PAGE_URL_SET_FEEDBACK = PAGE_URL_SET_FEEDBACK + "?international=" + Common.Constants.International.ToString().ToLower();
            PAGE_URL_SET_FEEDBACK = PAGE_URL_SET_FEEDBACK + "&language=" + LanguageUtil.getCurrentLanguage();
            PAGE_URL_SET_FEEDBACK += "&bg=white";
        }
    }
}
