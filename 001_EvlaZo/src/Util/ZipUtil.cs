/*
 * Collects logs from the desktop client and from each Android device listed by adb into one zip
 * file, then opens Explorer with that file selected. generateLogZip drives the run. It optionally
 * prepares a console and picks the adb executable through initAdbPath, storing it in the static
 * adb field that prefixes every later command. It then resets the staging folders and copies the
 * client log folder. For each device it stages files in /data/local/tmp/tcg on the device and
 * pulls them into a folder named after the serial. Exceptions are caught step by step so the
 * remaining steps still run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

using EvlaZo.Common;

namespace EvlaZo.Util
{
    public class ZipUtil
    {
        private const string LOG_ZIP_TEMP = "log zip temp";
        private const string LOG_ZIP = "log zip";
        private const string PROJECT = "EvlaZo";
        private const string REMOTE_MOBILEAGENT_RESOURCE_PATH_OF_TG = "/data/local/tmp/tcg";
        /// <summary>
        /// Used to build /data/data/&lt;package&gt;/apkLog.txt, the source of the APK log copy.
        /// </summary>
        public const string APK_PACKAGE_NAME_TCG = "com.valbetec.tcg";

        /// <summary>
        /// These flags are static, so once a console is attached or created, later EnsureConsole
        /// calls make no further Win32 calls.
        /// </summary>
        static Boolean _hasConsole = false;
        static Boolean _keepConsoleOpen = false;

        /// <summary>
        /// Holds the quoted path, or a bare image name, of the adb executable. initAdbPath sets it,
        /// it is prefixed to every adb command built here, and it keeps its value between calls.
        /// </summary>
        static string adb = null;

        [DllImport("kernel32.dll")]
        static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int pw);

        static void EnsureConsole()
        {
            // AttachConsole(-1) attaches to the parent process's console. If that fails,
            // _keepConsoleOpen becomes true and AllocConsole creates a new console. The ||
            // short-circuits skip both calls once a console is held.
            _hasConsole = _hasConsole || AttachConsole(-1);
            _keepConsoleOpen = !_hasConsole || _keepConsoleOpen;
            _hasConsole = _hasConsole || AllocConsole();
        }

        /// <summary>
        /// 收集log
        /// </summary>
        public static void generateLogZip(Boolean showWnd)
        {
            #region 输出调试信息
            if (showWnd)
            {
                EnsureConsole();
            }
           
            printLog("");
            printLog("start collecting log ...");

            // Must run before any adb command string is built, since each one begins with the adb
            // value.
            initAdbPath();

            printLog("adb path: " + adb);

            #endregion

            // The client logs live in "log" under this folder. "log zip temp" gathers everything
            // handed to PackFiles, and the archive itself is written into "log zip".
            string strLogPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ValbeTec\EvlaZo";
            string zipPath = strLogPath + @"\log zip";
            string zipDirPath = strLogPath + @"\log zip temp";
            try
            {

                // Both folders are deleted first so files from an earlier run do not end up in the
                // new archive. A failure here is caught and the run continues.
                if (Directory.Exists(zipPath))
                {
                    Directory.Delete(zipPath, true);
                }

                if (Directory.Exists(zipDirPath))
                {
                    Directory.Delete(zipDirPath, true);
                }
            }
            catch (Exception ex)
            {
                printLog("delete dir: " + ex.StackTrace);
            }
            try
            {
                Directory.CreateDirectory(zipPath);
                Directory.CreateDirectory(zipDirPath);
            }
            catch (Exception ex)
            {
                printLog("create dir: " + ex.StackTrace);
            }

            #region copy log.txt
            try
            {
                // Copies the client log folder into a "Client Log" subfolder of the staging
                // folder. If this fails, the archive has no client logs.
                FileOperate.CopyDir(strLogPath + @"\log", strLogPath + @"\log zip temp" + @"\Client Log");
            }
            catch (Exception ex)
            {
                Log.SystemErr("", typeof(ZipUtil).Name, "", "Open client log error. " + ex.ToString());
            }

            #endregion

            #region pull log
            try
            {
                // The command becomes "<adb> devices&exit", and filtering drops empty lines, lines
                // with "Microsoft" and the echoed command line.
                List<string> resultStrings = RunCommand.RunCmdCommand2(adb + " devices", 15000, true);
                List<string> devices = new List<string>();
                foreach (string str in resultStrings)
                {
                    if (str == null) continue;

                    string tem = str.Trim();

                    if (tem.Contains("Microsoft") || tem.Length < 1)
                    {
                        continue;
                    }

                    // A stale-server warning is only reported and parsing goes on, while "didn't
                    // ACK" stops parsing and keeps the devices found so far.
                    if (tem.Contains("adb server is out of date"))
                    {
                        printLog("ERROR:[adb server is out of date]");
                    }
                    else if (tem.Contains("ADB server didn't ACK"))
                    {
                        printLog("ERROR:[ADB server didn't ACK]");

                        break;
                    }
                    else if (tem.Contains("List of devices attached"))
                    {
                        continue;
                    }
                    else if (tem.Contains("sigma-adb-server"))
                    {
                        continue;
                    }
                    else if (tem.Contains("server version"))
                    {
                        continue;
                    }
                    else if (tem.Contains("client version"))
                    {
                        continue;
                    }
                    else
                    {
                        String strSerNumber;
                        #region get sernumber
                        // Any other line is treated as a device entry. Its serial is the text
                        // before the first tab, or before the first space when there is no tab, so
                        // "0123ABCD\tdevice" gives "0123ABCD".
                        if (tem.Contains("\t"))
                        {
                            string[] sArray = tem.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                            strSerNumber = sArray[0];
                        }
                        else
                        {
                            String argsDevice = tem; //设备
                            char sp = ' '; //分割符 
                            string[] sArray = argsDevice.Split(sp); //使用分隔符分割对象 转为数组 
                            strSerNumber = sArray[0]; //序列号
                        }
                        #endregion

                        printLog("device serial number: " + strSerNumber);

                        devices.Add(strSerNumber);
                    }
                }

                int no = 1;
                if (devices.Count > 0)
                {
                    foreach (string serNumber in devices)
                    {
                        String sn = serNumber;
                        // Serials that are exactly "?" are renamed serNumber_1, serNumber_2 and so
                        // on, in list order, because '?' is not allowed in Windows folder names.
                        // The new name is also what is passed to adb -s below.
                        if (sn.Equals("?"))
                        {
                            sn = "serNumber_" + no;
                            no++;
                        }

                        string srcFolder = zipDirPath + @"\" + sn;

                        try
                        {
                            Directory.CreateDirectory(srcFolder);
                        }
                        catch (Exception e)
                        {
                            printLog("create dir[" + srcFolder + "]: " + e.StackTrace);
                            // The device is skipped when its folder cannot be created, since every
                            // pull for it writes into that folder.
                            continue;
                        }

                        try
                        {

                            //拉取MobileAgent log
                            {
                                String cmd = @"/data/local/tmp/tcg/mobileagent -e \"""
                                    + "/data/local/tmp/tcg/" + "log.txt " + "/data/local/tmp/tcg/log_mobileagent.txt"
                                    + "\\\"";

                                // The shell step names log_mobileagent.txt, the file pulled next,
                                // so the two must run in this order.
                                List<string> devicesList = RunCommand.RunAndroidCommand(adb + " -s " + sn + " shell", new string[] { cmd }, 5000, true);

                                //pull log
                                string strResult = RunCommand.RunCmdCommand(adb + " -s " + sn + " pull /data/local/tmp/tcg/log_mobileagent.txt \"" + srcFolder + @"\log_mobileagent.txt""", 5000, true);

                            }

                            //拉取apk.log
                            {
                                // The APK log is copied from the app's data folder into
                                // /data/local/tmp/tcg and pulled from there. The pull target is
                                // the device folder itself, so the file keeps the name
                                // log_apk.txt.
                                String cmd = String.Format(@"cp /data/data/{0}/apkLog.txt /data/local/tmp/tcg/log_apk.txt", ZipUtil.APK_PACKAGE_NAME_TCG);
                                List<string> devicesList = RunCommand.RunAndroidCommand(adb + " -s " + sn + " shell", new string[] { cmd }, 5000, true);

                                //pull log
                                string strResult = RunCommand.RunCmdCommand(adb + " -s " + sn + " pull /data/local/tmp/tcg/log_apk.txt \"" + srcFolder + "\"", 5000, true);

                            }

                            //拉取mobile_server.log
                            {
                                //pull log
                                string strResult = RunCommand.RunCmdCommand(adb + " -s " + sn + " pull /data/local/tmp/tcg/mobile_server.log \"" + srcFolder + "\"", 5000, true);

                            }

                            //拉取logcat log
                            {
                                // -d dumps the current log buffer and returns instead of
                                // streaming, so the shell step ends. >> appends, so the file is
                                // removed after the pull, leaving nothing for the next run to
                                // append to. This step gets 10 seconds, twice the limit of the
                                // others.
                                String cmd = @"logcat -d -v time >> /data/local/tmp/tcg/logcat.txt";
                                List<string> devicesList = RunCommand.RunAndroidCommand(adb + " -s " + sn + " shell", new string[] { cmd }, 10000, true);

                                //pull log
                                string strResult = RunCommand.RunCmdCommand(adb + " -s " + sn + " pull /data/local/tmp/tcg/logcat.txt \"" + srcFolder + @"\logcat.txt""", 5000, true);

                                //delete
                                cmd = @"rm /data/local/tmp/tcg/logcat.txt";
                                devicesList = RunCommand.RunAndroidCommand(adb + " -s " + sn + " shell", new string[] { cmd }, 5000, true);
                            }

                        }
                        catch (Exception e)
                        {
                            // An exception for one device is caught here so the remaining devices
                            // are still processed.
                            printLog("[" + sn + "] pull log:" + e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                printLog("discaver devices: " + e.Message);
            }

            #endregion

            try
            {
                // The name combines the device id with a local time that uses '-' instead of ':',
                // which Windows file names do not allow. hh is the 12-hour clock, so 15:04:05 is
                // written as 03-04-05.
                string strLogZipName = "TCG_" + AppCenterConstant.getDeviceId() + "_" + System.DateTime.Now.ToString("yyyy-MM-dd hh-mm-ss") + "_log.zip";
                string zipFilePath = zipPath + @"\" + strLogZipName;

                SharpZip.PackFiles(zipFilePath, zipDirPath);

                printLog("");
                printLog("");
                printLog("");
                printLog("*********************************************************** zip log file path **********************************************************");
                printLog("");
                printLog(zipFilePath);
                printLog("");
                printLog("****************************************************************************************************************************************");

                printLog("");
                printLog("");
                printLog("");

                if (false == StringHelper.IsNullOrEmpty(zipFilePath))
                {
                    // explorer.exe with "/select,<path>" opens the containing folder with the zip
                    // highlighted.
                    System.Diagnostics.Process.Start("explorer.exe", "/select," + zipFilePath);
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", typeof(ZipUtil).Name, "", "Open CompressionLogPath error. " + ex.ToString());
            }
        }

        private static void printLog(string msg)
        {
        }

        /// <summary>
        /// Picks a bundled adb executable from adb processes found in tasklist output. Paths come
        /// from the current working directory and are wrapped in quotes because they are spliced
        /// into cmd command lines.
        /// </summary>
        static private void initAdbPath()
        {
            {
                List<string> retA = RunCommand.RunCmdCommand2("tasklist", 5000, true);
                if (retA != null && retA.Count > 0)
                {
                    foreach (string str in retA)
                    {
                        if (str == null) continue;

                        if (str.IndexOf("adb-1") >= 0)
                        {
                            adb = str.Split(' ')[0].Trim();

                            // The first space-separated token of the row is taken as the image
                            // name. The test is reversed, so the known file name must contain that
                            // name and a shortened one still matches: "adb-1-0-40-platform-28-0-"
                            // is contained in "adb-1-0-40-platform-28-0-2.exe". A name matching
                            // none of the three stays in adb as the bare name, without folder or
                            // quotes.
                            if ("adb-1-0-32-platform-23-0-1.exe".Contains(adb))
                            {
                                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-32-platform-23-0-1.exe" + "\"";
                            }
                            else if ("adb-1-0-40-platform-28-0-2.exe".Contains(adb))
                            {
                                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-40-platform-28-0-2.exe" + "\"";
                            }
                            else if ("adb-1-0-41-platform-29-0-6.exe".Contains(adb))
                            {
                                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-41-platform-29-0-6.exe" + "\"";
                            }

                            break;
                        }
                        else if (str.IndexOf("adb2.exe") >= 0 || str.IndexOf("adb.exe") >= 0)
                        {
                            // adb2.exe and adb.exe rows set adb without ending the scan, so a
                            // later row can replace the value, and an adb-1 row ends the scan.
                            if (str.IndexOf("adb2.exe") >= 0)
                            {
                                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-41-platform-29-0-6.exe" + "\"";
                            }
                            else
                            {
                                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-32-platform-23-0-1.exe" + "\"";
                            }
                        }
                    }
                }
            }


            // Used only while adb is still null. Because the field is static, a later call keeps
            // the earlier choice unless a tasklist row sets a new one.
            if (adb == null)
            {
                adb = "\"" + Environment.CurrentDirectory + @"\adb\adb-1-0-32-platform-23-0-1.exe" + "\"";
            }
        }

        /// <summary>
        /// Returns the device's API level, or 0 when neither source yields one. getprop is tried
        /// first, and /system/build.prop is read only when that leaves 0. With filter true,
        /// RunAndroidCommand leaves out null lines, so Trim never receives null.
        /// </summary>
        static private int getDeviceSDKVersion(String strSerialNumber)
        {
            int SDKVersion = 0;
            try
            {
                #region for Android 10 + , sdkVerson[29]
                {
                    List<string> devicesList = RunCommand.RunAndroidCommand(adb + " -s " + strSerialNumber + " shell", new string[] { "getprop ro.build.version.sdk" }, 5000, true);
                    if (devicesList != null)
                    {
                        foreach (string str in devicesList)
                        {
                            String str2 = str.Trim();

                            printLog("command  \"getprop ro.build.version.sdk\" result: " + str2);

                            // Lines with these markers are echoes or adb messages. Each remaining
                            // line is parsed, and the last one that parses wins, so "29" gives 29.
                            // A line that fails to parse is logged and skipped.
                            if (!str2.Contains("getprop")
                                && !str2.Contains("shell")
                                && !str2.Contains("exit")
                                && !str2.Contains("adb server is out of date")
                                && !str2.Contains("server version")
                                && !str2.Contains("client version")
                                )
                            {
                                try
                                {
                                    SDKVersion = Convert.ToInt32(str2);
                                }
                                catch (Exception e)
                                {
                                    Log.UserErr("", typeof(ZipUtil).Name, "", e.ToString());
                                }
                            }
                        }
                    }
                    else
                    {
                        printLog("not get device(" + strSerialNumber + ") SDK version by commond  \"getprop ro.build.version.sdk\"");
                    }
                }
                #endregion
                #region for Android 8、9,sdkVersion[27、28],This scheme has certain limitations.
                if (SDKVersion == 0)
                {
                    List<string> devicesList = RunCommand.RunAndroidCommand(adb + " -s " + strSerialNumber + " shell", new string[] { "cat /system/build.prop" }, 5000, true);
                    if (devicesList != null)
                    {
                        foreach (string buildprop in devicesList)
                        {
                            if (buildprop == null) continue;

                            String temp = buildprop;
                            temp = temp.Trim();
                            if (temp.Contains("ro.build.version.sdk"))
                            {
                                printLog("commond  \"cat /system/build.pro\" get sdk version result: " + buildprop);

                                // "ro.build.version.sdk=28" splits into two parts and gives 28. A
                                // line with no number after '=' throws, which ends the method
                                // through the outer catch with the value found so far.
                                string[] stringArray = temp.Split(new char[] { '=' });
                                SDKVersion = Convert.ToInt32(stringArray[1]);
                            }
                        }
                    }
                    else
                    {
                        printLog("not get device(" + strSerialNumber + ") SDK version by commond  \"cat /system/build.prop\"");
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                printLog("get device SDK version: " + e.Message);
            }

            return SDKVersion;

        }
    }
}
