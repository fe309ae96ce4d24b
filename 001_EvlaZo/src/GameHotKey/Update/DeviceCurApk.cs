/*
 * Decides whether an app-update prompt may be shown for a device serial and package. DeviceCurApk
 * keeps one AppUpdataTime per package, created on the first canSend call. canSend allows the
 * prompt only while the global setting "DOWNLOADISPROMPTVERSION|serial|package" does not read
 * "true", and DownLoadTipWnd writes that same key from its never-notify box. DeviceCurApkUsed
 * keeps a separate table of per-package millisecond times and compares the elapsed time with a
 * four-hour limit.
 */
namespace EvlaZo.GameHotKey.Update
{
    using System;
    using System.Collections.Generic;
    using EvlaZo.Common;

    //记录app更新窗口弹出状态
    public class AppUpdataTime
    {
        private String serial;
        private String packName;
        private bool isPop;

        public String Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = value;
            }
        }

        public String PackName
        {
            get
            {
                return packName;
            }
            set
            {
                packName = value;
            }
        }

        public bool IsPop
        {
            get
            {
                // The getter re-reads the global setting on every access, so a value stored
                // through the setter or the constructor is replaced the next time IsPop is read;
                // the comparison with "true" ignores case.
                String key = "DOWNLOADISPROMPTVERSION" + "|" + Serial + "|" + PackName;
                isPop =  Common.StringHelper.EqualsIgnoreCase("true", GlobalSettingValue.getInstance().getSettingValue(key));
                Log.UserInfo("", GetType().Name, "", key + " isPop=" + isPop.ToString());
                return isPop;
            }
            set
            {
                isPop = value;
            }
        }

        public AppUpdataTime(String serial, String packName)
        {
            this.Serial = serial;
            this.PackName = packName;
            this.IsPop = Common.StringHelper.EqualsIgnoreCase("true", GlobalSettingValue.getInstance().getSettingValue("DOWNLOADISPROMPTVERSION" + "|" + serial + "|" + packName));
        }

    }

    public class DeviceCurApk
    {
        private String serial;
        ///<summary>
        ///应用弹窗状态
        ///每次打开控制界面和锁键都将 currPopSatus 设置为false，当前应用的检测到应用需要更新，将应用状态置为true
        ///为了保证切换应用的时候不会连续弹出应用更新窗口
        ///</summary>
        private static bool currPopSatus = false ;

        public String Serial {
            get {
                return serial;
            }
            set {
                serial = value;
            }
        }
       
        /// <summary>
        /// Static, so all DeviceCurApk instances share one value; each constructor resets it to
        /// false, and canSend only logs it.
        /// </summary>
        public  static bool CurrPopSatus
        {
            get
            {
                return currPopSatus;
            }
            set
            {
                currPopSatus = value;
            }
        }

        public Dictionary<String, AppUpdataTime> PackTime {
            get {
                return packTime;
            }
            set {
                packTime = value;
            }
        }

        public AppUpdataTime getAppUpdataTime(String packName)
        {
            // Throws KeyNotFoundException for a package that canSend has not registered yet.
            return PackTime[packName];
        }

        /// <summary>
        /// Keyed by package name with the default ordinal, case-sensitive string comparer; entries
        /// stay until clear is called.
        /// </summary>
        private Dictionary<String, AppUpdataTime> packTime = new Dictionary<String, AppUpdataTime>();

        public DeviceCurApk(String serial) {
            this.Serial = serial;
            CurrPopSatus = false;
        }

        /// <summary>
        /// Registers the package on first use and then returns true unless the never-notify setting
        /// for this serial and package reads "true".
        /// </summary>
        public bool canSend(String packName) {
            if (!PackTime.ContainsKey(packName)) {
                PackTime.Add(packName, new AppUpdataTime(Serial, packName));
            }

            AppUpdataTime appUpdataTime = PackTime[packName];
            bool flag = !appUpdataTime.IsPop;
            Log.UserInfo("", GetType().Name, "", "CurrPopSatus is [" + CurrPopSatus.ToString() + "] the isPop is [" + flag.ToString() + "]");
            return flag;

        }

        public void clear() {
            PackTime.Clear();
        }
    }

    //限制重复发送x64客户端应用详情列表的应用的工具类
    class DeviceCurApkUsed
    {
        /// <summary>
        /// Maps package name to a time in milliseconds; canSend returns false for any package
        /// missing from this table.
        /// </summary>
        private Dictionary<String, long> packTime = new Dictionary<String, long>();
        /// <summary>
        /// 3,600,000 ms is one hour, so the limit is 14,400,000 ms, which is four hours.
        /// </summary>
        private static long maxLong = 3600000 * 4; //设置最大时间，如果应用已经获取到的图标超过4小时则重新获取

        public bool canSend(String packName)
        {
            bool flag = false;
            //如果map没有包名.直接返回false;
            if (!packTime.ContainsKey(packName)) {
                return flag;
            }
            long time1 = packTime[packName];

            Log.UserInfo("", GetType().Name, "", "the DeviceCurApkUsed time is " + time1.ToString());
            //如果获取过但是时间是没有的。
            if (time1 == 0)
            {
                packTime.Add(packName, EvlaZo.Common.Constants.getCurrentTimeMillis());
                flag = true;
            } else {
                // Elapsed time since the stored value: for example, a stored 1,000,000 and a
                // current 15,500,000 give 14,500,000, which is not below 14,400,000, so sending is
                // allowed.
                long time2 = EvlaZo.Common.Constants.getCurrentTimeMillis() - time1;
                //如果未超过最大时间则返回false
                if (time2 < maxLong)
                {
                    Log.UserInfo("", GetType().Name, "", "time is [ " + time2.ToString() + " ] and can't send");
                    flag = false;
                } else {
                    Log.UserInfo("", GetType().Name, "", "time is [ " + time2.ToString() + " ] and can send");
                    flag = true;
                }
            }
            return flag;

        }

    }

   
}
