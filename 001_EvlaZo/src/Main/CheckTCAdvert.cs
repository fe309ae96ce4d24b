/*
 * Fetches startup advert information from a remote server and records its version per language in
 * the global settings. Both public entry points start a background thread that calls
 * AdvertRequestServer. One tries up to three times, at least five seconds apart, until a call
 * succeeds; the other tries once. AdvertRequestServer posts a JSON body and parses the reply. For
 * each entry with a url it moves onto the main window's dispatcher to compare and store the
 * version, so the settings are only touched from the UI thread.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Windows.Threading;
using EvlaZo.Common;

namespace EvlaZo.Main
{
    /// <summary>
    /// 检测启动广告 长驻
    /// </summary>
    public class CheckTCAdvert
    {

        /// <summary>
        /// 检测广告消息
        /// </summary>
        public static void CheckTCAdvertMessages(DevicesMainWindow mainWindow)
        {
            Thread checkAppVersionThread = new Thread(() =>
            {
                try
                {
                    int tryCount = 0;
                    // lastCheckTime starts at zero, so the first pass sees a gap far above five
                    // seconds and requests immediately.
                    long lastCheckTime = 0;
                    int sleepSeconds = 5 * 1000;
                    int maxTryCount = 3;
                    // At most three requests: if all fail they go out at roughly 0 s, 5 s and 10
                    // s, each later one after 500 ms polls until 5000 ms have passed since the
                    // previous request started.
                    while (tryCount < maxTryCount)
                    {
                        long now = Constants.getCurrentTimeMillis();
                        if (now - lastCheckTime < sleepSeconds)
                        {
                            Thread.Sleep(500);
                            continue;
                        }
                        lastCheckTime = now;
                        var isSuccess = AdvertRequestServer(mainWindow);
                        // A true result ends the loop at once; false counts as one failed attempt.
                        if (isSuccess)
                        {
                            break;
                        }
                        tryCount++;
                    }
                }
                catch (Exception e)
                {
                    // Any exception escaping the request ends the retries for this thread; it is
                    // logged against the device serial, which may be null.
                    Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - The url is not valid. " + e.ToString());
                }
            });
            // Marked background so the retry loop does not keep the process alive once the
            // foreground threads end.
            checkAppVersionThread.IsBackground = true;
            checkAppVersionThread.Start();
        }


        /// <summary>
        /// 检测光广告消息（只是检测一次）
        /// </summary>
        public static void CheckTCAdvertMessagesOnce(DevicesMainWindow mainWindow)
        { 
            Thread checkAppVersionThread = new Thread(() =>
            {
                try
                {
                    // The result is ignored, so a failure is not retried here.
                    AdvertRequestServer(mainWindow);
                }
                catch (Exception e)
                {
                    Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - The url is not valid. " + e.ToString());
                }
            });
            checkAppVersionThread.IsBackground = true;
            checkAppVersionThread.Start();
        }

        /// <summary>
        /// 请求服务器获取广告信息
        /// </summary>
        /// <returns></returns>
        public static bool AdvertRequestServer(DevicesMainWindow mainWindow)
        {
            var curLanguage = LanguageUtil.getCurrentLanguage();
            // The body is assembled by string concatenation into a JSON object with deviceId,
            // version, language, international (the lower-cased text of Constants.International)
            // and productId.
            string postDataString = "{\"deviceId\":\"" + AppCenterConstant.getDeviceId() + "\", \"version\":\"" + AppCenterConstant.getTGVersion() + "\", \"language\":\"" + curLanguage + "\", \"international\":\"" + Constants.International.ToString().ToLower() + "\", \"productId\":\"" + AppCenterConstant.getProductId().ToString() + "\"}";
            var reslutStr = HttpHelper.HttpPost(AppCenterConstant.tcAdvertUrl, postDataString, Constants.TG_HTTP_GET_TIMEOUT);
            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - Response the reslutStr=" + reslutStr + "   param=" + postDataString);
            // An empty reply or the literal text null counts as failure before any parsing.
            if (StringHelper.IsNullOrEmpty(reslutStr) || "null".Equals(reslutStr))
            {
                Log.SystemWarning(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - failed.");
                return false;
            }
            try
            {
                // The cast expects the reply to be a JSON object; an array or non-JSON reply
                // throws and is caught by the outer handler, which ends in the false return.
                JObject json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                if (StringHelper.IsNullOrEmpty(json)) 
                {
                    Log.SystemWarning(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - failed.");
                    return false;
                }
                // Only a status whose text is exactly "0" counts as success; a missing or
                // different status falls through to the final warning and false.
                if (json.ContainsKey("status") && json.GetValue("status").ToString().Equals("0"))
                {
                    Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request - success.");
                    try
                    {
                        var resultData = json["result"];
                        // A missing result or an empty array means nothing to show and is reported
                        // as false, so the looping caller tries again.
                        if (StringHelper.IsNullOrEmpty(resultData) || resultData.ToString().Trim().Equals("[]"))
                        {
                            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request - no data.");
                            return false;
                        }
                        JArray jsonArray = new JArray();
                        try
                        {
                            // result may be an array or a single object: an array is copied
                            // directly, otherwise the object is wrapped into a one-element array;
                            // if both fail the array stays empty and the next check returns false.
                            jsonArray = JArray.FromObject(resultData);
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                jsonArray.Add(JObject.FromObject(resultData));
                            }
                            catch (Exception e2)
                            { }
                        }
                        if (jsonArray == null || jsonArray.Count == 0)
                        {
                            Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request - data error.");
                            return false;
                        }
                        JObject result = null;
                        for (var i = 0; i < jsonArray.Count; i++)
                        {
                            // Each entry is copied to its own JObject; entries without a url key
                            // are skipped silently, and a present but empty url is only logged.
                            result = JObject.FromObject(jsonArray[i]);
                            if (StringHelper.IsNullOrEmpty(result))
                            {
                                continue;
                            }
                            if (result.ContainsKey("url"))
                            {
                                var url = result["url"].ToString();
                                if (!StringHelper.IsNullOrEmpty(url))
                                {
                                    // Stays -1 when the entry has no version or its text fails to
                                    // parse.
                                    int version = -1;
                                    if (result.ContainsKey("version"))
                                    {
                                        try
                                        {
                                            version = StringHelper.ParseInt(result["version"].ToString());
                                        }
                                        catch (Exception e)
                                        { }
                                    }
                                    Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request url. " + url);
                                    Log.SystemInfo(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request version. " + version.ToString());
                                    // Settings work runs synchronously on the main window's UI
                                    // thread, so this background thread waits for it once per
                                    // entry.
                                    mainWindow.Dispatcher.Invoke(() =>
                                    {
                                        // Versions are tracked per language: a server version 3
                                        // against a cached 2 stores "3" and clears the tip flag,
                                        // while 2 against 2 leaves both untouched.
                                        var cacheVersion = GlobalSettingValue.getInstance().getTCAdvertVersion(curLanguage);
                                        //检测版本是否更新
                                        if (version > cacheVersion)
                                        {
                                            GlobalSettingValue.getInstance().saveTCAdvertVersion(curLanguage, version + "");
                                            GlobalSettingValue.getInstance().saveTCAdvertTip(false);
                                        }
                                        else
                                        {
                                            GlobalSettingValue.getInstance().getTCAdvertTip();
                                        }
                                        if (result.ContainsKey("width") && result.ContainsKey("height"))
                                        {
                                            try
                                            {
                                                int advertWidth = StringHelper.ParseInt(result["width"].ToString());
                                                int advertHeight = StringHelper.ParseInt(result["height"].ToString());
                                            }
                                            catch (Exception e)
                                            { }
                                        }
                                    });
                                }
                                else
                                {
                                    Log.UserDebug(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request - url is empty.");
                                }
                            }
                        }
                        // True once the array had at least one element, whether or not any entry
                        // carried a url, which stops the retry loop.
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Exceptions while processing the result are logged here and then take the
                        // shared failure exit below.
                        Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert response data - Exception. " + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert request - Exception. " + e.ToString());
            }
            // Shared failure exit for a non-zero or missing status and for any caught exception.
            Log.SystemWarning(mainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(CheckTCAdvert).Name, "", "Advert - failed.");
            return false;
        }
    }
}
