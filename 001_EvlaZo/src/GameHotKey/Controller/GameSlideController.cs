/*
 * Replays a stored touch path for keys marked as slide keys. On Press, the control mode's global
 * key points for the key are sent last point first, as one Down on VIRTUAL_CODE_SLIDE followed by
 * Moves and then a Release. Release sends no touch event; it only removes the key from the
 * active-input collection, so the next Press can replay the path.
 */
using System.Linq;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Controller
{
    public class GameSlideController
    {
        /// <summary>
        /// 定义控制
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="controlMode"></param>
        public GameSlideController(GameControlMode controlMode)
        {
            _controlMode = controlMode;
        }

        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="keyCode"></param>
        public bool Press(string keyCode)
        {
            ///当前的操作键包含键值
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                // The key must be in HotKeyInputCache, its entry must carry a SLIDE property, and
                // a path must exist in getGlobalKeyPoints; otherwise false is returned and nothing
                // is recorded.
                if (_controlMode.HotKeyInputCache.ContainsKey(keyCode))
                {
                    var curKeyProperty = _controlMode.HotKeyInputCache[keyCode];
                    if (curKeyProperty.ContainsKey("SLIDE"))
                    {
                        if (_controlMode.getGlobalKeyPoints().ContainsKey(keyCode))
                        {
                            _controlMode.setOperInput(keyCode);
                            var actuator = _controlMode.getGlobalKeyPoints()[keyCode];
                            // Enumerable.Reverse yields the points from last to first without
                            // reordering the stored collection.
                            var reverseActuator = Enumerable.Reverse(actuator);
                            int num = 0;

                            foreach (var XyValue in reverseActuator)
                            {
                                // The first point taken from the reversed sequence starts the
                                // contact; every later point moves it.
                                if (num == 0)
                                {
                                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE, XyValue.X, XyValue.Y, PointStateTypes.Down);
                                }
                                else
                                {
                                    _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE, XyValue.X, XyValue.Y, PointStateTypes.Move);
                                }
                                num++;
                            }
                            // The lift is sent at once, so the whole gesture completes inside
                            // Press; with an empty path only this Release is sent.
                            _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_SLIDE, PointStateTypes.Release);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="keyCode"></param>
        public bool Release(string keyCode)
        {
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_controlMode.HotKeyInputCache.ContainsKey(keyCode))
                {
                    var curKeyProperty = _controlMode.HotKeyInputCache[keyCode];
                    if (curKeyProperty.ContainsKey("SLIDE"))
                    {
                        if (_controlMode.getGlobalKeyPoints().ContainsKey(keyCode))
                        {
                            // Release checks the same conditions as Press and only clears the
                            // active mark.
                            Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
