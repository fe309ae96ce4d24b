/*
 * Tracks one configured aim key. Init stores its code, Press records it in the operation input,
 * and Release removes it and sends AIM_LOCK_SWITCH with false to GameAimReceiver. Press sends
 * nothing by itself, and after Clear both handlers return false until Init runs again.
 */
using System;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;

namespace EvlaZo.GameHotKey.Controller
{
    public class GameAimController
    {
        private string KeyCodeCache
        {
            get;
            set;
        }

        public GameControlMode ControlMode
        {
            get;
            private set;
        }

        public GameAimController(GameControlMode controlMode)
        {
            ControlMode = controlMode;
        }

        public void Init(string keyCode)
        {
            KeyCodeCache = keyCode;
        }

        public void Clear()
        {
            KeyCodeCache = string.Empty;
        }
        
        public bool Press(string keyCode)
        {
            if (!Constants.ContainKeyInTag(ControlMode.getOperInput(), keyCode))
            {
                // Needs an exact match with the stored code; while the cache is empty, every key
                // is rejected.
                if (!string.IsNullOrEmpty(KeyCodeCache) && keyCode.Equals(KeyCodeCache))
                {
                    ControlMode.setOperInput(keyCode);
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
                    ControlMode.GameAimReceiver.StartReceiver(Enum.GameAimTypes.AIM_LOCK_SWITCH, false);
                    return true;
                }  
            }
            return false;
        }
    }
}
