/*
 * Drains the shared StatisticsConstant.SEND_QUEUE on a background timer and hands each record to
 * the matching StatisticsOperation send method. The constructor creates a System.Threading.Timer
 * that first fires after 10 seconds and then every 10 seconds on a thread-pool thread. Each tick
 * locks the queue and dequeues as many items as it held at that moment. Each record is then
 * dispatched by its runtime type, and any exception is logged rather than allowed to escape the
 * timer callback.
 */
using System;
using EvlaZo.Statistics.Model;

namespace EvlaZo.Statistics
{
    /// <summary>
    /// 统计队列处理类
    /// </summary>
    public class StatisticsQueue
    {
        /// <summary>
        /// Kept in a field so the timer stays referenced; an unreferenced Timer can be
        /// garbage-collected and stop firing.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// Both values are in milliseconds: the first tick comes after delay, then one every
        /// period.
        /// </summary>
        private int period = 10000;
        private int delay = 10000;
         
        public StatisticsQueue()
        {
            InitTimer();
        }

        private void InitTimer()
        {
            // Disposing first means a repeat call replaces the timer instead of adding a second
            // one that drains the same queue.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            timer = new System.Threading.Timer(new System.Threading.TimerCallback((state) => 
            {
                doHandler();
            }), "StatisticsQueueTimer", delay, period);
        }

        private void doHandler()
        {
            try
            {
                // This unlocked check skips taking the lock on empty ticks; the count is read
                // again under the lock.
                if (StatisticsConstant.SEND_QUEUE.Count > 0)
                {
                    lock (StatisticsConstant.SEND_QUEUE)
                    {
                        // The loop handles at most the items counted here, e.g. 3 queued means
                        // three dequeues this tick.
                        int count = StatisticsConstant.SEND_QUEUE.Count;
                        for (int i = 0; i < count; i++)
                        {
                            StatisticsBaseBean statisticsBaseBean = StatisticsConstant.SEND_QUEUE.Dequeue();
                            // A null entry stops this tick's drain, and the remaining items wait
                            // for the next tick.
                            if (statisticsBaseBean == null) break;
                            send(statisticsBaseBean);
                            statisticsBaseBean=null;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // An exception from any send ends the whole tick. The failing record was already
                // dequeued and is not re-queued, and later items wait for the next tick.
                Log.SystemErr("", this.GetType().Name, "", "StatisticsQueue doHandler error. " + e.ToString());
            }
            
        }

        /// <summary>
        /// Each test uses is, so a subclass would match its parent's branch; none of the classes
        /// tested here has a subclass, so each record reaches at most one sender.
        /// </summary>
        private void send(StatisticsBaseBean sendBean)
        {
            if (sendBean is TGInstallBean)
            {
                StatisticsOperation.getInstance().sendTGInstall((TGInstallBean)sendBean);
            }
            else if (sendBean is TGUpgradeBean)
            {
                StatisticsOperation.getInstance().sendTGUpgrade((TGUpgradeBean)sendBean);
            }
            else if (sendBean is TGStartedBean)
            {
                StatisticsOperation.getInstance().sendTGStarted((TGStartedBean)sendBean);
            }
            else if (sendBean is TGMobileConnectedBean)
            {
                StatisticsOperation.getInstance().sendMobileConnected((TGMobileConnectedBean)sendBean);
            }
            else if (sendBean is TGActiveUsedBean)
            {
                StatisticsOperation.getInstance().sendActiveUsed((TGActiveUsedBean)sendBean);
            }
            else if (sendBean is TGApkUsedBean)
            {
                StatisticsOperation.getInstance().sendApkUsed((TGApkUsedBean)sendBean);
            }
            else if (sendBean is TGLocalApkInstalledBean)
            {
                StatisticsOperation.getInstance().sendLocalApkInstalled((TGLocalApkInstalledBean)sendBean);
            }
            else if (sendBean is TGApkInstalledFailedBean)
            {
                StatisticsOperation.getInstance().sendApkInstalledFailed((TGApkInstalledFailedBean)sendBean);
            }
            else if (sendBean is TGApkInstalledSuccessBean)
            {
                StatisticsOperation.getInstance().sendApkInstalledSuccess((TGApkInstalledSuccessBean)sendBean);
            }
            else if (sendBean is IntegralBean)
            {
                StatisticsOperation.getInstance().addInstallInegral((IntegralBean)sendBean);
            }
        }
    }
}
