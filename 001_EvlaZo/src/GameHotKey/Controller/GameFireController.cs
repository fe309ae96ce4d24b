/*
 * Maps the left mouse button to the fire control. Init stores the fire point and the mouse code.
 * Press then either hands the point to the aim receiver or puts a slightly jittered touch down,
 * and Release undoes whichever path applies. Recording the key in the operation input keeps a
 * second Press from acting before Release, and Clear empties both caches, which disables the
 * handlers.
 */
using System;
using System.Drawing;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Controller
{
    public class GameFireController
    {
        public GameControlMode ControlMode
        {
            get;
            private set;
        }

        private string KeyCodeCache = string.Empty;

        private Point FirePointCache = Point.Empty;

        public GameFireController(GameControlMode controlMode)
        {
            ControlMode = controlMode;
        }

        public void Init(Point firePoint)
        { 
            FirePointCache = firePoint;
            // The code is fixed to CUSTOM_MOUSE_CODE_LEFT plus SEPARATOR, so no other key matches.
            KeyCodeCache = GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT + GameHotkeyConstant.SEPARATOR;
        }

        public void Clear()
        {
            FirePointCache = Point.Empty;
            KeyCodeCache = string.Empty;
        }

        public bool Press(string keyCode)
        {
            if (!Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode))
            {
                // Point.Empty is (0, 0), so a fire point set at the origin also counts as unset.
                if (!string.IsNullOrEmpty(KeyCodeCache) && FirePointCache != Point.Empty && keyCode.Equals(KeyCodeCache))
                {
                    ControlMode.setOperInput(keyCode);
                    if (ControlMode.IsOpenSinglePonitFireAim())
                    {
                        ControlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_2FIRE, FirePointCache.X, FirePointCache.Y, false);
                    }
                    else
                    {
                        // Each axis is shifted by what RandomTool.Instance.RandomInt(-20, 20)
                        // returns. With a fire point of (500, 300) and returns of 7 and -12, the
                        // touch lands at (507, 288).
                        int x = FirePointCache.X + RandomTool.Instance.RandomInt(-20, 20).Value;
                        int y = FirePointCache.Y + RandomTool.Instance.RandomInt(-20, 20).Value;
                        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_FIRE, x, y, PointStateTypes.Down);
                        
                        // For one specific game package, an AIM_RESET is also sent after the touch
                        // goes down.
                        if (ControlMode.getCurrentAppObject().getPackName().Equals("com.activision.callofduty.shooter"))
                        {
                            ControlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_RESET, false);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public bool Release(string keyCode)
        {
            if (Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode))
            {
                if (!string.IsNullOrEmpty(KeyCodeCache) && keyCode.Equals(KeyCodeCache))
                {
                    Constants.RemoveKeyFromBag(ControlMode.getOperInput(), keyCode);

                    // The aim receiver takes the release only when single-point fire aim is on and
                    // its mouse sender is locked. In every other case, including aim on but
                    // unlocked, the fire touch is lifted.
                    if (ControlMode.IsOpenSinglePonitFireAim() && ControlMode.GameAimReceiver.MouseSender.IsLocked)
                    {
                        ControlMode.GameAimReceiver.StartReceiver(GameAimTypes.AIM_2FIRE_BACK, false);
                    }
                    else
                    {
                       ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_FIRE, PointStateTypes.Release);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
