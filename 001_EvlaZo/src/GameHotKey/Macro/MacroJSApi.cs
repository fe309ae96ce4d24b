/*
 * Exposes a set of lowercase-named calls to the macro script bound to one key, and turns each call
 * into work on GameControlMacro and its control mode: taps, long presses, holds, slides, keyboard
 * keys, joystick moves, aim and recoil control, image, colour and OCR searches, tips and a shared
 * global map. Most methods first check for a controller and a non-empty key code and otherwise
 * return silently with Point.Empty, an empty string, false or nothing. Per-script state lives in
 * the JSEngineInitDict of the engine found by the key code. That dictionary caches built commands
 * under string or tuple keys, and it records entries with Status set to true for actions that were
 * started. The colour searches map coordinates from the stored layout resolution to the current
 * device through ToColorSeekFrame before caching them.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using OpenCvSharp;
using EvlaZo.Common;
using EvlaZo.Control.GameHotKey.Control.Handle;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Macro.CommandElement;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.Helper;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Macro
{
    /// <summary>
    /// One instance serves one key's macro. The three constructor values stay fixed for its
    /// lifetime, and the engine is looked up again on each use rather than held.
    /// </summary>
    public class MacroJSApi
    {
        /// <summary>
        /// Controller that every API call delegates to. When it is null, nearly every method does
        /// nothing and returns its empty value.
        /// </summary>
        private GameControlMacro _controlMacro;
        /// <summary>
        /// Key code of the key this macro is bound to. It selects the engine in GetCurJSEngine, and
        /// it is passed with clicks, long presses, slide cache keys and tips. When it is empty,
        /// most methods become no-ops.
        /// </summary>
        private string _keyCode;

        /// <summary>
        /// On-screen position of the bound key. Point.Empty, that is (0,0), is read as "no
        /// position": the parameterless click, longpress and holdpress then do nothing, and
        /// getkeypos() returns empty.
        /// </summary>
        private Point _keyPos;

        /// <summary>
        /// Stores the values without checks. Null or empty values are accepted, and the guard in
        /// each method handles them.
        /// </summary>
        public MacroJSApi(GameControlMacro controlMacro, string keyCode, Point keyPos)
        {
            _controlMacro = controlMacro;
            _keyCode = keyCode;
            _keyPos = keyPos;
        }

        #region 初始化

        /// <summary>
        /// 获取当前JS 宏的JS 引擎 调用当前宏的的相关JS引擎方法 供其他方法使用
        /// </summary>
        /// <returns></returns>
        private GameControlJSEngine GetCurJSEngine()
        {
            // The result is not cached, so every GetCurJSEngine() call inside a method repeats the
            // lookup by _keyCode. The lookup may find no engine for the key, so callers check for
            // null before they touch JSEngineInitDict.
            if (_controlMacro != null)
            {
                return _controlMacro.GetJSEngineDictByKeyCode(_keyCode);
            }

            return null;
        }

        #endregion

        #region API
        /// <summary>
        /// 创建坐标点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Point point(int x, int y)
        {
            // Lets scripts build a Point to pass to click(Point), holdpress(Point), keyrefresh and
            // findcolor(string, Point). It has no guard and works even on an unbound instance.
            return new Point(x, y);
        }

        /// <summary>
        /// 开始点击某个坐标点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void click(int x, int y)
        {
            // This is the guard that most methods in this class use: without a controller or a key
            // code the call is a silent no-op, and the script gets no error back.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                _controlMacro.StartMacroClickPoint(new Point(x, y), _keyCode);
            }
        }

        /// <summary>
        /// 开始点击某个坐标点
        /// </summary>
        /// <param name="point"></param>
        public void click(Point point)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                _controlMacro.StartMacroClickPoint(point, _keyCode);
            }
        }

        /// <summary>
        /// 开始点击按键位置(在移动按键的前提下)
        /// </summary>
        public void click()
        {
            // Needs a non-empty _keyPos. A key placed exactly at (0,0) counts as empty, so this
            // overload never clicks there.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !_keyPos.IsEmpty)
            {
                _controlMacro.StartMacroClickPoint(_keyPos, _keyCode);
            }
        }

        /// <summary>
        /// 延迟
        /// </summary>
        /// <param name="milliseconds"></param>
        public void delay(int milliseconds)
        {
            // The pause happens only under the same guard as the other calls. An unbound instance
            // returns at once, without waiting.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                Constants.Sleep(milliseconds);
            }
        }

        /// <summary>
        /// 开始长按某个坐标点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="delay"></param>
        public void longpress(int x, int y, int delay)
        {
            // The hold length is passed to StartMacroLongPress unchanged, together with this
            // macro's key code.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                _controlMacro.StartMacroLongPress(new Point(x, y), delay, _keyCode);
            }
        }

        /// <summary>
        /// 开始长按某个坐标点
        /// </summary>
        /// <param name="delay"></param>
        public void longpress(int delay)
        {
            // Same as the coordinate overload, but it uses the bound key's position, with the same
            // rule that (0,0) means none.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !_keyPos.IsEmpty)
            {
                _controlMacro.StartMacroLongPress(_keyPos, delay, _keyCode);
            }
        }

        /// <summary>
        /// 开始滑动解锁
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="delay"></param>
        /// <param name="num"></param>
        public void slide(int sx, int sy, int ex, int ey, int delay, int num, bool releaseByKey = false)
        {
            // Clears the controller's global stop flag, builds a cache key from the coordinates,
            // and then either creates, registers and starts a new MApiSlideHandle or restarts the
            // one already stored under that key.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //开启新的滑动轨迹 将全局停止滑动重置
                _controlMacro.StopSendPointSlide = false;
                // The cache key holds the start and end coordinates, so each distinct slide gets
                // its own handle. The trailing "1" keeps this overload's
                // entries apart from the keyCode overload, which uses "2".
                var curKeyCommandName = _keyCode + "&" + MacroConstant.SLIDE_LINE_NAME_STR + "&" + sx + "#" + sy + "#" + ex + "#" + ey + "&" + 1;
                // Without an engine or its dictionary, the stop flag has still been cleared above,
                // but no slide starts.
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    //滑动指令不存在  新建滑块解锁
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                    {
                        // The handle is named by the cache key itself. Its delay, num and
                        // releaseByKey are fixed here, at creation.
                        var apiSlideHandle = new MApiSlideHandle(_controlMacro, new Point(sx, sy),
                            new Point(ex, ey), delay, num,
                            curKeyCommandName, releaseByKey);
                        // The entry is added with Status true before Start is called, so the
                        // dictionary already holds the handle when it begins.
                        GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName,
                            new CommandForSlide
                            {
                                mApiSlideHandle = apiSlideHandle,
                                Status = true
                            });
                        apiSlideHandle.Start();
                    }
                    else
                    {
                        //更新启动滑动指令
                        var ob = (CommandForSlide)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                        // A repeat call restarts the stored handle. Delay, num and releaseByKey
                        // are not part of the key, so they are ignored here. Example:
                        // slide(10,20,300,400,50,5) followed by slide(10,20,300,400,80,9) restarts
                        // the first handle, which still uses 50 and 5.
                        if (ob != null && ob.mApiSlideHandle != null)
                        {
                            // Restarts the handle, then marks the entry active again.
                            ob.mApiSlideHandle.Start();
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始滑动解锁
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="delay"></param>
        /// <param name="num"></param>
        public void slide(int sx, int sy, int ex, int ey, int delay, int num, string keyCode,
            bool releaseByKey = false)
        {
            // Works like the first overload, but the extra keyCode argument names another key.
            // That key's code, rather than the cache key, becomes the handle's name.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //开启新的滑动轨迹 将全局停止滑动重置
                _controlMacro.StopSendPointSlide = false;
                // Same coordinate key as the other overload, with suffix "2". The key is built from
                // the macro's own key code and also includes the keyCode argument.
                var curKeyCommandName = _keyCode + "&" + MacroConstant.SLIDE_LINE_NAME_STR + "&" + sx + "#" + sy + "#" + ex + "#" + ey + "#" + keyCode + "&" + 2;
                // An empty keyCode makes the handle's name the cache key itself. Otherwise the
                // name is resolved to a key code through GetKeyCodeByName. Either way the
                // separator is appended when the handle is built below.
                if (string.IsNullOrEmpty(keyCode))
                {
                    keyCode = curKeyCommandName;
                }
                else
                {
                    keyCode = _controlMacro.GetKeyCodeByName(keyCode);
                }
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    //滑动指令不存在  新建滑块解锁
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                    {
                        // Here the handle's name is the resolved code plus
                        // GameHotkeyConstant.SEPARATOR, the same form that key() passes to
                        // hotkeyAdd.
                        var apiSlideHandle = new MApiSlideHandle(_controlMacro, new Point(sx, sy),
                            new Point(ex, ey), delay, num,
                            keyCode + GameHotkeyConstant.SEPARATOR, releaseByKey);
                        GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName,
                            new CommandForSlide
                            {
                                mApiSlideHandle = apiSlideHandle,
                                Status = true
                            });
                        apiSlideHandle.Start();
                    }
                    else
                    {
                        //更新启动滑动指令
                        var ob = (CommandForSlide)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                        if (ob != null && ob.mApiSlideHandle != null)
                        {
                            ob.mApiSlideHandle.Start();
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始按住某个坐标点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void holdpress(int x, int y)
        {
            // The press name is built only from PRESS_DOWN_NAME_STR and the coordinates, without
            // _keyCode. Entries are still kept apart per key because each key has its own engine
            // dictionary.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //按住指令
                var curKeyCommandName = MacroConstant.PRESS_DOWN_NAME_STR + x.ToString() + "#" + y.ToString();
                //松开位置
                var releaseUpPoint = new Point(x, y);
                // The point is passed by ref, so whatever StartPressDownHandle leaves in
                // releaseUpPoint is stored as ReleasePos. The press itself is started on every
                // call, even when an entry already exists.
                _controlMacro.StartPressDownHandle(ref releaseUpPoint, curKeyCommandName);
                //松开指令
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    //松开指令不存在 创建松开指令
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                    {
                        // On the first hold at a coordinate, a CommandForReleaseUp is stored with
                        // the release position and Status true.
                        GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName, new CommandForReleaseUp()
                        {
                            ReleasePos = releaseUpPoint,
                            Status = true
                        });
                    }
                    else
                    {
                        // A later hold at the same coordinate only sets Status back to true.
                        // ReleasePos keeps the value from the first call, even if this call's ref
                        // point changed.
                        var enter = (CommandForReleaseUp)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                        if (enter != null)
                        {
                            enter.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始按住某个坐标点
        /// </summary>
        /// <param name="point"></param>
        public void holdpress(Point point)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //按住指令
                var curKeyCommandName = MacroConstant.PRESS_DOWN_NAME_STR + point.X.ToString() + "#" + point.Y.ToString();
                // The point parameter is a struct copy, so the ref call can change it without
                // touching the script's own Point. The stored ReleasePos takes the possibly
                // changed value.
                _controlMacro.StartPressDownHandle(ref point, curKeyCommandName);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    //松开指令不存在 创建松开指令
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName, new CommandForReleaseUp()
                        {
                            ReleasePos = point,
                            Status = true
                        });
                    }
                    else
                    {
                        //更新指令
                        var enter = (CommandForReleaseUp)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                        if (enter != null)
                        {
                            enter.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始按住某个坐标点(在移动按键的前提下)
        /// </summary>
        public void holdpress()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !_keyPos.IsEmpty)
            {
                // Uses the bound key's position. releaseUpPoint is a copy, so the ref call never
                // changes _keyPos itself.
                var curKeyCommandName = MacroConstant.PRESS_DOWN_NAME_STR + _keyPos.X.ToString() + "#" + _keyPos.Y.ToString();
                var releaseUpPoint = _keyPos;
                _controlMacro.StartPressDownHandle(ref releaseUpPoint, curKeyCommandName);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName, new CommandForReleaseUp()
                        {
                            ReleasePos = releaseUpPoint,
                            Status = true
                        });
                    }
                    else
                    {
                        var enter = (CommandForReleaseUp)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                        if (enter != null)
                        {
                            enter.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始按住键盘 从UI界面 键盘 按键 获取
        /// </summary>
        /// <param name="keyName"></param>
        public void key(string keyName, int? releaseTime = null)
        {
            // Resolves a key name to its key code, caching the result under the uppercase name. It
            // then presses the key through hotkeyAdd, and either releases it after releaseTime or
            // records a release command for later.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(keyName))
            {
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    // Uppercasing lets "w" and "W" share one cache entry and one lookup.
                    keyName = keyName.ToUpper();
                    var curKeyCommandName = string.Empty;
                    // The cache hit needs the slot to hold a CommandForPressKeyCode. keyispress
                    // stores a plain string under the same uppercase name. When that came first,
                    // this branch is skipped, TryAdd below leaves the string in place, and the
                    // lookup runs again on every call.
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(keyName) && GetCurJSEngine().JSEngineInitDict[keyName] is CommandForPressKeyCode)
                    {
                        curKeyCommandName = ((CommandForPressKeyCode)GetCurJSEngine().JSEngineInitDict[keyName]).KeyCodeStr;
                    }
                    else
                    {
                        // A name with no key code is logged, but the result is still cached under
                        // the name. While that entry stays, the log and the lookup happen only
                        // once per name in this engine.
                        curKeyCommandName = _controlMacro.GetKeyCodeByName(keyName);
                        if (string.IsNullOrEmpty(curKeyCommandName))
                        {
                            LogMacro.UserErr("key not found name is [" + keyName + "]");
                        }
                        curKeyCommandName += GameHotkeyConstant.SEPARATOR;
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyName, new CommandForPressKeyCode(curKeyCommandName));
                    }

                    if (!string.IsNullOrEmpty(curKeyCommandName))
                    {
                        // The key is pressed on every call, whether the code came from the cache
                        // or from a fresh lookup.
                        _controlMacro.getControlMode().hotkeyAdd(-1, curKeyCommandName);
                        // With releaseTime the whole press, wait and release happens inside this
                        // call. Example: key("W", 100) adds the hotkey, waits through delay(100),
                        // then removes it. Without releaseTime the key stays pressed, and a
                        // CommandForReleaseKeyCode is recorded under the code string.
                        if (releaseTime != null)
                        {
                            delay(releaseTime.Value);
                            _controlMacro.getControlMode().hotkeyRemove(-1, curKeyCommandName);
                        }
                        else
                        {
                            if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                            {
                                if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(curKeyCommandName))
                                {
                                    GetCurJSEngine().JSEngineInitDict.TryAdd(curKeyCommandName, new CommandForReleaseKeyCode(curKeyCommandName)
                                    {
                                        Status = true
                                    });
                                }
                                else
                                {
                                    // Holding the same key again only marks its existing release
                                    // entry active once more.
                                    var enter = (CommandForReleaseKeyCode)GetCurJSEngine().JSEngineInitDict[curKeyCommandName];
                                    if (enter != null)
                                    {
                                        enter.Status = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 瞄准复位
        /// </summary>
        public void aimreset(bool isOpen = false)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Sends AIM_RESET to the aim receiver and passes isOpen through.
                _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_RESET, isOpen);
            }
        }

        /// <summary>
        /// 重置摇杆
        /// </summary>
        /// <param name="delay"></param>
        public void directionreset(int delay = 200, bool isOpen = false)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Forwards to macroResetDirectionMode, with the 200 default when the script gives
                // no delay.
                _controlMacro.getControlMode().macroResetDirectionMode(delay, isOpen);
            }
        }

        /// <summary>
        /// 开启摇杆绘制
        /// </summary>
        /// <param name="isOpen"></param>
        public void direction(bool isOpen)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Passes isOpen straight to the control mode's direction switch.
                _controlMacro.getControlMode().doMacroDirectionSwitch(isOpen);
            }
        }

        /// <summary>
        /// 瞄准开启或者锁定切换
        /// </summary>
        public void shotmodeswitch()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Toggles the aim lock through AIM_LOCK_SWITCH. Unlike aimreset, its flag is
                // always false.
                _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_LOCK_SWITCH, false);
            }
        }

        /// <summary>
        /// 开启和关闭瞄准镜锁定
        /// </summary>
        /// <param name="isEnter"></param>
        public void shotmode(bool isEnter)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // true sends AIM_LOCK and false sends AIM_UNLOCK. Both pass false as the second
                // argument.
                if (isEnter)
                {
                    _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_LOCK, false);
                }
                else
                {
                    _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_UNLOCK, false);
                }
            }
        }

        /// <summary>
        /// 按键位置刷新
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="offsetx"></param>
        /// <param name="offsety"></param>
        public void keyrefresh(string keyName, int x, int y, int offsetx = 0, int offsety = 0)
        {
            // Moves the named widget on the hotkey show window, with the name uppercased to match.
            // It does nothing when the window or its handler is absent. _keyPos is not updated, so
            // click() and holdpress() keep using the position given at construction.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(keyName))
            {
                var gameHotKeyShowWnd = _controlMacro.getControlMode().getMainFrame().getGameHotKeyShowWnd();
                if (gameHotKeyShowWnd != null && gameHotKeyShowWnd.getShowHandler() != null)
                {
                    gameHotKeyShowWnd.getShowHandler().ChangeWidgetLocation(keyName.ToUpper(), new Point(x, y),
                            new Point(offsetx, offsety));
                }
            }
        }

        /// <summary>
        /// 按键位置刷新
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="offsetPos"></param>
        public void keyrefresh(string keyName, Point pos, Point offsetPos)
        {
            // Point form of the same move. The offset point is passed unchanged.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(keyName))
            {
                var gameHotKeyShowWnd = _controlMacro.getControlMode().getMainFrame().getGameHotKeyShowWnd();
                if (gameHotKeyShowWnd != null && gameHotKeyShowWnd.getShowHandler() != null)
                {
                    gameHotKeyShowWnd.getShowHandler().ChangeWidgetLocation(keyName.ToUpper(), pos, offsetPos);
                }
            }
        }

        /// <summary>
        /// 自动编程切换
        /// </summary>
        public void mouseleftswitch()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Without an argument the controller toggles the state; mouseleft(bool) sets it
                // explicitly.
                _controlMacro.LeftMouseSwitchControl();
            }
        }

        /// <summary>
        /// 自动编程切换
        /// </summary>
        public void mouseleft(bool isOpen)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                _controlMacro.LeftMouseSwitchControl(isOpen);
            }
        }

        /// <summary>
        /// 设置摇杆奔跑 根据百分比 数值范围 0 - 100 
        /// </summary>
        /// <param name="val"></param>
        public void directionrunfast(float val)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Runs only when DicRockModeRunWalkSelected() returns 1. In any other mode it
                // returns before it touches the joystick or the dictionary.
                if (_controlMacro.getControlMode().DicRockModeRunWalkSelected() != 1)
                {
                    //非鼠标宏 摇杆鼠标带按键不生效
                    return;
                }
                // The script's percentage is turned into a polygon location. The true flag selects
                // the run variant; directionrunslowly passes false.
                var mapPolygonLocation = _controlMacro.GetDirectionPolygonLocation(val, true);
                _controlMacro.getControlMode().GameDirectionController.RunHandle(true,
                    mapPolygonLocation);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    // Run and walk share this one key, so a single CommandForDirectionRelease
                    // entry covers both, and calling either re-arms it.
                    var keyCommandName = "#DirectionRelease";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForDirectionRelease
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForDirectionRelease)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置摇杆行走 根据百分比 数值范围 0 - 100 
        /// </summary>
        /// <param name="val"></param>
        public void directionrunslowly(float val)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                if (_controlMacro.getControlMode().DicRockModeRunWalkSelected() != 1)
                {
                    //非鼠标宏 摇杆鼠标带按键不生效
                    return;
                }
                // Same flow as directionrunfast, except that it calls WalkHandle with the walk
                // variant of the location.
                var mapPolygonLocation = _controlMacro.GetDirectionPolygonLocation(val, false);
                _controlMacro.getControlMode().GameDirectionController.WalkHandle(true,
                    mapPolygonLocation);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#DirectionRelease";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForDirectionRelease
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForDirectionRelease)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开启压枪
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="delay"></param>
        public void startsimpleaimpar(int x, int y, int delay)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // startsimpleaimpar, startcustomaimpar and startsectionaimpar all record under
                // "#stopAimPar". One CommandForAimAutoAdjustRelease entry therefore stands for
                // whichever recoil mode was started last.
                _controlMacro.StartPressureGun(x, y, delay);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#stopAimPar";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForAimAutoAdjustRelease
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForAimAutoAdjustRelease)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开启压枪
        /// </summary>
        /// <param name="mode"></param>
        public void startcustomaimpar(int mode = 0)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Starts the custom recoil mode by pressing it through
                // PressOrReleaseCustomPressureGun(true). The recording step matches the simple
                // mode.
                _controlMacro.PressOrReleaseCustomPressureGun(true);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#stopAimPar";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForAimAutoAdjustRelease
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForAimAutoAdjustRelease)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新当前的自定义压枪数据
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="delay"></param>
        public void changecustomaimpar(int x, int y, int delay)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Only changes the custom recoil data; unlike the start methods, it records
                // nothing in the dictionary.
                _controlMacro.ChangeCustomPressureGun(x, y, delay, 10000);
            }
        }

        /// <summary>
        /// 开启分段压枪
        /// </summary>
        public void startsectionaimpar(bool isAways = false)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Presses the section recoil mode and re-arms the shared "#stopAimPar" entry.
                _controlMacro.PressOrReleaseSectionPressureGun(true);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#stopAimPar";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForAimAutoAdjustRelease
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForAimAutoAdjustRelease)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 动态切换分段压枪曲线
        /// </summary>
        /// <param name="name"></param>
        /// <param name="totalTime"></param>
        /// <param name="par"></param>
        /// <param name="offset"></param>
        /// <param name="mode"></param>
        public void changesectionaimpar(string name, int totalTime, string par, int offset = 1, bool mode = true)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Forwards all five curve arguments to ChangeSectionPressureGun unchanged.
                _controlMacro.ChangeSectionPressureGun(name, totalTime, par, offset, mode);
            }
        }

        public void customaimpar(bool isOpen)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Passes isOpen to UserPauseCustomPressureGun. It records nothing.
                _controlMacro.UserPauseCustomPressureGun(isOpen);
            }
        }

        public void tip(string info, int closeTime = 3)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Each link, from control mode to main frame to show window, is checked for null.
                // The tip is shown tagged with this macro's key code.
                if (_controlMacro.getControlMode() != null && _controlMacro.getControlMode().getMainFrame() != null && _controlMacro.getControlMode().getMainFrame().getGameHotKeyShowWnd() != null)
                {
                    _controlMacro.getControlMode().getMainFrame().getGameHotKeyShowWnd().ShowMacroTip(_keyCode, info, closeTime);
                }
            }
        }

        /// <summary>
        /// 简单的找图
        /// </summary>
        /// <param name="imgName"></param>
        /// <param name="sim"></param>
        /// <param name="setCol"></param>
        /// <param name="setRow"></param>
        /// <param name="selectCol"></param>
        /// <param name="selectRow"></param>
        /// <returns></returns>
        public Point findimage(string imgName, float sim, int setCol, int setRow, int selectCol, int selectRow)
        {
            // Searches for a named image in one cell of a grid. The command is cached under
            // imgName, and ResultPos is returned when the seek succeeds; otherwise the result is
            // Point.Empty.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    CommandForSimpleFindImage findCommand = null;
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(imgName) &&
                        GetCurJSEngine().JSEngineInitDict[imgName] is CommandForSimpleFindImage)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[imgName] as CommandForSimpleFindImage;
                        // On reuse only the grid size and cell are updated. Sim and the loaded
                        // ImageMat keep their values from the first call.
                        findCommand._girdSize.X = setCol;
                        findCommand._girdSize.Y = setRow;
                        findCommand._gridLoc.X = selectCol;
                        findCommand._gridLoc.Y = selectRow;
                    }
                    else
                    {
                        // The first call loads the image through InitMacroControlForImageSeek. If
                        // that yields null, the command is cached anyway, and every later call
                        // with the same name returns Point.Empty without trying to load it again.
                        findCommand = new CommandForSimpleFindImage
                        {
                            ImageName = imgName,
                            Sim = sim,
                            GirdSize = new Point(setCol, setRow),
                            GridLoc = new Point(selectCol, selectRow),
                            ImageMat = _controlMacro.InitMacroControlForImageSeek(imgName)
                        };
                        // TryAdd leaves an existing entry of another type in place. For example,
                        // if findImageByRect used the same name first, each call here loads the
                        // image again, and the new command serves only that call.
                        GetCurJSEngine()?.JSEngineInitDict?.TryAdd(imgName, findCommand);
                    }

                    if (findCommand.ImageMat != null)
                    {
                        // The image is passed both inside the command and as a separate argument.
                        // ResultPos is read only after a true return.
                        var returnStatus = _controlMacro.StartMacroSimpleImageSeek(findCommand, findCommand.ImageMat);
                        if (returnStatus)
                        {
                            return findCommand.ResultPos;
                        }
                    }
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// 根据区域查找图片
        /// </summary>
        /// <param name="imgName"></param>
        /// <param name="sim"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public Point findImageByRect(string imgName, float sim, int x, int y, int w, int h)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    CommandForRectFindImage findCommand = null;
                    // Same caching as findimage, under the same imgName slot. The type check means
                    // whichever method stored the name first keeps the slot.
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(imgName) && GetCurJSEngine().JSEngineInitDict[imgName] is CommandForRectFindImage)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[imgName] as CommandForRectFindImage;
                        // On reuse only the search rectangle is replaced. FindSim and ImgMat stay
                        // as they were first built.
                        findCommand.RefreshRect(x, y, w, h);
                    }
                    else
                    {
                        // The rectangle is stored as given, without the resolution mapping that
                        // the colour searches apply.
                        findCommand = new CommandForRectFindImage
                        {
                            ImgName = imgName,
                            ImgMat = _controlMacro.InitMacroControlForImageSeek(imgName),
                            FindSim = sim,
                            FindRect = new Rect(x, y, w, h)
                        };
                        GetCurJSEngine()?.JSEngineInitDict?.TryAdd(imgName, findCommand);
                    }

                    if (findCommand.ImgMat != null)
                    {
                        // ResultPos is returned only when the seek reports success; a null ImgMat
                        // skips the seek.
                        var returnStatus = _controlMacro.StartMacroRectImageSeek(findCommand);
                        if (returnStatus)
                        {
                            return findCommand.ResultPos;
                        }
                    }
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// Maps a colour picker point of the stored layout (mobileW x mobileH) onto the seeks' frame
        /// of this phone (winW x winH): both sizes go to a 720 short side (the picker's capture);
        /// when the aspect ratios differ, x and y take separate ratios from the stored layout to the
        /// window; then the point goes onto a frame with a short side of 480. Example: window
        /// 1600x720 -> 720-scale 1600x720 -> 1066x480 (integer division). A point (1200,540)
        /// becomes (1200*1066/1600, 540*480/720) = (799,360).
        /// </summary>
        private static (double x, double y) ToColorSeekFrame(double x, double y, int mobileW, int mobileH, int winW, int winH)
        {
            // The short side of the stored layout. A zero width or height in either size makes the
            // integer division below throw.
            var lowLevel = mobileW;
            if (mobileW > mobileH)
            {
                lowLevel = mobileH;
            }
            //统一转换成高720的比例
            mobileW = mobileW * 720 / lowLevel;
            mobileH = mobileH * 720 / lowLevel;
            // Same reduction for the window. Example: 1600x720 stays 1600x720, and 720x1600 stays
            // 720x1600.
            var paramWlowLevel = winW;
            if (winW > winH)
            {
                paramWlowLevel = winH;
            }
            winW = winW * 720 / paramWlowLevel;
            winH = winH * 720 / paramWlowLevel;
            double convertW = 1;
            double convertH = 1;
            // Separate ratios are used only when the 720-scaled sizes differ. Example: a stored
            // 1920x1080 layout becomes 1280x720; against a 1600x720 window, convertW is 1600/1280
            // = 1.25 and convertH is 1. A point (960,540) then becomes (960*1.25*1066/1600,
            // 540*480/720) = (799.5, 360).
            if (mobileW != winW || mobileH != winH)
            {
                convertW = (winW * 1.0 / mobileW) * 1.0;
                convertH = (winH * 1.0 / mobileH) * 1.0;
            }
            // The 720-scale size is kept so the final step scales by the 480-frame over the
            // 720-frame. With the truncated 1066, x shrinks slightly more than two thirds.
            var protoWIdth = winW;
            var protoHeight = winH;
            winW = winW * 480 / 720;
            winH = winH * 480 / 720;
            // Returns doubles; every caller truncates them with an (int) cast.
            return ((x * convertW * winW * 1.0) / protoWIdth, (y * convertH * winH * 1.0) / protoHeight);
        }

        /// <summary>
        /// 检测指定多坐标点的颜色是否匹配
        /// </summary>
        /// <param name="color">检测颜色色值</param>
        /// <param name="colorList"></param>
        /// <returns></returns>
        public Point findcolor(string color, string colorList)
        {
            // Checks a colour at several mapped points given as a list. The command is built once
            // per colour and list, then reused; ResultPos is returned when
            // StartFindMultiplePointsColor succeeds.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(color) 
                && !string.IsNullOrEmpty(colorList))
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    CommandForFindMultiplePointsColor findCommand = null;
                    // The cache key is the color together with the point list.
                    var cacheKey = Tuple.Create(color, colorList);
                    // Tuple keys compare by value, so the same two strings hit the cache. Points
                    // are mapped only when the command is built, so a later resolution change does
                    // not re-map a cached command.
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(cacheKey) && GetCurJSEngine().JSEngineInitDict[cacheKey] is CommandForFindMultiplePointsColor)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[cacheKey] as CommandForFindMultiplePointsColor;
                    }
                    else
                    {
                        // The colour must have four colon-separated parts in A:R:G:B order, for
                        // example "255:30:144:255". Convert.ToByte parses each part as a decimal
                        // number and throws on text that is not numeric or is above 255. A wrong
                        // part count or an empty part returns Point.Empty without caching
                        // anything.
                        var findColor = color.Trim().ToLower().Split(':');
                        //先校验颜色格式
                        if (findColor.Length != 4 || string.IsNullOrEmpty(findColor[0]) || string.IsNullOrEmpty(findColor[1])
                            || string.IsNullOrEmpty(findColor[2]) || string.IsNullOrEmpty(findColor[3]))
                        {
                            return Point.Empty;
                        }
                        // Points are separated by "+" and each is written x:y, for example
                        // "100:200+150:220".
                        var points = colorList.Trim().Split('+');
                        if (points.Length == 0)
                        {
                            LogMacro.UserErr(string.Format("find color error points format => [{0}]", points));
                            return Point.Empty;
                        }

                        // Both resolutions are read only here, while a new command is built.
                        var mobileW = _controlMacro.getControlMode().getStorageFileResolutionW();
                        var mobileH = _controlMacro.getControlMode().getStorageFileResolutionH();
                        var winW = _controlMacro.getControlMode().MobileWidth;
                        var winH = _controlMacro.getControlMode().MobileHeight;
                        //横屏切竖屏 竖屏需要切模式为横屏才能获取坐标
                        if (!((mobileW >= mobileH && winW >= winH)
                            ||
                            ((mobileW <= mobileH && winW <= winH))))
                        {
                            // The stored layout and the window must share an orientation; a square
                            // size counts as either. On a mismatch nothing is cached, so the check
                            // runs again on every call.
                            return Point.Empty;
                        }
                        findCommand = new CommandForFindMultiplePointsColor();
                        findCommand.ColorArgb.A = Convert.ToByte(findColor[0]);
                        findCommand.ColorArgb.R = Convert.ToByte(findColor[1]);
                        findCommand.ColorArgb.G = Convert.ToByte(findColor[2]);
                        findCommand.ColorArgb.B = Convert.ToByte(findColor[3]);
                        foreach (var point in points)
                        {
                            var findPoint = point.Trim().Split(':');
                            // A point without exactly two parts is skipped. If all of them are
                            // skipped, an empty command is cached, and later calls return
                            // Point.Empty without a seek.
                            if (findPoint.Length != 2)
                            {
                                continue;
                            }
                            // Each listed point is mapped, and three positions are added for it:
                            // the point itself and the points 2 and 3 pixels to its left.
                            var (tmp, tmp1) = ToColorSeekFrame(StringHelper.ConvertToInt(findPoint[0]), StringHelper.ConvertToInt(findPoint[1]), mobileW, mobileH, winW, winH);
                            findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1));
                            findCommand.MultiplePoints.Add(new Point((int)tmp - 2, (int)tmp1));
                            findCommand.MultiplePoints.Add(new Point((int)tmp - 3, (int)tmp1));
                        }

                        // Cached under the value tuple, so the next call with the same strings
                        // skips parsing and mapping.
                        GetCurJSEngine().JSEngineInitDict.TryAdd(cacheKey, findCommand);
                    }
                    if (findCommand.MultiplePoints.Count > 0)
                    {
                        var returnStatus = _controlMacro.StartFindMultiplePointsColor(findCommand);
                        if (returnStatus)
                        {
                            return findCommand.ResultPos;
                        }
                    }
                }
            }

            return Point.Empty;
        }
        /// <summary>
        /// 检测指定多坐标点的颜色是否匹配
        /// </summary>
        /// <param name="color">检测颜色色值</param>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point findcolor(string color, Point point)
        {
            // A script point of (0,0) equals Point.Empty and is rejected by the guard.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(color)
                && point != Point.Empty)
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    CommandForFindMultiplePointsColor findCommand = null;
                    // Cached by the color together with the Point value.
                    var cacheKey = Tuple.Create(color, point);
                    // Cached by the colour string and the Point value together, so a different
                    // point or colour builds a new command.
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(cacheKey) && GetCurJSEngine().JSEngineInitDict[cacheKey] is CommandForFindMultiplePointsColor)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[cacheKey] as CommandForFindMultiplePointsColor;
                    }
                    else
                    {
                        var findColor = color.Trim().ToLower().Split(':');
                        //先校验颜色格式
                        if (findColor.Length != 4 || string.IsNullOrEmpty(findColor[0]) || string.IsNullOrEmpty(findColor[1])
                            || string.IsNullOrEmpty(findColor[2]) || string.IsNullOrEmpty(findColor[3]))
                        {
                            return Point.Empty;
                        }
                        var mobileW = _controlMacro.getControlMode().getStorageFileResolutionW();
                        var mobileH = _controlMacro.getControlMode().getStorageFileResolutionH();
                        var winW = _controlMacro.getControlMode().MobileWidth;
                        var winH = _controlMacro.getControlMode().MobileHeight;
                        //横屏切竖屏 竖屏需要切模式为横屏才能获取坐标
                        if (!((mobileW >= mobileH && winW >= winH)
                            ||
                            ((mobileW <= mobileH && winW <= winH))))
                        {
                            return Point.Empty;
                        }
                        // Mapped as the list overload maps its points. Example: picked at
                        // (1200,466) on a 2400x1080 layout, the point is checked at (799,310) on a
                        // 1600x720 phone's 1066x480 frame, as on the 2400x1080 phone's.
                        findCommand = new CommandForFindMultiplePointsColor();
                        findCommand.ColorArgb.A = Convert.ToByte(findColor[0]);
                        findCommand.ColorArgb.R = Convert.ToByte(findColor[1]);
                        findCommand.ColorArgb.G = Convert.ToByte(findColor[2]);
                        findCommand.ColorArgb.B = Convert.ToByte(findColor[3]);
                        // The mapped point becomes a cross of nine positions: the centre, then 2
                        // and 3 pixels to the left, to the right, up and down. Example: centre
                        // (799,310) adds (797,310), (796,310), (801,310), (802,310), (799,308),
                        // (799,307), (799,312) and (799,313).
                        var (tmp, tmp1) = ToColorSeekFrame(point.X, point.Y, mobileW, mobileH, winW, winH);
                        findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1));
                        findCommand.MultiplePoints.Add(new Point((int)tmp - 2, (int)tmp1));
                        findCommand.MultiplePoints.Add(new Point((int)tmp - 3, (int)tmp1));
                        findCommand.MultiplePoints.Add(new Point((int)tmp + 2, (int)tmp1));
                        findCommand.MultiplePoints.Add(new Point((int)tmp + 3, (int)tmp1));
                        findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1 - 2));
                        findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1 - 3));
                        findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1 + 2));
                        findCommand.MultiplePoints.Add(new Point((int)tmp, (int)tmp1 + 3));
                        GetCurJSEngine().JSEngineInitDict.TryAdd(cacheKey, findCommand);
                    }

                    if (findCommand.MultiplePoints.Count > 0)
                    {
                        // ResultPos is returned only after a true result; otherwise the method
                        // falls through to Point.Empty.
                        var returnStatus = _controlMacro.StartFindMultiplePointsColor(findCommand);
                        if (returnStatus)
                        {
                            return findCommand.ResultPos;
                        }
                    }
                }
            }

            return Point.Empty;
        }
        /// <summary>
        /// 检测某个坐标区域内颜色是否存在
        /// </summary>
        /// <param name="color"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="colorOffset"></param>
        /// <returns></returns>
        public Point findcolor(string color, int x, int y, int w, int h, int colorOffset = 30)
        {
            // Checks whether a colour occurs inside a rectangle of the stored layout. The
            // rectangle is mapped to this device once, then cached with the colour.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && !string.IsNullOrEmpty(color))
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    // The key joins the colour and the four rectangle values with "&". For
                    // example, colour "255:255:0:0" and rect 100,200,50,40 give
                    // "255:255:0:0&100&200&50&40". colorOffset is not in the key, so a reused
                    // command keeps the offset from its first call.
                    var tmpKeyName = color + "&" + x.ToString() + "&" + y.ToString() + "&" + w.ToString() + "&" + h.ToString();

                    CommandForFindMultiplePointsColor findCommand = null;
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(tmpKeyName) && GetCurJSEngine().JSEngineInitDict[tmpKeyName] is CommandForFindMultiplePointsColor)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[tmpKeyName] as CommandForFindMultiplePointsColor;
                    }
                    else
                    {
                        var findColor = color.Trim().ToLower().Split(':');
                        //先校验颜色格式
                        if (findColor.Length != 4 || string.IsNullOrEmpty(findColor[0]) || string.IsNullOrEmpty(findColor[1])
                            || string.IsNullOrEmpty(findColor[2]) || string.IsNullOrEmpty(findColor[3]))
                        {
                            return Point.Empty;
                        }

                        var mobileW = _controlMacro.getControlMode().getStorageFileResolutionW();
                        var mobileH = _controlMacro.getControlMode().getStorageFileResolutionH();
                        var winW = _controlMacro.getControlMode().MobileWidth;
                        var winH = _controlMacro.getControlMode().MobileHeight;
                        //横屏切竖屏 竖屏需要切模式为横屏才能获取坐标
                        if (!((mobileW >= mobileH && winW >= winH)
                            ||
                            ((mobileW <= mobileH && winW <= winH))))
                        {
                            return Point.Empty;
                        }
                        findCommand = new CommandForFindMultiplePointsColor();
                        findCommand.ColorArgb.A = Convert.ToByte(findColor[0]);
                        findCommand.ColorArgb.R = Convert.ToByte(findColor[1]);
                        findCommand.ColorArgb.G = Convert.ToByte(findColor[2]);
                        findCommand.ColorArgb.B = Convert.ToByte(findColor[3]);
                        // Same mapping as the list and single-point overloads, applied to the
                        // rectangle's position and its size.
                        var (tmp, tmp1) = ToColorSeekFrame(x, y, mobileW, mobileH, winW, winH);
                        // Width and height go through the same mapping as the position, so the
                        // ratios scale them too. Example: rect (1200,540,240,108) on a 2400x1080
                        // layout with a 1600x720 window becomes Rect(799,360,159,72).
                        var (tmp2, tmp3) = ToColorSeekFrame(w, h, mobileW, mobileH, winW, winH);
                        findCommand.ColorRect = new Rect((int)tmp, (int)tmp1, (int)tmp2, (int)tmp3);
                        findCommand.ColroOffset = colorOffset;
                        GetCurJSEngine().JSEngineInitDict.TryAdd(tmpKeyName, findCommand);
                    }

                    // A rectangle that OpenCvTools reports as empty skips the search and returns
                    // Point.Empty.
                    if (!OpenCvTools.IsEmptyRect(findCommand.ColorRect))
                    {
                        var returnStatus = _controlMacro.StartFindPointsColorWithRect(findCommand);
                        if (returnStatus)
                        {
                            return findCommand.ResultPos;
                        }
                    }
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// OCR识别 返回识别文字结果
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public string simpleocr(int x, int y, int w, int h, int zoomSize = 2, bool isEnhanced = false)
        {
            // Reads text from a rectangle. The command is cached by the four rectangle values, and
            // the rectangle is stored as given, without mapping. zoomSize and isEnhanced are not
            // cached; they are passed on every call.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                //保证用户传输过来的参数不会直接将对象给修改
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    CommandForOCR findCommand = null;
                    // The key holds all four rectangle values. It is a tuple, so it
                    // never matches the string keys used by other commands.
                    var cacheKey = Tuple.Create(x, y, w, h);
                    if (GetCurJSEngine().JSEngineInitDict.ContainsKey(cacheKey) && GetCurJSEngine().JSEngineInitDict[cacheKey] is CommandForOCR)
                    {
                        //复用原来的command
                        findCommand = GetCurJSEngine().JSEngineInitDict[cacheKey] as CommandForOCR;
                        // Both branches return the controller's OCR text directly. Only the
                        // creation branch stores the command first.
                        return _controlMacro.StartMacroSimpleOcr(findCommand, zoomSize, isEnhanced);
                    }
                    else
                    {
                        findCommand = new CommandForOCR
                        {
                            OriginalRect = new Rect(x, y, w, h)
                        };
                        GetCurJSEngine().JSEngineInitDict.TryAdd(cacheKey, findCommand);
                        return _controlMacro.StartMacroSimpleOcr(findCommand, zoomSize, isEnhanced);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 设置全局变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void setglobalmap(object key, object val)
        {
            // Unlike most calls, this works without a bound key code, so values can be shared with
            // macros not tied to a key. The key is stored in its string form, the form
            // getglobalmap reads it by.
            if (_controlMacro != null)
            {
                // A key is stored by its string form, so the number 1 and the string "1" share one
                // slot. A null key throws a NullReferenceException at ToString.
                _controlMacro.SetJSEngineGlobalDictByKeyCode(key.ToString(), val);
            }
        }

        /// <summary>
        /// 获取全局变量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object getglobalmap(object key)
        {
            if (_controlMacro != null)
            {
                // Returns whatever the controller holds for the key's string form. The result is
                // null when there is no controller.
                return _controlMacro.GetJSEngineGlobalDictByKeyCode(key.ToString());
            }

            return null;
        }

        /// <summary>
        /// 查询当前指定按键是否按下
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public bool keyispress(string keyName = null)
        {
            // Reports whether a key is among the control mode's currently pressed inputs. A named
            // key is resolved to its code and cached under the uppercase name; without a name, the
            // macro's own key code is checked.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                var pressInputs = _controlMacro.getControlMode().getOperInput();
                if (pressInputs != null)
                {
                    if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null && !string.IsNullOrEmpty(keyName))
                    {
                        keyName = keyName.ToUpper();
                        var curKeyCommandName = string.Empty;
                        if (GetCurJSEngine().JSEngineInitDict.ContainsKey(keyName))
                        {
                            // The cached value is turned into text with ToString. key() stores a
                            // CommandForPressKeyCode in this same slot, so the stored type depends
                            // on which of the two methods ran first for that name.
                            curKeyCommandName = GetCurJSEngine().JSEngineInitDict[keyName].ToString();
                        }
                        else
                        {
                            curKeyCommandName = _controlMacro.GetKeyCodeByName(keyName);
                            if (string.IsNullOrEmpty(curKeyCommandName))
                            {
                                LogMacro.UserErr("keyispress not found name is [" + keyName + "]");
                            }
                            // The separator is appended, so the code string matches the form that
                            // key() presses. A missing name is logged and cached in the same way.
                            curKeyCommandName += GameHotkeyConstant.SEPARATOR;
                            GetCurJSEngine().JSEngineInitDict.TryAdd(keyName, curKeyCommandName);
                        }
                        if (pressInputs.Contains(curKeyCommandName))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // This branch also runs when there is no engine, even if a name was given.
                        // The answer is then about the macro's own key code.
                        if (pressInputs.Contains(_keyCode))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取鼠标位置
        /// </summary>
        /// <returns></returns>
        public Point getmousepos()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                if (_controlMacro.getControlMode() != null && _controlMacro.getControlMode().getMainFrame() != null && _controlMacro.getControlMode().getMainFrame().getGameHotKeyShowWnd() != null)
                {
                    // Returns the host control's WPFMoveSendPoint after the null checks on the
                    // control mode, main frame and show window.
                    return _controlMacro.getControlMode().getMainFrame().WindowHostControl.WPFMoveSendPoint;
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// 强制控制鼠标位置
        /// 修改强制控制坐标
        /// 将用户鼠标移动坐标 和自动化移动坐标 隔离开来
        /// 由宏的产生器 生成的鼠标位置 单独保持
        /// 用户的真实 鼠标位置保持不动
        /// 这样当前 宏的位置变化 不影响 再次移动位置
        /// 仅控制一次
        /// 鼠标移动 兼容摇杆 当前版本暂时还是独占模式
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public void setmousepos(int x, int y)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Forwards the coordinates to SetMousePointOnShowWnd; nothing is recorded for
                // later release.
                _controlMacro.getControlMode().SetMousePointOnShowWnd(x, y);
            }
        }

        /// <summary>
        /// 获取目前自瞄的位置
        /// </summary>
        /// <returns></returns>
        public Point getaimpos()
        {
            // The aim position is reported only while the mouse sender is locked and aim is open;
            // at any other time the result is Point.Empty.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.getControlMode().GameAimReceiver.MouseSender.IsLocked
                && _controlMacro.getControlMode().IsOpenAim())
            {
                return _controlMacro.getControlMode().GameAimReceiver.MouseSender.AimMobileMovePos;
            }
            return Point.Empty;
        }

        /// <summary>
        /// 设置鼠标位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void setaimpos(int x, int y, int speed = 10)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.getControlMode().GameAimReceiver.MouseSender.IsLocked && _controlMacro.getControlMode().IsOpenAim())
            {
                // Sends AIM_MOVE with the raw coordinates and ORIGINAL send type, the same call
                // offsetmousepos makes, but only under the lock condition.
                _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, x, y, GameAimSendTypes.ORIGINAL, false);
            }
        }

        /// <summary>
        /// 获取按键坐标位置
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public Point getkeypos(string keyName = null)
        {
            // With no name, returns the bound key's position when it has one. Otherwise it falls
            // through to Point.Empty, because the lookup below needs a name.
            if (keyName == null)
            {
                if (!_keyPos.IsEmpty)
                {
                    return _keyPos;
                }
            }
            // A non-null engine implies a controller, since GetCurJSEngine returns null without
            // one. Unlike key(), no separator is appended before GetKeyPointByName.
            if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null && keyName != null)
            {
                keyName = keyName.ToUpper();
                var curKeyCommandName = _controlMacro.GetKeyCodeByName(keyName);
                if (!string.IsNullOrEmpty(curKeyCommandName))
                {
                    return _controlMacro.getControlMode().GetKeyPointByName(curKeyCommandName);
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// 动态偏移 鼠标位置
        /// </summary>
        public void offsetmousepos(int x, int y)
        {
            // Needs neither a key code nor the lock, only a controller, a control mode and open
            // aim.
            if (_controlMacro != null && _controlMacro.getControlMode() != null && _controlMacro.getControlMode().IsOpenAim())
            {
                // A zero offset returns early, so no AIM_MOVE is sent.
                if (x == 0 && y == 0)
                    return;
                _controlMacro.getControlMode().GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOVE, x, y, GameAimSendTypes.ORIGINAL, false);
            }
        }

        /// <summary>
        /// 更新压枪数据 点射等使用
        /// </summary>
        /// <param name="nameFlag"></param>
        /// <param name="delay"></param>
        /// <param name="rateAndTimes"></param>
        /// <param name="ratio"></param>
        /// <param name="isInterrupt"></param>
        public void refreshgunpress(string nameFlag, int delay, string rateAndTimes, double ratio, bool isInterrupt = false)
        {
            // Forwards all five values to GunPressControl.Refresh. It needs that controller to
            // exist and records nothing.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.GunPressControl != null)
            {
                //Control 层 宏压枪控制器 刷新
                _controlMacro.GunPressControl.Refresh(nameFlag, delay, rateAndTimes, ratio, isInterrupt);
            }
        }

        /// <summary>
        /// 开启压枪--点射用
        /// </summary>
        public void startgunpress(bool isLoopFlag = true)
        {
            // Starts GunPressControl with the loop flag, then records or re-arms a
            // CommandForStopGunPress under "#StopGunPress".
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.GunPressControl != null)
            {
                //点射 启动
                _controlMacro.GunPressControl.Start(isLoopFlag);
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#StopGunPress";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForStopGunPress()
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForStopGunPress)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新压枪数据 主要为点射使用
        /// </summary>
        /// <param name="name">压枪回复名称</param>
        /// <param name="dataX">x轴 压枪数据</param>
        /// <param name="dataY">y轴 压枪数据</param>
        /// <param name="convertValue">转换倍率(暂时不可用)</param>
        /// <param name="isRorceRefresh">强制刷新</param>
        public void refreshGunPress(string name, string dataX, string dataY, double convertValue, bool isRorceRefresh = false)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                // Uses GameGunPressController, a different controller from the lowercase
                // refreshgunpress. The null-conditional call skips silently when it is absent.
                _controlMacro.GameGunPressController?.Refresh(name, dataX, dataY, convertValue, isRorceRefresh);
            }
        }

        /// <summary>
        /// 主要用户自定义压枪参数使用
        /// 开启压枪 过后传递强制停止压枪变量 
        /// 卸载JS引擎时同时停止强制压枪变量
        /// </summary>
        public void startGunPress()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode))
            {
                _controlMacro.GameGunPressController?.Press();
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    // Uses "#StopGunPressNew", so this entry stays apart from startgunpress's
                    // "#StopGunPress" even though both hold the same command type.
                    var keyCommandName = "#StopGunPressNew";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName,
                            new CommandForStopGunPress()
                            {
                                Status = true
                            });
                    }
                    else
                    {
                        var ob = (CommandForStopGunPress)GetCurJSEngine().JSEngineInitDict[keyCommandName];
                        if (ob != null)
                        {
                            ob.Status = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取压枪状态
        /// 返回值 
        ///     X 单位时间
        ///     Y 单位压枪值
        /// 返回空位置则 获取出现异常
        /// </summary>
        /// <returns></returns>
        public Point getGunPressInfo()
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.GunPressControl != null)
            {
                // Returns the controller's info point: X is the unit time and Y the unit recoil
                // value. Without GunPressControl the result is Point.Empty.
                return _controlMacro.GunPressControl.GetInfo();
            }
            return Point.Empty;
        }

        /// <summary>
        /// 鼠标锁屏 时间控制 通过先触发机制 可以主动停止 当触发JS脚本卸载 则主动卸载 锁屏时间恢复默认状态
        /// </summary>
        public void pressLock()
        {
            // Needs GunPressControl to exist, although the lock itself goes through the engine.
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.GunPressControl != null)
            {
                if (GetCurJSEngine() != null && GetCurJSEngine().JSEngineInitDict != null)
                {
                    var keyCommandName = "#StopLock";
                    if (!GetCurJSEngine().JSEngineInitDict.ContainsKey(keyCommandName))
                    {
                        // Records a plain boolean true rather than a command object. On a repeat
                        // call the indexer overwrites it with true.
                        GetCurJSEngine().JSEngineInitDict.TryAdd(keyCommandName, true);
                    }
                    else
                    {
                        GetCurJSEngine().JSEngineInitDict[keyCommandName] = true;
                    }
                }
                // StartLock runs after the flag is recorded.
                GetCurJSEngine().StartLock();
            }
        }

        /// <summary>
        /// 图片组查找功能
        /// </summary>
        /// <param name="lable"></param>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <param name="selectCol"></param>
        /// <param name="selectRow"></param>
        /// <returns></returns>
        public Point searchLabelPosByGrid(string lable, int col = 0, int row = 0, int selectCol = 0, int selectRow = 0)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.getControlMode().GameSmartKeyController != null)
            {
                // Forwards the label and grid values; all of them default to 0 when the script
                // omits them.
                return _controlMacro.getControlMode().GameSmartKeyController.SearchByGrid(lable, col, row, selectCol, selectRow);
            }
            return Point.Empty;
        }

        /// <summary>
        /// 图片组查找功能2
        /// </summary>
        /// <param name="lable"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public Point searchLabelPosByRect(string lable, int x = 0, int y = 0, int w = 0, int h = 0)
        {
            if (_controlMacro != null && !string.IsNullOrEmpty(_keyCode) && _controlMacro.getControlMode().GameSmartKeyController != null)
            {
                // Forwards the label and rectangle to SearchByRect; all default to 0.
                return _controlMacro.getControlMode().GameSmartKeyController.SearchByRect(lable, x, y, w, h);
            }
            return Point.Empty;
        }
        #endregion
    }
}
