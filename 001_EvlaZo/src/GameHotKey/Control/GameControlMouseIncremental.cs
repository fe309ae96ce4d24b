/*
 * Turns relative mouse motion into a held virtual touch that is dragged across the game surface
 * while a configured key is down. Init parses a config string into per-key elements in
 * KeyCodeAndEle. PressToStartMouseIncrementalControl then presses the touch at the element's
 * centre or its saved look-back point. MouseMoveIncrementalControl scales and applies each mouse
 * delta, then keeps the touch in bounds or re-centres it according to the element's flags, and
 * ReleaseToEndMouseIncrementalControl lifts it. Press, release and move share _lastestPoint,
 * Pressed and the current element under _lock, and Init must run first because an empty table
 * makes every press return false.
 */
using OpenCvSharp.WpfExtensions;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Control
{
    public class GameControlMouseIncremental
    {
        /// <summary>
        /// Owner of the shared operation-input tags, the key-enabled flag, the screen size and the
        /// point and aim receivers that all touch output goes through.
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// Marker tag kept in the operation input while a key holds this control; a press is
        /// refused while it is present, so only one key drives the touch at a time, and a release
        /// is honoured only while it is present.
        /// </summary>
        private string _virtualKeyCode = "MouseIncrementalvirtualKeyCode";

        /// <summary>
        /// Current touch position in game coordinates; Point.Empty means nothing is placed yet, and
        /// moves are ignored while it has that value.
        /// </summary>
        private Point _lastestPoint = Point.Empty;

        /// <summary>
        /// Set by a successful press and cleared by release, pause and Clear; moves are processed
        /// only while it is true.
        /// </summary>
        private bool _pressed = false;

        /// <summary>
        /// Keys are the config key code with GameHotkeyConstant.SEPARATOR appended, so lookups must
        /// use the same suffixed form.
        /// </summary>
        private ConcurrentDictionary<string, EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement> _keyCodeAndEle;

        /// <summary>
        /// Serialises press, release and the body of move handling, so the touch point and tags are
        /// not changed halfway by another caller.
        /// </summary>
        private object _lock = null;

        /// <summary>
        /// Element of the key that last started the control; it stays set after release, and moves
        /// stop then only because Pressed is false.
        /// </summary>
        private EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement _mouseIncrementalElement = null;

        /// <summary>
        /// Whole screen shrunk by MOUSE_LIMIT_MOVE_PADDING on each side, built by Init and used
        /// only for the vision-lock check when MouseControlMode is false.
        /// </summary>
        private Rectangle _validAreaRange = Rectangle.Empty;

        public ConcurrentDictionary<string, EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement> KeyCodeAndEle
        {
            get { return _keyCodeAndEle; }
        }

        public bool Pressed
        {
            get { return _pressed; }
            set { _pressed = value; }
        }

        public EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement MouseIncrementalEle { 
            get { return _mouseIncrementalElement; }
            set { _mouseIncrementalElement =value; }
        }

        /// <summary>
        /// Numerator of the speed-mode-4 scale factor coefficient / MouseSpeed in
        /// CalMouseMoveOffsetVal.
        /// </summary>
        private float coefficient = 1.5f;//基础系数

        /// <summary>
        /// Virtual touch code used for the aim point; reset mode 2 swaps it between the ONE and TWO
        /// codes on each re-centre, and Clear sets it back to ONE.
        /// </summary>
        private string _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE;

        /// <summary>
        /// Only creates the table and the lock; the table stays empty until Init is called.
        /// </summary>
        public GameControlMouseIncremental(GameControlMode controlMode)
        {
            this._controlMode = controlMode;
            if (_keyCodeAndEle == null)
            {
                this._keyCodeAndEle = new ConcurrentDictionary<string, EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement>();
            }
            if (_lock == null)
            {
                _lock = new object();
            }
        }

        /// <summary>
        /// 鼠标增量处理开始
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public bool PressToStartMouseIncrementalControl(String keyCode)
        {
            // All checks and tag writes happen under the lock, so two keys pressed together cannot
            // both pass the marker test.
            lock (_lock)
            {
                //存在
                if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), _virtualKeyCode))
                {
                    //不存在,就找到属性去判断能否允许,再判断是否存在KEY
                    if (!_controlMode.getKeyEnabled())
                    {
                        // Key handling is disabled in the control mode, so nothing starts.
                        return false;
                    }
                    // Starts only for a configured key that is not already tagged as held.
                    if (KeyCodeAndEle.ContainsKey(keyCode) && !Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
                    {
                        //判断为VIP一:没有资格不触发
                        if (!TGWebUserHandler.Instance.isVipOne())
                        {
                            // Returns before any tag is written, so a refused press leaves no
                            // state behind.
                            return false;
                        }
                        // Both the marker and the key itself are tagged; release needs both
                        // present and removes both.
                        _controlMode.setOperInput(_virtualKeyCode);
                        _controlMode.setOperInput(keyCode);
                        //赋值
                        _mouseIncrementalElement = KeyCodeAndEle[keyCode];
                        if (_mouseIncrementalElement != null)
                        {
                            //当前弹起释放
                            _controlMode.GamePointReceiver.StartReceiver(EvlaZo.Common.GameHotkeyConstant.VIRTUAL_CODE_DEFAULT, PointStateTypes.Release);
                            //vision lock 需要隐藏鼠标光标
                            HideMouse();
                            // Resumes where the previous drag ended when look-back is on and a
                            // point was saved; otherwise the touch starts at the element's centre.
                            if (_mouseIncrementalElement.LookBack && _mouseIncrementalElement.LookBackPoint != Point.Empty)
                            {
                                //开启视角回溯模式
                                _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _mouseIncrementalElement.LookBackPoint.X, _mouseIncrementalElement.LookBackPoint.Y, PointStateTypes.Down);
                                // The press point becomes the base that every later mouse delta is
                                // added to.
                                _lastestPoint = _mouseIncrementalElement.LookBackPoint;
                            }
                            else
                            {
                                _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _mouseIncrementalElement.CenterPoint.X, _mouseIncrementalElement.CenterPoint.Y, PointStateTypes.Down);
                                _lastestPoint = _mouseIncrementalElement.CenterPoint;
                            }
                            Pressed = true;
                            return true;

                        }
                    }
                }
                // Reached when the marker is already set, or the key is unknown or already tagged.
                return false;
            }
        }
        /// <summary>
        /// 当开启锁视角时,需要隐藏鼠标光标
        /// </summary>
        private void HideMouse()
        {
            // Does nothing when there is no aim receiver or its mouse sender already reports
            // locked; otherwise it requests the level-2 area lock.
            if (_controlMode.GameAimReceiver != null&&!_controlMode.GameAimReceiver.MouseSender.IsLocked)
            {
                _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_LOCK_LEVEL_2, false);
            }
        }
        /// <summary>
        /// 需要鼠标光标恢复显示
        /// </summary>
        private void ShowMouse()
        {
            // Uses the same guard as HideMouse, so the level-2 unlock is requested only when the
            // mouse sender does not report itself locked.
            if (_controlMode.GameAimReceiver != null&&!_controlMode.GameAimReceiver.MouseSender.IsLocked)
            {
                _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_MOUSE_AREA_UNLOCK_LEVEL_2, false);
            }
        }

        /// <summary>
        /// 鼠标增量处理结束
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public bool ReleaseToEndMouseIncrementalControl(String keyCode)
        {
            // Mirror of the press checks: the marker and this key's tag must both be present.
            lock (_lock)
            {
                //存在
                if (Constants.ContainKeyInTag(_controlMode.getOperInput(), _virtualKeyCode))
                {
                    //存在于表中,且存在于标记中
                    if (KeyCodeAndEle.ContainsKey(keyCode) && Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
                    {
                        //判断为VIP一:没有资格不触发
                        if (!TGWebUserHandler.Instance.isVipOne())
                        {
                            // A failing VIP check here leaves the tags and the held touch in
                            // place.
                            return false;
                        }

                        // Tags are removed before the touch is lifted, so a new press can pass the
                        // marker test as soon as the lock is released.
                        Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _virtualKeyCode);
                        Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                        Pressed = false;
                        //开始释放
                        _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                        ShowMouse();
                        return true;

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Lifts the touch and restores the cursor without taking the lock and without removing the
        /// operation-input tags, so the key's later release still passes its checks and sends one
        /// more release.
        /// </summary>
        public void PauseHandle()
        {
            //游戏暂停时处理
            if (Pressed)
            {
                ShowMouse();
                Pressed = false;
                //开始释放
                _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
            }
        }

        /// <summary>
        /// 鼠标增量控制相应
        /// </summary>
        /// <param name="mx"></param>
        /// <param name="my"></param>
        public void MouseMoveIncrementalControl(int mx, int my)
        {
            // The flag, element and point are tested before the lock is taken; a Point.Empty
            // position means no press has placed the touch yet.
            if (Pressed && _mouseIncrementalElement != null && _lastestPoint != Point.Empty)
            {
                lock (_lock)
                {
                    //偏移计算
                    mx = CalMouseMoveOffsetVal(mx, _mouseIncrementalElement.MouseSpeed);
                    // Each axis is scaled separately and then added to _lastestPoint; the moved
                    // point is what the branches below keep, clamp or replace.
                    my = CalMouseMoveOffsetVal(my, _mouseIncrementalElement.MouseSpeed);
                    //计算偏移值
                    _lastestPoint.Offset(mx, my);
                    //若控制模式为2,需要判断所到达的地方,是否属于以中心点,为中心的 摇杆形状的有效果范围区间,否则该位置停止移动
                    if (_mouseIncrementalElement.MouseControlMode)
                    {
                        // Control mode true without vision lock clamps each axis onto the
                        // UserRectangle edges, right and bottom edges included. For example, a
                        // rectangle of (100, 200, 300, 400) keeps X in 100..400 and Y in 200..600.
                        if (!_mouseIncrementalElement.Visionlock)
                        {
                            if (_lastestPoint.X < _mouseIncrementalElement.UserRectangle.X)
                            {
                                _lastestPoint.X = _mouseIncrementalElement.UserRectangle.X;
                            }
                            else if (_lastestPoint.X > _mouseIncrementalElement.UserRectangle.Width + _mouseIncrementalElement.UserRectangle.X)
                            {
                                _lastestPoint.X = _mouseIncrementalElement.UserRectangle.Width + _mouseIncrementalElement.UserRectangle.X;
                            }
                            if (_lastestPoint.Y < _mouseIncrementalElement.UserRectangle.Y)
                            {
                                _lastestPoint.Y = _mouseIncrementalElement.UserRectangle.Y;
                            }
                            else if (_lastestPoint.Y > _mouseIncrementalElement.UserRectangle.Height + _mouseIncrementalElement.UserRectangle.Y)
                            {
                                _lastestPoint.Y = _mouseIncrementalElement.UserRectangle.Height + _mouseIncrementalElement.UserRectangle.Y;
                            }
                            // The clamped point is stored in _lastestPoint, so further outward
                            // motion keeps the touch pinned to the edge instead of building up
                            // overshoot.
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Move);
                        }
                        else
                        {
                            // With vision lock there is no clamping; leaving UserRectangle
                            // re-centres the touch instead. Rectangle.Contains excludes the right
                            // and bottom edges, so a point exactly at X + Width already counts as
                            // outside.
                            if (!_mouseIncrementalElement.UserRectangle.Contains(_lastestPoint))
                            {
                                //中心复位
                                OutRectangleResetCenter();
                            }
                            else
                            {
                                _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Move);
                            }
                        }
                    }
                    else
                    {
                        // Control mode false without vision lock sends the point wherever the
                        // deltas take it, even off the screen.
                        if (!_mouseIncrementalElement.Visionlock)
                        {
                            //无视边界限制 
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Move);
                        }
                        else
                        {
                            //判断是否在边界外
                            if (!_validAreaRange.Contains(_lastestPoint))
                            {
                                //中心复位
                                OutRectangleResetCenter();
                            }
                            else
                            {
                                // Here the padded screen area _validAreaRange is the bound instead
                                // of the element's rectangle; leaving it re-centres the touch.
                                _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Move);
                            }
                        }
                    }
                    // The final point, after any clamp or re-centre, is saved as the element's
                    // look-back point so the next press resumes there; with look-back off it is
                    // set to Point.Empty, which the press treats as no saved point.
                    if (_mouseIncrementalElement.LookBack)
                    {
                        _mouseIncrementalElement.LookBackPoint = _lastestPoint;
                    }
                    else
                    {
                        _mouseIncrementalElement.LookBackPoint = Point.Empty;
                    }

                }
            }
        }

        /// <summary>
        /// Scales a delta only when the global speed mode is 4 and the delta is larger than one
        /// pixel; otherwise it is returned unchanged. The factor is coefficient / speed, and a
        /// result that rounds to zero becomes ±1 so a real movement never vanishes. Example: speed
        /// 25 gives a factor of 0.06, so delta 40 becomes 2.4 and rounds to 2, while delta 5
        /// becomes 0.3, rounds to 0 and returns 1.
        /// </summary>
        private int CalMouseMoveOffsetVal(int offset, int speed)
        {
            if (Math.Abs(offset) > 1 && _controlMode != null && GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode == 4)
            {
                float mag = coefficient / speed;
                // Math.Round rounds half to even by default, so 0.5 gives 0 and 2.5 gives 2.
                int target = (int)Math.Round(offset * mag);
                if (Math.Abs(target) < 1)
                {
                    if (offset < 0)
                    {
                        offset = -1;
                    }
                    else
                    {
                        offset = 1;
                    }
                }
                else
                {
                    offset = target;
                }

            }
            return offset;
        }

        /// <summary>
        /// 中心复位
        /// </summary>
        public void OutRectangleResetCenter()
        {
            // The centre is stored before ExchangeAim, which re-presses at _lastestPoint. So the
            // new touch begins at the centre, where later moves are taken from.
            if (_controlMode != null && _mouseIncrementalElement != null)
            {
                _lastestPoint = _mouseIncrementalElement.CenterPoint;
                ExchangeAim();
            }
        }

        /// <summary>
        /// Presses the current aim code at the given point without changing _lastestPoint or
        /// Pressed.
        /// </summary>
        public void PressAimPoint(int x, int y)
        {
            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, x, y, PointStateTypes.Down);
        }

        /// <summary>
        /// Lifts the current aim code without changing Pressed or the tags.
        /// </summary>
        public void ReleaseAimPoint()
        {
            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
        }

        /// <summary>
        /// 按照配置切换复位视角
        /// </summary>
        private void ExchangeAim()
        {
            // Re-presses the aim touch at _lastestPoint, which the caller has already set to the
            // centre, in the way chosen by the element's ResetMode.
            switch (_mouseIncrementalElement.ResetMode)
            {
                // Mode 1 holds the other aim code down at the centre while the current one is
                // lifted and pressed again, then lifts the other. At least one touch stays down
                // throughout, and the current code is kept.
                case 1:
                    {
                        if (_aimVirtualCode.Equals(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE))
                        {
                            string target = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_TWO;
                            _controlMode.GamePointReceiver.StartReceiver(target, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            //视角重置
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            _controlMode.GamePointReceiver.StartReceiver(target, PointStateTypes.Release);
                        }
                        else
                        {
                            string target = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE;
                            _controlMode.GamePointReceiver.StartReceiver(target, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            //视角重置
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            _controlMode.GamePointReceiver.StartReceiver(target, PointStateTypes.Release);
                        }
                    }
                    break;
                // Mode 2 presses the other code at the centre, lifts the current one and adopts
                // the other, so successive re-centres alternate between the ONE and TWO codes.
                case 2:
                    {
                        if (_aimVirtualCode.Equals(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE))
                        {
                            string target = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_TWO;
                            _controlMode.GamePointReceiver.StartReceiver(target, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            //视角重置
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                            _aimVirtualCode = target;
                        }
                        else
                        {
                            string target = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE;
                            _controlMode.GamePointReceiver.StartReceiver(target, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                            //视角重置
                            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                            _aimVirtualCode = target;
                        }
                    }
                    break;
                // Mode 3 leaves no touch down for 40 ms; when called from a move, the sleep blocks
                // that thread while it holds _lock.
                case 3:
                    {
                        _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                        Thread.Sleep(40);
                        _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);
                    }
                    break;
                // Any other ResetMode value lifts the touch and presses it again with no pause.
                default:
                    {
                        _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
                        _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, _lastestPoint.X, _lastestPoint.Y, PointStateTypes.Down);

                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the table from records separated by ';', each with comma-separated fields as
        /// listed below. Records with fewer than 17 fields are skipped. A record with an empty key,
        /// point or rectangle field is logged and ends parsing, keeping the records already added.
        /// Any exception, such as bool.Parse on text other than true or false, is logged and also
        /// stops parsing.
        /// </summary>
        public void Init(object str)
        {
            try
            {
                // Clear runs first, lifting any held touch and resetting the aim code, even when
                // the new string is empty.
                Clear();
                if (_controlMode != null)
                {
                    //区域范围判断 
                    int tx = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    int ty = GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    int w = _controlMode.MobileWidth - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    int h = _controlMode.MobileHeight - 2 * GameHotkeyConstant.MOUSE_LIMIT_MOVE_PADDING;
                    // Example: on a 1920 by 1080 screen with padding p, the area is (p, p, 1920 −
                    // 2p, 1080 − 2p).
                    _validAreaRange = new Rectangle(tx, ty, w, h);
                    if (str != null && str.ToString().Trim() != string.Empty)
                    {
                        string[] KeyArray = str.ToString().Split(';');
                        foreach (string kline in KeyArray)
                        {
                            string[] vArray = kline.Split(',');
                            //【0,KeyCode;1,Alias别名;2-3,PointX,Point,Point;4-7,NA;8-11,rectX,rectY,rectW,rectH;12,Aim回中;13,MouseSpeed鼠标速度;14,鼠标模式;15 Visionlock有效范围;16 LookBack回溯模式;】
                            if (vArray.Length >= 17)
                            {
                                if (string.Empty == vArray[0] || vArray[0] == "")
                                {
                                    Log.UserErr("", GetType().Name, "", "Game Control Mouse Incremental Init User Err. KeyCode = " + vArray[0] + " } ");
                                    return;
                                }
                                // Stored keys carry the separator suffix, so press and release
                                // callers must pass key codes in the same suffixed form.
                                string keyCode = vArray[0] + GameHotkeyConstant.SEPARATOR;
                                if ((string.Empty != vArray[2] && vArray[2] != "") && (string.Empty != vArray[3] && vArray[3] != ""))
                                {
                                    Point pointP = new Point(StringHelper.ConvertToInt(vArray[2]), StringHelper.ConvertToInt(vArray[3]));
                                    if ((string.Empty != vArray[8] && vArray[8] != "") && (string.Empty != vArray[9] && vArray[9] != "") && (string.Empty != vArray[10] && vArray[10] != "") && (string.Empty != vArray[11] && vArray[11] != ""))
                                    {
                                        Rectangle pointR = new Rectangle(StringHelper.ConvertToInt(vArray[8]), StringHelper.ConvertToInt(vArray[9]), StringHelper.ConvertToInt(vArray[10]), StringHelper.ConvertToInt(vArray[11]));

                                        //aim重置
                                        bool ifAimReset = false;
                                        if ((string.Empty != vArray[12] && vArray[12] != ""))
                                        {
                                            ifAimReset = bool.Parse(vArray[12]);
                                        }
                                        //视角速度
                                        int mouseSpeed = 25;
                                        if (string.Empty != vArray[13] && vArray[13] != "")
                                        {
                                            // The configured speed is inverted: a setting s is
                                            // stored as MOUSE_MOVE_INTERVAL_X_MAX + 1 − s. A
                                            // higher setting therefore gives a smaller MouseSpeed
                                            // and a larger scale factor in CalMouseMoveOffsetVal,
                                            // and an empty field leaves 25.
                                            mouseSpeed = GameHotkeyConstant.MOUSE_MOVE_INTERVAL_X_MAX + 1 - StringHelper.ConvertToInt(vArray[13]);
                                        }

                                        //模式二
                                        bool controlMode = false;
                                        if (string.Empty != vArray[14] && vArray[14] != "")
                                        {
                                            controlMode = bool.Parse(vArray[14]);
                                        }
                                        //锁视角
                                        bool ifVisionLock = false;
                                        if (string.Empty != vArray[15] && vArray[15] != "")
                                        {
                                            ifVisionLock = bool.Parse(vArray[15]);
                                        }
                                        //回溯模式
                                        int lookBack = 0;
                                        if (string.Empty != vArray[16] && vArray[16] != "")
                                        {
                                            lookBack = StringHelper.ConvertToInt(vArray[16]);
                                        }
                                        Constants.addDataToTable(KeyCodeAndEle, keyCode, new EvlaZo.GameHotKey.MouseIncremental.MouseIncrementalElement(ifAimReset, mouseSpeed, controlMode, ifVisionLock, pointR, pointP, lookBack));
                                    }
                                    else
                                    {
                                        Log.UserErr("", GetType().Name, "", "Game Control Mouse Incremental Init User Err. { Rect-x = " + vArray[8] + " y = " + vArray[9] + " w = " + vArray[10] + " h = " + vArray[11] + " } ");
                                        return;
                                    }
                                }
                                else
                                {
                                    Log.UserErr("", GetType().Name, "", "Game Control Mouse Incremental Init User Err. { Point = " + vArray[2] + "&" + vArray[3] + " } ");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", "Game Control Mouse Incremental Init System Err. Msg=" + ex.Message);
            }
        }

        /// <summary>
        /// Empties the table and the area, restores the cursor and lifts the aim touch. The release
        /// uses the current aim code before it is reset to ONE, so a touch still held under TWO
        /// after a mode-2 swap is the one lifted. _lastestPoint and the current element are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            if (!KeyCodeAndEle.IsEmpty) KeyCodeAndEle.Clear();
            if (_validAreaRange != Rectangle.Empty) _validAreaRange = Rectangle.Empty;
            ShowMouse();
            Pressed = false;
            _controlMode.GamePointReceiver.StartReceiver(_aimVirtualCode, PointStateTypes.Release);
            _aimVirtualCode = GameHotkeyConstant.VIRTUAL_CODE_MOUSE_INCREMENTAL_ONE;
        }
    }
}
