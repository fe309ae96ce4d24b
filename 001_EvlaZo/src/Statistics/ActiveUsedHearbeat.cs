/*
 * Sends device-usage heartbeats on a timer and decides per package whether enough time has passed
 * to send again. ActiveUsedHearbeat starts its timer when it is constructed. The first tick
 * reports three usage records and each later tick reports one, all through the shared
 * StatisticsOperation instance. DeviceCurApkUsed keeps a concurrent map from package name to the
 * millisecond time the package was first seen; canSend reads this map and removePack clears an
 * entry from it.
 */
using System;
using System.Collections.Concurrent;

using System.Threading;
using EvlaZo.Common;


namespace EvlaZo.Statistics
{
    /// <summary>
    ///设备使用的心跳数据
    /// </summary>
    public class ActiveUsedHearbeat
    {
        /// <summary>
        /// System.Threading.Timer that runs the heartbeat callback on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer timer;
        
        /// <summary>
        /// 30 minutes between ticks, in milliseconds (1800000 ms).
        /// </summary>
        private int period = 1800000;
        /// <summary>
        /// The first tick comes 3 minutes (180000 ms) after construction.
        /// </summary>
        private int delay = 180000;
        /// <summary>
        /// Number of reports sent on the first tick; it is set to -1 after that tick, so every
        /// later tick takes the single-report branch.
        /// </summary>
        private int count = 3;

        public ActiveUsedHearbeat()
        {
            if(timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            timer = new Timer((state) =>
            {
                Log.SystemInfo("", this.GetType().Name, "", "Send hearbeat data for TG.");
                //没发送代表的是设备第一次使用
                if(count > 0)
                {
                    // First tick: 3 reports with a 3-second sleep after each, so the callback runs
                    // for about 9 seconds.
                    for (int i = 0; i < this.count; i++)
                    {
                        StatisticsOperation.getInstance().addActiveUsed();
                        try
                        {

                            Thread.Sleep(3000);
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr("", this.GetType().Name, "", "Send the Hearbeat error. "+e.ToString());
                        }
                    }
                }
                else
                {
                    StatisticsOperation.getInstance().addActiveUsed();
                }
                // Marks the first round as done, so the loop never runs again.
                count = -1;
            }, "HearbeatTimer", delay, period);
        }
    }

    /// <summary>
    /// 与该设备相关的
    /// </summary>
    public class DeviceCurApkUsed
    {
        //当前数据包上次打开的时间
        ConcurrentDictionary<string, long> packTime = new ConcurrentDictionary<string, long>();

        /// <summary>
        /// 4 hours = 4 × 60 × 60 × 1000 = 14,400,000 ms.
        /// </summary>
        static long maxLong = 4 * 60 * 60 * 1000;//4小时

        /// <summary>
        /// The first call for a package records the current time and returns true. Later calls
        /// return true only when at least maxLong has passed since that recorded time. For example,
        /// with a recorded time of 0, now 14,400,000 gives true and 14,399,999 gives false. A true
        /// result for a known package does not rewrite its stored time.
        /// </summary>
        public bool canSend(string packName)
        {
            bool ret = false;
            if (this.packTime.ContainsKey(packName))
            {
                var tmp = packTime[packName];
                Log.SystemInfo("", this.GetType().Name, "", "the DeviceCurApkUsed time is [" + tmp + "]");
                var curTime = Constants.getCurrentTimeMillis();
                if ((curTime - tmp) < maxLong)
                {
                    Log.SystemInfo("", this.GetType().Name, "", "time is [" + (curTime - tmp) + "] and can't send");
                    ret = false;
                }
                else
                {
                    Log.SystemInfo("", this.GetType().Name, "", "time is [" + (curTime - tmp) + "] and can send");
                    ret = true;
                }
            }
            else
            {
                Constants.addDataToTable(packTime, packName, Constants.getCurrentTimeMillis());
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Forgets the package, so its next canSend call records a fresh time and returns true.
        /// </summary>
        public void removePack(string packName)
        {
            Constants.RemoveKeyFromConcurrentDictionary(packTime, packName);
        }
    }
}
