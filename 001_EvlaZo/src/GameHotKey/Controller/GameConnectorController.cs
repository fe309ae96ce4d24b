/*
 * Builds one GameHotKeyConnectorActuator per configured key from a macro string and starts or
 * stops its repeated tap while that key is held. LoadConnector fills the cache. Press and Release
 * look the key up, record or remove it in the operation input, and start or stop its actuator.
 * Both return false without acting when TGWebUserHandler.Instance.isVipOne() is false. Pause stops
 * or restarts the actuators of keys still recorded as held.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;

namespace EvlaZo.GameHotKey.Controller
{
    public class GameConnectorController : IDisposable
    {
        private GameControlMode _controlMode;

        /// <summary>
        /// Keyed by the first field of each entry plus GameHotkeyConstant.SEPARATOR, so only codes
        /// in that form are found by Press and Release.
        /// </summary>
        private ConcurrentDictionary<string, GameHotKeyConnectorActuator> _connectorActuatorCache = new ConcurrentDictionary<string, GameHotKeyConnectorActuator>();

        public GameConnectorController(GameControlMode controlMode)
        {
            _controlMode = controlMode;
        }

        /// <summary>
        /// Replaces the previous set: the cache is cleared before parsing, even when macros is null
        /// or empty.
        /// </summary>
        public void LoadConnector(string macros)
        {
            _connectorActuatorCache?.Clear();
            if(!string.IsNullOrEmpty(macros))
            {
                // Entries are split on ';' and fields on ','. An entry is kept only with at least
                // nine fields: field 0 is the key, fields 2 and 3 the tap point, and field 8 the
                // value passed as delay. For example, "K,a,100,200,b,c,d,e,5" gives key
                // "K"+SEPARATOR, point (100, 200) and delay 5.
                string[] arr = macros.Split(';');
                try
                {
                    foreach (string s in arr)
                    {
                        string[] times = s.Split(',');
                        if (times.Length > 7)
                        {
                            string keyCode = times[0] + GameHotkeyConstant.SEPARATOR;
                            int x = StringHelper.ParseInt(times[2], 0);
                            int y = StringHelper.ParseInt(times[3], 0);
                            if (times.Length > 8)
                            {
                                int delay = StringHelper.ParseInt(times[8], 0);
                                // TryAdd keeps the first entry for a repeated key and drops later
                                // ones.
                                _connectorActuatorCache.TryAdd(keyCode, new GameHotKeyConnectorActuator(_controlMode, keyCode, x, y, delay));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception ends parsing of the rest of the list, but entries added before
                    // it stay in the cache.
                    Log.SystemErr("", this.GetType().Name, "", "Load connector err..."+e.Message);
                }
            }
            
        }

        public bool Press(string keyCode)
        {
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_connectorActuatorCache.ContainsKey(keyCode))
                {
                    // When the check fails, the key is not recorded, so a later Release finds
                    // nothing to remove.
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    _controlMode.setOperInput(keyCode);
                    GameHotKeyConnectorActuator actuator = _connectorActuatorCache[keyCode];
                    if(actuator != null)
                    {
                        actuator.Start();
                        return true;
                    }
                }
            }
            return false;
        }

        public bool Release(string keyCode)
        {
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_connectorActuatorCache.ContainsKey(keyCode))
                {
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }
                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                    GameHotKeyConnectorActuator actuator = _connectorActuatorCache[keyCode];
                    if (actuator != null)
                    {
                        actuator.Stop();
                        return true;
                    }
                }
            }
            return false;
        }
       
        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="isPause"></param>
        /// <returns></returns>
        public bool Pause(bool isPause)
        {
            // Only actuators whose key is currently recorded as held are touched. The result is
            // true only when at least one actuator was paused, and it is always false when
            // resuming.
            bool has_pause = false;
            foreach (var item in _connectorActuatorCache)
            {
                if (Constants.ContainKeyInTag(_controlMode.getOperInput(), item.Key))
                {
                    if (_connectorActuatorCache.ContainsKey(item.Key))
                    {
                        if (isPause)
                        {
                            item.Value.Stop();
                            has_pause = true;
                        }
                        else
                        {
                            item.Value.Start();
                        }
                    }
                }
            }
            return has_pause;
        }

        /// <summary>
        /// Stops every actuator but keeps them cached, so a later Press can start them again.
        /// </summary>
        public void Clear()
        {
            if (_connectorActuatorCache != null)
            {
                foreach (var item in _connectorActuatorCache.Values)
                {
                    item.Clear();
                }
            }
        }

        /// <summary>
        /// Disposes each actuator, which releases its touch and drops its timer, then empties the
        /// cache, so later Press calls find no actuator.
        /// </summary>
        public void Dispose()
        {
            if (_connectorActuatorCache != null)
            {
                foreach (var item in _connectorActuatorCache.Values)
                {
                    item.Dispose();
                }
            }
            _connectorActuatorCache?.Clear();
        }

    }
}
