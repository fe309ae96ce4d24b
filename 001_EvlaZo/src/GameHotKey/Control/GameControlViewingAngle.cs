/*
 * Maps configured keys to a "viewing angle" aim action for a game control mode. Init parses a
 * semicolon-separated setting into a table that links each key code to a ViewingAngleElement. Each
 * element holds a center point, an inverted move speed and aim options. PressKey records the
 * pressed key and a fixed virtual key code in the control mode's operation input, then starts the
 * aim receiver at the element's center. ReleaseKey removes both codes and starts the return
 * movement. The virtual code is shared, so only one configured key can be active at a time, and
 * Clear or FocusLostedResetStatus drop that state.
 */
using System;
using System.Collections.Concurrent;
using EvlaZo.Common;
using EvlaZo.AppCenter;
using System.Drawing;
using EvlaZo.GameHotKey.ViewingAngle;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Control
{
    public class GameControlViewingAngle
    {
        /**
         * 控制模式
         */
        private GameControlMode _controlMode = null;

        /**
         * 虚拟按键码
         */
        private string _virtualKeyCode = "ViewingAngleVirtualKeyCode";

        /**
         * 是否被点击中
         */
        private bool _isPressed = false;

        /// <summary>
        /// Copied from the pressed element in PressKey. Init stores it already inverted, so a
        /// larger number here came from a smaller configured speed.
        /// </summary>
        private int _speedVal = 0;

        public int SpeedVal
        {
            get { return _speedVal; }
            set { _speedVal = value; }
        }

        public bool IsPressed
        {
            get { return _isPressed; }
            set { _isPressed = value; }
        }

        /// <summary>
        /// Key code of the current press. Clear and FocusLostedResetStatus use it to remove that
        /// key from the operation input, and it is not reset after removal.
        /// </summary>
        private string _KeyCode = string.Empty;

        /*
         * 键码组
         */
        private ConcurrentDictionary<string, ViewingAngleElement> _keyCodeAndEle;

        /// <summary>
        /// Element found for the most recent press or release. Both reset paths set it to null.
        /// </summary>
        private ViewingAngleElement _viewingAngleElement = null;

        /// <summary>
        /// The table is created once here and only cleared afterwards, so Init, PressKey and
        /// ReleaseKey never see it null.
        /// </summary>
        public GameControlViewingAngle(GameControlMode controlMode)
        {
            this._controlMode = controlMode;
            if (_keyCodeAndEle == null)
            {
                _keyCodeAndEle = new ConcurrentDictionary<string, ViewingAngleElement>();
            }
         
        }

        /**
         * 初始化
         */
        public void Init(object obj)
        {
            // Clearing first means an empty setting, or one that fails to parse, leaves no stale
            // keys from the previous setting.
            this.Clear();
            if (obj != null && obj.ToString().Trim() != String.Empty)
            {
                // Each semicolon-separated segment is one key entry made of comma-separated
                // fields. values[1] is never read.
                string[] objArray = obj.ToString().Split(';');
                try
                {
                    foreach (string subString in objArray)
                    {
                        string[] values = subString.Split(',');
                        // At least eight fields are needed, and shorter segments are skipped
                        // silently. values[8] to values[11] are optional extras, read only when
                        // present.
                        if (values.Length > 7)
                        {
                            // the first is keyCode
                            if (StringHelper.IsNullOrEmpty(values[0]))
                            {
                                continue;
                            }
                            // Table keys are the parsed integer plus the separator. For example, "
                            // 65 " becomes "65" followed by GameHotkeyConstant.SEPARATOR, and a
                            // non-numeric code becomes "0" plus the separator. PressKey must
                            // receive keys in this same form.
                            string keyCode = StringHelper.ParseInt(values[0].Trim(), 0) + GameHotkeyConstant.SEPARATOR;
                            // the third is pos x
                            if (StringHelper.IsNullOrEmpty(values[2]))
                            {
                                continue;
                            }
                            int x = StringHelper.ParseInt(values[2].Trim(), 0);
                            // the fourth is pos y
                            if (StringHelper.IsNullOrEmpty(values[3]))
                            {
                                continue;
                            }
                            int y = StringHelper.ParseInt(values[3].Trim(), 0);
                            //移动速度
                            int speedVal = 25;
                            // Speed defaults to 25 unless values[8] is present and non-empty. An
                            // unparsable value becomes 0 and is then raised to 1 below.
                            if (values.Length >= 9)
                            {
                                if (!StringHelper.IsNullOrEmpty(values[8]))
                                {
                                    speedVal = StringHelper.ParseInt(values[8].Trim(), 0);
                                }
                            }

                            if (speedVal > GameHotkeyConstant.MOUSE_MOVE_INTERVAL_X_MAX)
                            {
                                speedVal = GameHotkeyConstant.MOUSE_MOVE_INTERVAL_X_MAX;
                            }
                            else if (speedVal < 1)
                            {
                                speedVal = 1;
                            }
                            // Clamped to 1..MOUSE_MOVE_INTERVAL_X_MAX, then inverted so the result
                            // stays in that range. A configured 1 becomes the maximum, and a
                            // configured maximum becomes 1. The default 25 becomes the maximum
                            // minus 24 when the maximum is at least 25.
                            speedVal = GameHotkeyConstant.MOUSE_MOVE_INTERVAL_X_MAX + 1 - speedVal;

                            //体验感毫秒
                            int runAimSpeed = 0;
                            //是否是自定义瞄准模式
                            bool runCustomAimMode = false;
                            // -1 marks "no custom mode". PressKey uses a custom mode only when
                            // values[10] parsed true and this is not -1. An empty values[11] keeps
                            // -1, but an unparsable one becomes 0.
                            int customAimMode = -1;
                            //回复速度
                            if (values.Length >= 10)
                            {
                                //瞄准返回速度
                                if (!StringHelper.IsNullOrEmpty(values[9])) runAimSpeed = StringHelper.ParseInt(values[9].Trim(), 0);
                            }
                            if (values.Length >= 11)
                            {
                                //是否是自定义瞄准模式
                                if (!StringHelper.IsNullOrEmpty(values[10])) runCustomAimMode = StringHelper.ParseBool(values[10].Trim(), false);
                            }
                            //自定义瞄准模式
                            if (values.Length >= 12)
                            {
                                if (!StringHelper.IsNullOrEmpty(values[11])) customAimMode = StringHelper.ParseInt(values[11].Trim(), 0);
                            }
                            // A repeated key code within one setting is passed to
                            // Constants.addDataToTable again rather than skipped here.
                            Constants.addDataToTable(_keyCodeAndEle, keyCode, new ViewingAngleElement(speedVal, new Point(x, y), runAimSpeed, runCustomAimMode, customAimMode));
                        }
                    }
                }
                catch (Exception e)
                {
                    // The try wraps the whole loop, so an exception in one segment stops parsing
                    // the rest. Entries added before it stay in the table.
                    Log.SystemErr("", GetType().Name, "",
                        "parse init viewing angle - parse occur err ：" + e.ToString());
                }
            }
        }

        public void Clear()
        {
            // Resets everything Init built and the pressed state. It then removes both the shared
            // virtual code and the last pressed key from the control mode's operation input.
            _viewingAngleElement = null;
            this.IsPressed = false;
            if(_keyCodeAndEle!=null)
                _keyCodeAndEle.Clear();
            //清除键鼠
            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _virtualKeyCode);
            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _KeyCode);

        }

        //恢复状态
        public void FocusLostedResetStatus()
        {
            // Same reset as Clear, but the parsed key table is kept, so mappings survive a loss of
            // focus.
            _viewingAngleElement = null;
            this.IsPressed = false;
            //清除键鼠
            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _virtualKeyCode);
            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _KeyCode);
        }

        public bool PressKey(string keyCode)
        {
            // The virtual code is present while any viewing angle key is held. A second configured
            // key pressed during that time returns false.
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), _virtualKeyCode))
            {
                if (!_controlMode.getKeyEnabled())
                {
                    return false;
                }

                // Only configured keys not already recorded as held get through, so key repeat
                // while held returns false.
                if (_keyCodeAndEle.ContainsKey(keyCode) && !Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
                {
                    // Non-VIP users get false before any state changes.
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    // Both codes are recorded before the element is looked up. ReleaseKey needs
                    // both of them to match this press.
                    _KeyCode = keyCode;
                    _controlMode.setOperInput(_virtualKeyCode);
                    _controlMode.setOperInput(keyCode);

                    _viewingAngleElement = _keyCodeAndEle[keyCode];

                    if (_viewingAngleElement != null)
                    {
                        SpeedVal = _viewingAngleElement.SpeedVal;
                        // A center equal to Point.Empty, which is (0,0), is treated as unset. No
                        // aim is started for it, and the method returns false.
                        if (_viewingAngleElement.CenterPos != Point.Empty)
                        {
                            this.IsPressed = true;
                            if (_viewingAngleElement.IsCustomAimMode && _viewingAngleElement.CustomAimMode != -1)
                            {
                                GameAimSendTypes gameAimSendTypes = GameAimSendTypes.NONE;
                                // Mode 0 and any value outside 0..4 select AIM_MODE_1, while 1 to
                                // 4 select AIM_MODE_2 to AIM_MODE_5. For example, a mode of 3
                                // gives AIM_MODE_4 and 9 gives AIM_MODE_1.
                                switch (_viewingAngleElement.CustomAimMode)
                                {
                                    case 0:
                                    default:
                                        gameAimSendTypes = GameAimSendTypes.AIM_MODE_1;
                                        break;
                                    case 1:
                                        gameAimSendTypes = GameAimSendTypes.AIM_MODE_2;
                                        break;
                                    case 2:
                                        gameAimSendTypes = GameAimSendTypes.AIM_MODE_3;
                                        break;
                                    case 3:
                                        gameAimSendTypes = GameAimSendTypes.AIM_MODE_4;
                                        break;
                                    case 4:
                                        gameAimSendTypes = GameAimSendTypes.AIM_MODE_5;
                                        break;
                                }
                                //系统长按(1-5毫秒之间发一次)
                                _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_2EYE, _viewingAngleElement.CenterPos.X, _viewingAngleElement.CenterPos.Y, gameAimSendTypes, false);
                            }
                            else
                            {
                                // Without a custom mode, the StartReceiver overload without a send
                                // type is used.
                                _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_2EYE, _viewingAngleElement.CenterPos.X, _viewingAngleElement.CenterPos.Y, false);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool ReleaseKey(string keyCode)
        {
            // Mirrors PressKey. A release only counts when a viewing angle press is active and
            // this same key is recorded as held; otherwise it returns false and nothing changes.
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), _virtualKeyCode))
            {
                if (_keyCodeAndEle.ContainsKey(keyCode) && Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
                {
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    // Both codes are removed before the return movement starts, so a new press can
                    // begin straight after.
                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), _virtualKeyCode);
                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);

                    _viewingAngleElement = _keyCodeAndEle[keyCode];

                    if (_viewingAngleElement != null)
                    {
                        // The return movement uses AIM_2EYE_BACK and passes the element's
                        // AimRecoverySpeed in both numeric arguments of StartReceiver.
                        this.IsPressed = false;
                        //系统长按(1-5毫秒之间发一次)
                        _controlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_2EYE_BACK, _viewingAngleElement.AimRecoverySpeed, _viewingAngleElement.AimRecoverySpeed, false);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
