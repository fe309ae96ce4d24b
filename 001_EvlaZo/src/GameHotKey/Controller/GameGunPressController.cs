/*
 * Plays a recoil pattern as a series of aim moves on a background task while the fire key is held.
 * Refresh parses comma-separated x and y offsets into step lists under a shared lock. Press copies
 * the current lists into a new task that, for each step, waits on the pause gate, sends one move
 * when aim is open, then sleeps AimDynamicDelay. Release cancels that task, Pause closes or opens
 * the gate, and Clear stops the run and empties the data.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 压枪控制器 (scripts): holds the gun press data a script refreshed (x and y offsets per
    /// step, comma separated) and, while the fire key is held, moves the aim by one step every
    /// AimDynamicDelay ms until the data ends or the key is released.
    /// </summary>
    public class GameGunPressController : IDisposable
    {
        private readonly GameControlMacro _controlMacro;
        private readonly object _locker = new object();
        private readonly ManualResetEventSlim _resume = new ManualResetEventSlim(true);
        private CancellationTokenSource _cancel;
        private string _name;
        private List<int> _dataX = new List<int>();
        private List<int> _dataY = new List<int>();

        public bool IsRunning { get; private set; }

        public GameGunPressController(GameControlMacro controlMacro)
        {
            _controlMacro = controlMacro;
        }

        /// <summary>
        /// The same name keeps the loaded data unless the refresh is forced.
        /// </summary>
        public void Refresh(string name, string dataX, string dataY, double convertValue, bool isForceRefresh = false)
        {
            lock (_locker)
            {
                // With the same name and no force, the lists already loaded are kept and nothing
                // is parsed.
                if (!isForceRefresh && name == _name)
                {
                    return;
                }
                _name = name;
                _dataX = ParseSteps(dataX);
                _dataY = ParseSteps(dataY);
            }
        }

        private static List<int> ParseSteps(string data)
        {
            var list = new List<int>();
            if (string.IsNullOrEmpty(data))
            {
                return list;
            }
            // Empty entries such as those in "1,,2" are dropped, so that input gives two steps.
            foreach (var item in data.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(StringHelper.ParseInt(item.Trim(), 0));
            }
            return list;
        }

        public void Press()
        {
            lock (_locker)
            {
                // The run covers the longer list. For xs [1,2,3] and ys [4], steps is 3 and the
                // moves are (1,4), (2,0), (3,0).
                int steps = Math.Max(_dataX.Count, _dataY.Count);
                // A second Press while a run is active is ignored rather than starting a parallel
                // run.
                if (IsRunning || steps == 0)
                {
                    return;
                }
                // The loop uses these references, and Refresh assigns new lists instead of
                // changing these, so a refresh mid-run does not change the pattern being played.
                var xs = _dataX;
                var ys = _dataY;
                _cancel = new CancellationTokenSource();
                var token = _cancel.Token;
                IsRunning = true;
                Task.Run(() =>
                {
                    try
                    {
                        for (int i = 0; i < steps && !token.IsCancellationRequested; i++)
                        {
                            // Waiting with the token lets Release end a paused run; the resulting
                            // OperationCanceledException is caught below.
                            _resume.Wait(token);
                            var controlMode = _controlMacro.getControlMode();
                            if (controlMode.IsOpenAim())
                            {
                                controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE,
                                    i < xs.Count ? xs[i] : 0, i < ys.Count ? ys[i] : 0, GameAimSendTypes.ORIGINAL);
                            }
                            Thread.Sleep(_controlMacro.AimDynamicDelay);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    finally
                    {
                        // Reset however the loop ends, so the next Press can start.
                        IsRunning = false;
                    }
                }, token);
            }
        }

        public void Release()
        {
            lock (_locker)
            {
                // Clearing the source after cancelling makes a repeated Release do nothing.
                _cancel?.Cancel();
                _cancel = null;
            }
        }

        public void Pause(bool isPause)
        {
            if (isPause)
            {
                // A reset gate holds the loop before its next step until Pause(false) sets it
                // again.
                _resume.Reset();
            }
            else
            {
                _resume.Set();
            }
        }

        public void Clear()
        {
            Release();
            lock (_locker)
            {
                _name = null;
                _dataX = new List<int>();
                _dataY = new List<int>();
            }
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
