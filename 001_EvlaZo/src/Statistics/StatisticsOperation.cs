/*
 * Turns usage events into beans and posts them as JSON to the statistics server. A singleton
 * created on first use holds the per-run state: a DeviceCurApkUsed tracker that gates apk usage
 * reports, and a concurrent table of pending connection failures keyed by device serial. The add
 * methods only build beans and put them on StatisticsConstant.SEND_QUEUE. The send methods post a
 * single bean through postSend, which skips the network unless COLLECT_INFORMATION is set or the
 * call forces it. Install and upgrade reports depend on flag files under TG_TEMP_PATH:
 * statisticsForTG queues a report when its file exists, and a successful send deletes that file.
 * Uninstall, uninstall feedback and hotkey requests are static and post directly, bypassing the
 * queue.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using EvlaZo.AppCenter.Download.Model;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Http.Client;
using EvlaZo.Statistics.Model;

namespace EvlaZo.Statistics
{
    public class StatisticsOperation
    {
        /// <summary>
        /// Created by the first getInstance call. Creating it also constructs a StatisticsQueue.
        /// </summary>
        private static StatisticsOperation instance;
        /// <summary>
        /// Created lazily in addApkUsed. sendApkUsed calls removePack on it without a null check,
        /// so it relies on addApkUsed having run at least once.
        /// </summary>
        private DeviceCurApkUsed deviceCurApkUsed;

        //  统计手机连接失败 状态表： connectFailedDevices
        private ConcurrentDictionary<string, TGMobileConnectedFailedBean> connectFailedDevices;

        /// <summary>
        /// Every call after the first returns the same object.
        /// </summary>
        public static StatisticsOperation getInstance()
        {
            if (instance == null)
            {
                instance = new StatisticsOperation();
            }
            return instance;
        }

        /// <summary>
        /// startSendMobileConnectedFailed sets this to true before flushing, and returns at its
        /// first check whenever the flag is already true.
        /// </summary>
        private bool isSendMobileConnectedFailedData = false;

        private StatisticsOperation()
        {
            //  统计手机连接失败 状态表： connectFailedDevices
            connectFailedDevices = new ConcurrentDictionary<string, TGMobileConnectedFailedBean>();
            isSendMobileConnectedFailedData = false;

            // 统计 数据发送 线程启动
            new StatisticsQueue();
        }

        // 发送统计：  TG 安装
        private void addTGInstall()
        {
            StatisticsConstant.SEND_QUEUE.Enqueue(new TGInstallBean());
        }

        // 发送统计：  TG 升级
        private void addTGUpgrade()
        {
            StatisticsConstant.SEND_QUEUE.Enqueue(new TGUpgradeBean());
        }

        // 发送统计：  启动TG
        private void addTGStarted()
        {
            StatisticsConstant.SEND_QUEUE.Enqueue(new TGStartedBean());
        }

        // 发送统计：  心跳数据
        public void addActiveUsed()
        {
            // Each heartbeat is queued, but sendActiveUsed later drops any bean whose
            // connectionNum is not above zero.
            StatisticsConstant.SEND_QUEUE.Enqueue(new TGActiveUsedBean());
        }

        // 发送统计：  手机已连接
        public void addMobileConnected(DevicesMainWindow mainForm)
        {
            StatisticsConstant.SEND_QUEUE.Enqueue(new TGMobileConnectedBean(mainForm));
        }

        // 发送统计：  当前正在运行Apk信息：上报数据，入待发送队列 SEND_QUEUE 【Statistics.ReportApkStart】
        public void addApkUsed(CurrentAppObject appObject)
        {
            // The bean's fields stay unset when appObject, its name or its package is null.
            // sendApkUsed drops any bean that has an empty name or package.
            TGApkUsedBean apkUsedBean = new TGApkUsedBean();
            if (appObject != null)
            {
                // 应用名
                if (appObject.getAppName() != null)
                {
                    try
                    {
                        // The app name is stored URL-decoded as UTF-8. If decoding throws, the
                        // name stays unset and the error is only logged.
                        apkUsedBean.apkName = System.Web.HttpUtility.UrlDecode(appObject.getAppName(), Encoding.UTF8);
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr("", typeof(StatisticsOperation).Name, "", "URLDecoder exception: " + e.ToString());
                    }
                }
                // 包名
                if (appObject.getPackName() != null)
                {
                    apkUsedBean.apkPack = appObject.getPackName();
                }
            }
            if (deviceCurApkUsed == null)
            {
                deviceCurApkUsed = new DeviceCurApkUsed();
            }
            // A null appObject has no package to check, so nothing is queued for it.
            bool b = appObject != null && deviceCurApkUsed.canSend(appObject.getPackName());
            Log.SystemInfo("", typeof(StatisticsOperation).Name, "", "deviceCurApkUsed can send is [" + Convert.ToString(b) + "]");
            // Whether this package is queued is decided solely by canSend's answer. A refused bean
            // is discarded.
            if (b)
            {
                StatisticsConstant.SEND_QUEUE.Enqueue(apkUsedBean);
            }
        }

        // 发送统计：  上报本地已经安装的APK
        public void addLocalApkInstalled(List<ApkInfo> apkInfos)
        {
            // A null or empty list queues nothing.
            if (apkInfos != null && apkInfos.Count > 0)
            {
                foreach (ApkInfo apkInfo in apkInfos)
                {
                    // An entry is reported only when IsNeedInstall is true and IsNeedDownload is
                    // false. For example, an entry with both flags true is skipped.
                    if (apkInfo.IsNeedInstall && !apkInfo.IsNeedDownload)
                    {
                        TGLocalApkInstalledBean apkInstalledBean = new TGLocalApkInstalledBean();
                        apkInstalledBean.apkName = apkInfo.ApkName;
                        // apkPack takes ApkPackagePath here, the same mapping the install success
                        // and failure methods use.
                        apkInstalledBean.apkPack = apkInfo.ApkPackagePath;
                        StatisticsConstant.SEND_QUEUE.Enqueue(apkInstalledBean);
                    }
                }
            }
        }

        // 发送统计：  Apk安装统计 - Apk安装失败数据：入待发送队列 SEND_QUEUE
        public void addApkInstalledFailed(ApkInfo apkInfo, string errInfoForStatistics)
        {
            // apkInfo is dereferenced without a check, so the caller must pass a non-null value.
            TGApkInstalledFailedBean failedBean = new TGApkInstalledFailedBean();
            failedBean.apkName = apkInfo.ApkName;
            failedBean.apkPack = apkInfo.ApkPackagePath;
            try
            {
                // The error text is URL-encoded as UTF-8, so a space becomes "+". If encoding
                // throws, the raw text is stored instead.
                failedBean.apkInstallError = System.Web.HttpUtility.UrlEncode(errInfoForStatistics, Encoding.UTF8);
            }
            catch (Exception)
            {
                failedBean.apkInstallError = errInfoForStatistics;
            }

            StatisticsConstant.SEND_QUEUE.Enqueue(failedBean);
        }

        // 发送统计：  Apk安装统计 - Apk安装成功数据：入待发送队列 SEND_QUEUE
        public void addApkInstalledSuccess(ApkInfo apkInfo)
        {
            TGApkInstalledSuccessBean successBean = new TGApkInstalledSuccessBean();
            successBean.apkName = apkInfo.ApkName;
            successBean.apkPack = apkInfo.ApkPackagePath;
            StatisticsConstant.SEND_QUEUE.Enqueue(successBean);
        }

        // 发送数据统计
        public void statisticsForTG()
        {
            // 添加TG启动数据，入待发送队列 SEND_QUEUE
            Thread initThread = new Thread(() =>
            {
                // The started report is always queued first. The install and upgrade reports
                // follow only when their flag files exist, and both can be queued in one run.
                addTGStarted();

                // sendTGInstall rebuilds this exact path to delete the file after a successful
                // send, so the two strings must stay identical.
                string filePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_firstIntallation";

                if (File.Exists(filePath))
                {
                    Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "send first install flag to service.");

                    // 发送“首次安装“请求
                    addTGInstall();
                }

                // sendTGUpgrade rebuilds this path to delete the file, so the two must match.
                string fileUpdatePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_updateIntallation";

                if (File.Exists(fileUpdatePath))
                {
                    Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "send upgrade flag to service.");

                    // 发送“升级统计”请求
                    addTGUpgrade();
                }
            });
            // 设置线程为后台线程
            initThread.IsBackground = true;
            //  启动线程
            initThread.Start();
        }

        // 发送数据统计：  Install, Update and UnInstall
        public void sendTGInstall(TGInstallBean sendBean)
        {
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send TG install. data: " + sendBean);
            // When collection is off, postSend returns true without posting, so the flag file
            // below is still deleted.
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_TG_INSTALL, sendBean);
            // On failure the flag file is kept, so the next statisticsForTG run queues the install
            // report again.
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
            else
            {
                // 删除flag文件
                string filePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_firstIntallation";
                if (File.Exists(filePath))
                {
                    Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Delete the install flag file. " + filePath);
                    // The setting is reset only when a flag file actually existed and was deleted.
                    File.Delete(filePath);

                    // 更正配置项  ：从安卓助手下载」是否勾选
                    updateFlagForDownloadToLocal();
                }
            }
        }

        // 发送数据统计：  升级
        public void sendTGUpgrade(TGUpgradeBean sendBean)
        {
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send TG upgrade. data: " + sendBean);
            // This follows the same flow as sendTGInstall. A failure keeps TG_updateIntallation so
            // the upgrade is reported again later.
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_TG_UPGRADE, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
            else
            {
                // 删除flag文件
                string filePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + "TG_updateIntallation";
                if (File.Exists(filePath))
                {
                    Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Delete the upgrade flag file. " + filePath);
                    File.Delete(filePath);

                    // 更正配置项  ：从安卓助手下载」是否勾选
                    updateFlagForDownloadToLocal();
                }
            }
        }

        private void updateFlagForDownloadToLocal()
        {
            // The setting is stored as the string "FALSE" after either a first-install or an
            // upgrade report succeeds.
            GlobalSettingValue.getInstance().saveSettingValue(AppCenterConstant.APPCENTER_DOWNLOAD_TO_LOCAL_NO_REMIND, "FALSE");
        }

        // 发送数据统计：  UnInstall 卸载 EvlaZo
        public static void sendTGUninstall(TGUninstallBean sendBean)
        {
            // postSend is not used here, so there is no force option. When collection is off,
            // nothing is sent.
            if (!Constants.COLLECT_INFORMATION) { return; }

            string jsonString = JObject.FromObject(sendBean).ToString();
            // The reply is not checked, and a failure is not recorded.
            string resultStr = HttpHelper.HttpPost(StatisticsConstant.STATISTICS_URL_TG_UNINSTALL, jsonString, 2000);
        }

        // 发送数据统计：  UnInstall 卸载 EvlaZo，卸载反馈
        public static void sendTGUninstallFeedback(string infromation)
        {
            string postUrl = "";
            // TEST_LEVEL is parsed from the environment, and DEFAULT_TEST_LEVEL is the fallback
            // passed to StringHelper.ParseInt.
            int testLevel = StringHelper.ParseInt(Environment.GetEnvironmentVariable("TEST_LEVEL"), Constants.DEFAULT_TEST_LEVEL);
            // The getSoftwareNature result selects one of two host pairs. Within each pair, the
            // test level picks the test or production host.
            if (!GlobalSettingValue.getInstance().getSoftwareNature())
            {
                // Both TEST_ENV and TEST_ENV_2 select the test host. Any other level selects
                // production.
                if (testLevel == Constants.TEST_ENV || testLevel == Constants.TEST_ENV_2)
                {
                    postUrl = "http://10.11.0.166/TGServer/public_www/api.ReportUnistallFeedBack";
                }
                else
                {
                    postUrl = "http://www.stats-host.example:8022/api.ReportUnistallFeedBack";
                }
            }
            else
            {
                if (testLevel == Constants.TEST_ENV || testLevel == Constants.TEST_ENV_2)
                {
                    postUrl = "http://203.0.113.48:8099/api.ReportUnistallFeedBack";
                }
                else
                {
                    postUrl = "http://global.stats-host.example:8022/api.ReportUnistallFeedBack";
                }
            }
            // TEST_SERVER points the test levels at a server of the developer's own, as in updateUrl.
            string testServer = Environment.GetEnvironmentVariable("TEST_SERVER");
            // The override needs both a test level and a non-empty TEST_SERVER. For example, if
            // TEST_SERVER is set while the level is production, it is ignored.
            if ((testLevel == Constants.TEST_ENV || testLevel == Constants.TEST_ENV_2) && !string.IsNullOrEmpty(testServer))
            {
                postUrl = testServer + "/api.ReportUnistallFeedBack";
            }
            try
            {
                // The feedback string is posted as given, without JSON serialization and
                // regardless of COLLECT_INFORMATION. Exceptions are logged and swallowed.
                string resultStr = HttpClient.postHttpStr(postUrl, infromation, 2000, null, 0);
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(StatisticsOperation).Name, "", "UninstallFeedback infromation: " + e.Message);
            }
        }

        // 发送数据统计： TG 启动统计
        public void sendTGStarted(TGStartedBean sendBean)
        {
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send TG started. data: " + sendBean);
            // forceSend is true, so the started report is posted even when COLLECT_INFORMATION is
            // off.
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_TG_STARTED, sendBean, true);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
        }

        // 发送数据统计：  手机已连接
        public void sendMobileConnected(TGMobileConnectedBean sendBean)
        {
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send mobile connected successfully. data: " + sendBean);
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_MOBILE_CONNECTED, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
        }

        // 发送数据统计： Tg心跳统计
        public void sendActiveUsed(TGActiveUsedBean sendBean)
        {
            // A heartbeat with zero or negative connectionNum is dropped without a post.
            if (sendBean.connectionNum > 0)
            {
                Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send active used. data: " + sendBean);
                bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_ACTIVE_USED, sendBean);
                if (!isSendSuccess)
                {
                    // 保存为失败数据
                    addFailedData(sendBean);
                }
            }
        }

        // 发送数据统计： Apk使用状况统计
        public void sendApkUsed(TGApkUsedBean sendBean)
        {
            // A bean missing its name or package is dropped. If it still has a package, that
            // package is first removed from deviceCurApkUsed, the tracker that gates addApkUsed.
            if (string.IsNullOrEmpty(sendBean.apkName) || string.IsNullOrEmpty(sendBean.apkPack))
            {
                if (!string.IsNullOrEmpty(sendBean.apkPack))
                {
                    deviceCurApkUsed.removePack(sendBean.apkPack);
                }
                return;
            }
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send apk used. data: " + sendBean);
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_APP_USED, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
                // Only a failed post removes the package from the tracker. A successful post
                // leaves it in place.
                deviceCurApkUsed.removePack(sendBean.apkPack);
            }
        }

        // 发送数据统计： Tg本地已安装的Apk统计
        public void sendLocalApkInstalled(TGLocalApkInstalledBean sendBean)
        {
            // A bean with an empty name or package is dropped silently, and nothing is logged.
            if (string.IsNullOrEmpty(sendBean.apkName) || string.IsNullOrEmpty(sendBean.apkPack))
            {
                return;
            }
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send local apk installed. data: " + sendBean);
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_APK_LOCAL_INSTALL, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
        }

        // 发送数据统计： Apk安装统计 - Apk安装失败数据
        public void sendApkInstalledFailed(TGApkInstalledFailedBean sendBean)
        {
            // Beans without a name or package are discarded before any post.
            if (string.IsNullOrEmpty(sendBean.apkName) || string.IsNullOrEmpty(sendBean.apkPack))
            {
                return;
            }

            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send apk installed failed. data: " + sendBean);
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_APK_INSTALL_FAILED, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
        }

        // 发送数据统计： Apk安装统计 - Apk安装成功数据
        public void sendApkInstalledSuccess(TGApkInstalledSuccessBean sendBean)
        {
            // The same guard as the failure report applies: an empty name or package means no
            // post.
            if (string.IsNullOrEmpty(sendBean.apkName) || string.IsNullOrEmpty(sendBean.apkPack))
            {
                return;
            }

            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send apk installed success. data: " + sendBean);
            bool isSendSuccess = postSend(StatisticsConstant.STATISTICS_URL_APK_INSTALL_SUCCESS, sendBean);
            if (!isSendSuccess)
            {
                // 保存为失败数据
                addFailedData(sendBean);
            }
        }

        // 请求相关积分数据, 在Apk安装成功之后赠送积分
        public void addInstallInegral(IntegralBean integralBean)
        {
            // A bean with no username is never sent.
            if (string.IsNullOrEmpty(integralBean.username))
                return;

            // This goes through postSend, so with collection off no request is made and the call
            // counts as a success.
            bool isSuccess = postSend(StatisticsConstant.STATISTICS_URL_INTEGRAL, integralBean);
            if (!isSuccess)
            {
                Log.SystemWarning("", typeof(StatisticsOperation).Name, "", "Failed add integral for user(" + integralBean.username + ") after Apk install success.");
                // 保存为失败数据
                addFailedData(integralBean);
            }
        }

        // 发送数据
        private bool postSend(string strUrl, StatisticsBaseBean baseBean, bool forceSend = false)
        {
            // When neither collection nor force applies, the method returns true, so callers treat
            // a skipped report as sent and keep no failure for it.
            if (Constants.COLLECT_INFORMATION | forceSend)
            {
                return postSendHandler(strUrl, baseBean);
            }
            return true;
        }

        /**
         * 发送数据
         * @param strUrl
         * @param baseBean
         * @return
         */
        private bool postSendHandler(string strUrl, StatisticsBaseBean baseBean)
        {
            // The result is true only when the reply parses as a JSON object whose "status"
            // renders as "0". For example, {"status":0} gives true and {"status":"1"} gives false.
            // An empty reply, the literal "null", a JSON array (the cast throws) or any exception
            // gives false.
            bool isSendSuccess = false;
            try
            {
                Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "URL:" + strUrl + ", post baseBean: " + baseBean);
                string jsonString = JsonConvert.SerializeObject(baseBean).ToString();
                Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "post statical json: " + jsonString);
                string resultStr = HttpHelper.HttpPost(strUrl, jsonString, Constants.TG_HTTP_GET_TIMEOUT);
                Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "postSend returned datum: " + resultStr);
                if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                {
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(resultStr);
                    if (!StringHelper.IsNullOrEmpty(jobj))
                    {
                        if (jobj.ContainsKey("status") && jobj.GetValue("status").ToString().Equals("0"))
                        {
                            isSendSuccess = true;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Log.SystemErr("", typeof(StatisticsOperation).Name, "", "Post statistics datum SystemErr. ex=" + e);
            }
            return isSendSuccess;
        }

        // 添加为失败数据
        private void addFailedData(StatisticsBaseBean sendBean)
        {
            // 暂不保存为失败日志
        }

        /// <summary>
        /// The table is recreated only if it is null. The constructor already sets it, so normally
        /// the same table is returned.
        /// </summary>
        public ConcurrentDictionary<string, TGMobileConnectedFailedBean> getConnectFailedDevices()
        {
            if (connectFailedDevices == null)
            {
                connectFailedDevices = new ConcurrentDictionary<string, TGMobileConnectedFailedBean>();
            }
            return connectFailedDevices;
        }

        // 发送统计：  连接手机失败
        public void addMobileConnectedFailed(DevicesMainWindow mainForm, string serialNumber,
            int errorCode, int subErrorCode, string errorMsg)
        {
            // An existing entry for the serial is removed and then re-added, so only the latest
            // failure per device is kept.
            if (getConnectFailedDevices().ContainsKey(serialNumber))
            {
                // 将序列号从失败表单中移除
                Constants.RemoveKeyFromConcurrentDictionary(getConnectFailedDevices(), serialNumber);
            }

            // The error id is the code, with "&" and the sub code appended when the sub code is
            // nonzero. For example, 12 and 3 give "12&3", while 12 and 0 give "12".
            string errorCodeId = (errorCode.ToString() ?? "");
            if (subErrorCode != 0)
            {
                errorCodeId = errorCodeId + '&' + subErrorCode.ToString();
            }

            TGMobileConnectedFailedBean failedBean = new TGMobileConnectedFailedBean(errorCodeId, errorMsg, mainForm);
            // 将序列号添加到失败表单
            Constants.addDataToTable(getConnectFailedDevices(), serialNumber, failedBean);
        }

        /// <summary>
        /// This drops any pending failure for the serial, so the next flush does not send it.
        /// </summary>
        public void clearMobileConnectedFailedData(string serialNumber)
        {
            // 将序列号从失败表单中移除
            Constants.RemoveKeyFromConcurrentDictionary(getConnectFailedDevices(), serialNumber);
        }

        // 发送统计
        public void startSendMobileConnectedFailed()
        {
            try
            {
                // Every early return still passes through the finally block, so with collection
                // off the buffered failures are cleared without being sent.
                if (isSendMobileConnectedFailedData) { return; }
                if (!Constants.COLLECT_INFORMATION) { return; }

                // An empty table returns here, and the finally block then clears the already empty
                // table.
                if (StringHelper.IsNullOrEmpty(getConnectFailedDevices()) || getConnectFailedDevices().Count == 0) { return; }

                // 标记： 正在发送手机连接失败数据
                isSendMobileConnectedFailedData = true;

                Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Statistics data for MobileConnectedFailed. size={ " + getConnectFailedDevices().Count + " }");

                // ConcurrentDictionary.Keys returns a snapshot, so entries can be removed inside
                // the loop.
                foreach (string serialNumber in getConnectFailedDevices().Keys)
                {
                    // If another thread removed this key after the snapshot, the indexer throws.
                    // The catch below logs it, and the finally block clears the rest.
                    TGMobileConnectedFailedBean failedBean = getConnectFailedDevices()[serialNumber];
                    Constants.RemoveKeyFromConcurrentDictionary(getConnectFailedDevices(), serialNumber);
                    if (failedBean != null)
                    {
                        failedBean.initDatum();
                        Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Statistics data for MobileConnectedFailed. data={ " + failedBean.toString() + " }");

                        // 发送数据
                        Thread oThread = new Thread(() =>
                        {
                            // failedBean is declared inside the loop, so each thread captures its
                            // own bean.
                            sendMobileConnectedFailed(failedBean);
                        });
                        // 设置线程为后台线程
                        oThread.IsBackground = true;
                        //  启动线程
                        oThread.Start();
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(StatisticsOperation).Name, "", "startSendMobileConnectedFailed - SystemErr. " + e.ToString());
            }
            finally
            {
                // 清空失败表单
                getConnectFailedDevices().Clear();
            }
        }

        //  统计手机连接失败
        private void sendMobileConnectedFailed(TGMobileConnectedFailedBean sendBean)
        {
            // Collection is checked again on the worker thread. The reply is only logged, and a
            // failed post is not retried.
            if (!Constants.COLLECT_INFORMATION) { return; }

            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "Data statistics - send mobile connected failed. data: " + sendBean);
            string jsonString = JObject.FromObject(sendBean).ToString();
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "post statical json: " + jsonString);
            string resultStr = HttpHelper.HttpPost(StatisticsConstant.STATISTICS_URL_MOBILE_CONNECTED_FAILED, jsonString, Constants.TG_HTTP_GET_TIMEOUT);
            Log.SystemDebug("", typeof(StatisticsOperation).Name, "", "postMobileConnectedFailed returned datum: " + resultStr);
        }

        // 请求脚本服务器获取最新热键信息
        public static JObject requestNewVersionHotkey(RequestHotkeyMsg sendBean,GameControlMode controlMode)
        {
            // The method returns null on any exception, an empty reply or a reply of "null".
            JObject returnJobj = null;
            try
            {
                // The using block disposes the hotkey reader once the request and its reply are
                // done.
                using (GameHotkeyValue gameHotkeyValue = new GameHotkeyValue(controlMode.getMainFrame(), controlMode.getPackName(),true))
                {
                    Dictionary<string, string> scriptIdvsVersionMap = gameHotkeyValue.readAllSimilarOfficialile();
                    Dictionary<string, object> pars = new Dictionary<string, object>();
                    object historyInfo = JObject.FromObject(sendBean);
                    pars.Add("historyInfo", historyInfo);
                    // scriptInfo stays an empty JSON object when no scripts are found. Otherwise
                    // it becomes an array of {scriptId, scriptVersion} entries, so the server sees
                    // different JSON types in the two cases.
                    object scriptInfoArray = new JObject();
                    if (!StringHelper.IsNullOrEmpty(scriptIdvsVersionMap))
                    {
                        List<Dictionary<string, object>> objList = new List<Dictionary<string, object>>();
                        foreach (string scriptId in scriptIdvsVersionMap.Keys)
                        {
                            // Each stored value is split on SCRIPT_OFFICIAL_GROUP_SEPARATOR as a
                            // case-insensitive regex, and the second piece becomes the version. A
                            // value without the separator yields one piece, so index 1 throws and
                            // the method returns null.
                            string scriptVersion = System.Text.RegularExpressions.Regex.Split(scriptIdvsVersionMap[scriptId],
                                GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR, System.Text.RegularExpressions.RegexOptions.IgnoreCase)[1];

                            Dictionary<string, object> obj = new Dictionary<string, object>();
                            obj.Add("scriptId", scriptId);
                            obj.Add("scriptVersion", scriptVersion);
                            objList.Add(obj);
                            obj = null;
                        }
                        scriptInfoArray = JArray.FromObject(objList);
                    }
                    pars.Add("scriptInfo", scriptInfoArray);
                    string requestUrl = StatisticsConstant.STATISTICS_URL_REQUEST_HOTKEY;

                    string jsonString =  JObject.FromObject(pars).ToString();
                    Log.UserDebug("", typeof(StatisticsOperation).Name, "", "the requestNewVersionHotkey url is "+ requestUrl);
                    // jsonString is already JSON text, so serializing it again logs it as one
                    // quoted string with escaped quotes.
                    Log.UserDebug("", typeof(StatisticsOperation).Name, "", "Request new hot key pars is "+ JsonConvert.SerializeObject(jsonString));

                    string resultStr = HttpHelper.HttpPost(requestUrl, jsonString, Constants.TG_HTTP_GET_TIMEOUT);
                    if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                    {
                         // A reply that is valid JSON but not an object makes this cast throw, and
                         // the catch then leaves null as the result.
                         returnJobj = (JObject)JsonConvert.DeserializeObject(resultStr);
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(StatisticsOperation).Name, "", "Request failed. " + e.ToString());
            }
            return returnJobj;
        }
    }
}
