using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.Control.GameHotKey.Control
{
    /// <summary>
    /// 宏压枪控制器 (burst fire): the gun press a script refreshed as sections "rate,times;...":
    /// while pressed, each section pulls the aim down by rate x ratio every delay ms, times
    /// times, then the next section runs. With loop on, the last section repeats until release.
    /// </summary>
    public class GameControlGunPress
    {
        private readonly GameControlMacro _controlMacro;
        private readonly object _locker = new object();
        private readonly ManualResetEventSlim _resume = new ManualResetEventSlim(true);
        private string _name;
        private int _delay;
        private double _ratio = 1;
        private List<KeyValuePair<int, int>> _sections = new List<KeyValuePair<int, int>>();
        private int _curRate;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Held while the fire key is down; clearing it ends the pull after the current step.
        /// </summary>
        public bool IsPressed { get; set; }

        /// <summary>
        /// An aim reset (another gun key) also ends the pull.
        /// </summary>
        public bool IsInterrupt { get; private set; }

        public GameControlGunPress(GameControlMacro controlMacro)
        {
            _controlMacro = controlMacro;
        }

        /// <summary>
        /// The same name with the same settings keeps the loaded sections. A section with a
        /// rate or count that is not a number, or a count under 1, is left out.
        /// </summary>
        public void Refresh(string nameFlag, int delay, string rateAndTimes, double ratio, bool isInterrupt)
        {
            lock (_locker)
            {
                IsInterrupt = isInterrupt;
                if (nameFlag == _name && delay == _delay && ratio == _ratio)
                {
                    return;
                }
                _name = nameFlag;
                _delay = Math.Max(1, delay);
                _ratio = ratio;
                var sections = new List<KeyValuePair<int, int>>();
                if (!string.IsNullOrEmpty(rateAndTimes))
                {
                    foreach (var item in rateAndTimes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var pair = item.Split(',');
                        if (pair.Length != 2)
                        {
                            continue;
                        }
                        int rate = StringHelper.ParseInt(pair[0].Trim(), int.MinValue);
                        int times = StringHelper.ParseInt(pair[1].Trim(), 0);
                        if (rate == int.MinValue || times < 1)
                        {
                            continue;
                        }
                        sections.Add(new KeyValuePair<int, int>(rate, times));
                    }
                }
                _sections = sections;
            }
        }

        public void Start(bool isLoop)
        {
            lock (_locker)
            {
                IsPressed = true;
                if (IsRunning || _sections.Count == 0)
                {
                    return;
                }
                IsRunning = true;
                var sections = _sections;
                int delay = _delay;
                double ratio = _ratio;
                Task.Run(() =>
                {
                    try
                    {
                        for (int s = 0; s < sections.Count && IsPressed; s++)
                        {
                            var section = sections[s];
                            bool last = s == sections.Count - 1;
                            for (int i = 0; (i < section.Value || (isLoop && last)) && IsPressed; i++)
                            {
                                _resume.Wait();
                                _curRate = section.Key;
                                var controlMode = _controlMacro.getControlMode();
                                int y = (int)Math.Round(section.Key * ratio);
                                if (y != 0 && controlMode.IsOpenAim())
                                {
                                    controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, 0, y, GameAimSendTypes.ORIGINAL);
                                }
                                Thread.Sleep(delay);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.SystemErr(string.Empty, GetType().Name, "", "Gun press run err... " + ex.Message);
                    }
                    finally
                    {
                        _curRate = 0;
                        IsRunning = false;
                    }
                });
            }
        }

        public void Stop()
        {
            IsPressed = false;
        }

        /// <summary>
        /// Pauses the pull (true) or lets it go on (false).
        /// </summary>
        public void AutoControlByFlag(bool isPause)
        {
            if (isPause)
            {
                _resume.Reset();
            }
            else
            {
                _resume.Set();
            }
        }

        /// <summary>
        /// X is the step delay in ms, Y the pull of the running section.
        /// </summary>
        public Point GetInfo()
        {
            return new Point(_delay, _curRate);
        }

        public void Clear()
        {
            Stop();
            lock (_locker)
            {
                _name = null;
                _sections = new List<KeyValuePair<int, int>>();
            }
        }
    }
}
