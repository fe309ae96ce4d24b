/*
 * Measures how long each package stays current between switches and adds that time to the shared
 * GamePopularStatisticsSingleton cache. It does nothing while the singleton's IsOpenChecked switch
 * is off. Refresh closes the previous package's interval and starts timing the new one. Close
 * closes the current interval without starting another. A package gets its first record only for
 * an interval longer than _checkTime, and once a record exists every later interval is added to
 * it. All work runs under _lock, so calls from several threads are applied one at a time.
 */
using System;
using EvlaZo.AppCenter;

namespace EvlaZo.Control.Others.PopularStatistics
{
    public class GamePopularStatisticsController
    {
        /// <summary>
        /// Placeholder current name before the first Refresh; Close skips accounting while it is
        /// current.
        /// </summary>
        private const string TEMP_PACK_NAME = "vallezo.temp.name.cache";
        private string _curPackageName = TEMP_PACK_NAME;
        /// <summary>
        /// 300000, compared against elapsed times in milliseconds from ToUnixTimeMilliseconds.
        /// </summary>
        private long _checkTime = 5 * 60 * 1000; // 5分钟
        /// <summary>
        /// Stays 0 until the first real switch, meaning no interval has started yet.
        /// </summary>
        private long _startTime = 0;
        private object _lock = new object();


        public GamePopularStatisticsController()
        {
        }

        #region Public
        public void Refresh(string name)
        {
            lock (_lock)
            {
                if (!GamePopularStatisticsSingleton.Instance.IsOpenChecked) return;
                // A null, empty or unchanged name is ignored, so repeated Refresh calls for the
                // same package keep one interval running.
                if (!string.IsNullOrEmpty(name) && !_curPackageName.Equals(name))
                {
                    long curTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    // Example: a start at 1000000 and a switch at 1400000 give 400000, above
                    // 300000, so a new record with PlayTime 400000 is added; 200000 would be
                    // dropped if no record existed yet.
                    long getTime = curTime - _startTime;
                    // _startTime = 0 时是第一次进行启动
                    if (_startTime != 0)
                    {
                        if (!GamePopularStatisticsSingleton.Instance.CheckContainsByName(_curPackageName))
                        {
                            //  限制5分钟以下的都不计算
                            if (getTime > _checkTime)
                            {
                                GamePopularStatisticsSingleton.Instance.AddNewData(_curPackageName,
                                    new GamePopularStatisticsModel()
                                    {
                                        PackageName = _curPackageName,
                                        CreateTime = DateTimeOffset.UtcNow.ToString(),
                                        PlayTime = getTime,
                                        UrAct = TGWebUserHandler.Instance.getAccount()
                                    });
                            }
                        }
                        else
                        {
                            var data = GamePopularStatisticsSingleton.Instance.GetDataByName(_curPackageName);
                            // An existing record grows by every interval, however short; the
                            // cached object is changed in place, so the next DataSaving writes the
                            // new total.
                            data.PlayTime += getTime;
                        }
                    }

                    // The incoming package becomes current on every switch, the first call
                    // included, so its time is later recorded under its own name.
                    _curPackageName = name;
                    // 开始界面
                    _startTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                }
            }

        }

        /// <summary>
        /// Same accounting as Refresh for the current package, but the current name and start time
        /// are left unchanged.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                if (!GamePopularStatisticsSingleton.Instance.IsOpenChecked) return;
                if (!string.IsNullOrEmpty(_curPackageName) && !_curPackageName.Equals(TEMP_PACK_NAME))
                {
                    long curTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    long getTime = curTime - _startTime;
                    // _startTime = 0 时是第一次进行启动
                    if (_startTime != 0)
                    {
                        if (!GamePopularStatisticsSingleton.Instance.CheckContainsByName(_curPackageName))
                        {
                            //  限制5分钟以下的都不计算
                            if (getTime > _checkTime)
                            {
                                GamePopularStatisticsSingleton.Instance.AddNewData(_curPackageName,
                                    new GamePopularStatisticsModel()
                                    {
                                        PackageName = _curPackageName,
                                        CreateTime = DateTimeOffset.UtcNow.ToString(),
                                        PlayTime = getTime,
                                        UrAct = TGWebUserHandler.Instance.getAccount()
                                    });
                            }
                        }
                        else
                        {
                            var data = GamePopularStatisticsSingleton.Instance.GetDataByName(_curPackageName);
                            data.PlayTime += getTime;
                        }
                    }
                }
            }

        }
        #endregion
    }
}
