using Jint;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EvlaZo.Helper;
using EvlaZo.GameHotKey.Macro.CommandElement;
using System.Windows.Documents;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// There is one Jint engine per mapped key. Press runs the script on the thread pool, Release
    /// undoes inputs the script recorded in JSEngineInitDict, and Dispose cancels a running script
    /// through the engine's token.
    /// </summary>
    public class GameControlJSEngine : IDisposable
    {
        GameControlMacro _controlMacro;
        public string _executeCode;
        public CancellationTokenSource _cancellationTokenSource;
        public Engine _jsEngine;
        bool _isUsed = false;
        private string _keyCode;
        private Object _lockObj;//线程锁
        public System.Drawing.Point _keyPos;

        private System.Collections.Concurrent.ConcurrentDictionary<Object, Object> _jsEngineInitdict;
        public System.Collections.Concurrent.ConcurrentDictionary<Object, Object> JSEngineInitDict{get{ return _jsEngineInitdict; } private set{_jsEngineInitdict = value; }}

        /// <summary>
        /// The event starts unset, so StartLock blocks until StopLock sets it. Each release resets
        /// it again.
        /// </summary>
        ManualResetEvent _manualResetEvt = null;
        /// <summary>
        /// These flags are cleared when a press or release starts and are set again only when its
        /// task ends. A repeated key event during a run is dropped, not queued.
        /// </summary>
        bool m_exePressOnce = true;
        bool m_exeReleaseOnce = true;

        /// <summary>
        /// JS引擎
        /// </summary>
        public GameControlJSEngine(GameControlMacro controlMacro,string code, string keyCode, System.Drawing.Point keyPos)
        {
            _controlMacro = controlMacro;
            _keyCode = keyCode;
            _executeCode = code;
            _lockObj = new object();
            _keyPos = keyPos;

            _manualResetEvt = new ManualResetEvent(false);

            _cancellationTokenSource = new CancellationTokenSource();
            JSEngineInitDict = new ConcurrentDictionary<object, object>();
            //初始化
            _jsEngine = new Engine(options => options.CancellationToken(_cancellationTokenSource.Token).EnableModules(GlobalConfigHelper.Instance.SettingsModel.JsSavePath, true).AllowClr());
            // Both steps run before any Execute, so the first press already sees the API and the
            // modules.
            _controlMacro.InitJsApi(_jsEngine, keyCode, _keyPos);
            _controlMacro.ReadJsModuleToEngine(_jsEngine);

            // This is a substring test, so "autostart" anywhere in the code triggers it, even
            // inside a comment or a string.
            if (_executeCode.Contains("autostart")) //自动启动
            {
                //check vip
                if (EvlaZo.AppCenter.TGWebUserHandler.Instance.isVipOne())
                {
                    // Press and Release return at their first await, so the script may still be
                    // running when the constructor returns.
                    Press();
                    Release();
                }
            }
        }


        private async Task<bool> TaskExecutePress()
        {
            return await Task.Run(() =>
            {
                lock (_lockObj)
                {
                    // Clear empties _executeCode, so once a cancelled run has been cleared, later
                    // presses skip execution.
                    if (_jsEngine != null && !string.IsNullOrEmpty(_executeCode))
                    {
                        try
                        {
                            _jsEngine?.Execute(_executeCode);
                        }
                        catch (Exception e)
                        {
                            LogMacro.UserErr("java script press execute error... [" + e.Message + "]");
                            // Cancellation from Dispose surfaces here as an exception, and only
                            // then is the engine torn down. An ordinary script error leaves the
                            // engine usable for the next press.
                            if (_cancellationTokenSource.IsCancellationRequested)
                            {
                                Clear();
                            }
                        }
                    }
                    // This is re-armed even after a failure so the next key press can run.
                    m_exePressOnce = true;
                    return true;
                }
            });
        }

        private async Task<bool> TaskExecuteRelease()
        {
            return await Task.Run(() =>
            {

                // This runs before taking _lockObj. If the running script is blocked in StartLock
                // while holding the lock, setting the event first lets it finish, so the lock
                // below can be acquired.
                if (_jsEngineInitdict != null && _jsEngineInitdict.Count > 0 && _jsEngineInitdict.ContainsKey("#StopLock"))
                {
                    bool stoplock = (bool)_jsEngineInitdict["#StopLock"];
                    if (stoplock == true)
                    {
                        StopLock(); //解锁
                        _jsEngineInitdict["#StopLock"] = false;
                    }
                }

                lock (_lockObj)
                {
                    if (_jsEngineInitdict != null && _jsEngineInitdict.Count > 0) //释放功能执行
                    {
                        try
                        {
                            // Each undo runs only for entries whose Status is true, and then
                            // clears that Status. A second release does nothing until the script
                            // sets Status again. Entries stay in the dictionary.
                            foreach (KeyValuePair<object, object> item in _jsEngineInitdict)
                            {

                                if (item.Value is CommandForReleaseUp commandForReleaseUp)
                                {

                                    if (commandForReleaseUp is CommandForReleaseUp command)
                                    {
                                        if (command.Status == true)
                                        {
                                            _controlMacro.StartReleaseUpHandle(command.ReleasePos, item.Key.ToString());
                                            command.Status = false;
                                        }
                                    }
                                }
                                else if (item.Value is CommandForReleaseKeyCode commandForReleaseKeyCode)
                                {

                                    if (commandForReleaseKeyCode is CommandForReleaseKeyCode command)
                                    {
                                        if (command.Status == true)
                                        {
                                            _controlMacro.getControlMode().hotkeyRemove(-1, item.Key.ToString());
                                            command.Status = false;
                                        }
                                    }

                                }

                                else if (item.Value is CommandForDirectionRelease commandForDirectionRelease)
                                {
                                    if (commandForDirectionRelease is CommandForDirectionRelease command)
                                    {
                                        if (command.Status == true)
                                        {
                                            // Walking is stopped only when
                                            // DicRockModeRunWalkSelected returns 1. Otherwise the
                                            // entry is just marked done.
                                            if (_controlMacro.getControlMode().DicRockModeRunWalkSelected() == 1)
                                            {
                                                _controlMacro.getControlMode().GameDirectionController.WalkHandle(false);
                                            }
                                            command.Status = false;
                                        }
                                    }
                                }
                                else if (item.Value is CommandForAimAutoAdjustRelease) //辅助取消
                                {

                                    if (item.Value is CommandForAimAutoAdjustRelease command)
                                    {
                                        if (command.Status == true)
                                        {
                                            _controlMacro.StopPressureGun();
                                            command.Status = false;
                                        }
                                    }
                                }
                                else if (item.Value is CommandForStopGunPress commandForStopGunPress)
                                {

                                    if (commandForStopGunPress is CommandForStopGunPress command)
                                    {
                                        if (command.Status == true)
                                        {
                                            _controlMacro.GunPressControl?.Stop(); //枪械压枪释放
                                            command.Status = false;

                                            _controlMacro.GameGunPressController?.Release(); //鼠标释放
                                        }
                                    }
                                }
                                else if (item.Value is CommandForSlide commandForSlide)
                                {
                                    if (commandForSlide is CommandForSlide command) //任务取消
                                    {
                                        if (command.Status == true)
                                        {
                                            command.mApiSlideHandle?.Abort();
                                            command.Status = false;
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            // The first exception ends the pass. Entries after it keep Status
                            // true, so the next release retries them.
                            LogMacro.UserErr("java script release error... [" + e.Message + "]");
                        }

                    }

                    // This re-arms StartLock so the next press blocks again until a stop.
                    _manualResetEvt?.Reset();
                    m_exeReleaseOnce = true;
                    return true;

                }
            });
        }
        
      /// <summary>
      /// The flag is cleared before the await, so calls made while a run is in flight return
      /// without doing anything.
      /// </summary>
      public async void Press()
        {
            if (m_exePressOnce)
            {
                m_exePressOnce = false;
                _isUsed = await TaskExecutePress();
            }
        }

        public async void Release()
        {
            if (m_exeReleaseOnce)
            {
                m_exeReleaseOnce = false;
                _isUsed = await TaskExecuteRelease();
            }
        }

        public void Cancel()
        {
            // Release returns at its first await, so the token may be cancelled while the undo
            // pass is still running.
            Release();
            Dispose();
        }

        public void StartLock()
        {
            _manualResetEvt?.WaitOne();
        }
        public void StopLock()
        {
            _manualResetEvt?.Set();
        }

        /// <summary>
        /// Unlike release, this undoes every recorded entry whatever its Status, disposes
        /// image-search commands, and then empties the dictionary. The engine is disposed but the
        /// reference is kept; the emptied code string is what stops later executes.
        /// </summary>
        public void Clear()
        {
            if (_jsEngine != null)
                _jsEngine.Dispose();

            if (_executeCode != null)
                _executeCode = string.Empty;

            if(_jsEngineInitdict!=null && _jsEngineInitdict.Count>0)
            {
                foreach (KeyValuePair<object, object> item in _jsEngineInitdict)
                {
                    if(item.Value is CommandForSimpleFindImage )
                    {
                        (item.Value as CommandForSimpleFindImage).Dispose();
                    }

                    else if (item.Value is CommandForFindMultiplePointsColor)
                    {
                        (item.Value as CommandForFindMultiplePointsColor).Dispose();
                    }

                    else if (item.Value is CommandForReleaseUp )
                    {
                        _controlMacro.StartReleaseUpHandle((item.Value as CommandForReleaseUp).ReleasePos, item.Key.ToString());
                    }

                    else if (item.Value is CommandForReleaseKeyCode)
                    {
                        _controlMacro.getControlMode().hotkeyRemove(-1, item.Key.ToString());
                    }

                    else if (item.Value is CommandForDirectionRelease )
                    {
                        if (_controlMacro.getControlMode().DicRockModeRunWalkSelected() == 1) //走
                        {
                            _controlMacro.getControlMode().GameDirectionController.WalkHandle(false);
                        }
                    }
                    else if (item.Value is CommandForAimAutoAdjustRelease)
                    {
                       _controlMacro.StopPressureGun();
                    }
                    else if (item.Value is CommandForStopGunPress)
                    {
                        _controlMacro.GunPressControl?.Stop(); //枪械压枪释放
                        _controlMacro.GameGunPressController?.Release(); //鼠标释放
                    }

                }

                _jsEngineInitdict.Clear();
            }

        }

        public void Dispose()
        {
            // This only cancels the token. The press path calls Clear once the cancelled script
            // throws.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }
        }
    }
}
