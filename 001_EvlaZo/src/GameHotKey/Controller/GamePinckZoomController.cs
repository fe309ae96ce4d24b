/*
 * Maps pinch-zoom hotkeys to two-finger touch gestures. GamePinckZoomController.Init parses a JSON
 * list of PinchZoomDataModel entries and builds one GamePinckZoomActuator per entry. Each actuator
 * is registered under both its zoom-in and zoom-out key, each with GameHotkeyConstant.SEPARATOR
 * appended. Press and Release check and update the control mode's active-input collection, then
 * forward to the actuator. The actuator precomputes a start and a target point for each finger and
 * drives two GameControllerSendLineTask instances, one per virtual finger code. Init must run
 * before Press, because while the cache is empty every key is reported as unknown.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 双指缩放控制器
    /// </summary>
    public class GamePinckZoomController : IDisposable
    {
        /// <summary>
        /// 定义控制
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 双指缩放执行器缓存
        /// </summary>
        private ConcurrentDictionary<string, GamePinckZoomActuator> _dataCache = new ConcurrentDictionary<string, GamePinckZoomActuator>();

        /// <summary>
        /// 初始化双指缩放控制器
        /// </summary>
        /// <param name="controlMode"></param>
        public GamePinckZoomController(GameControlMode controlMode)
        {
            // The same control mode is handed to every actuator built in Init, so the controller
            // and its actuators share one active-input collection and one screen size.
            _controlMode = controlMode;
        }

        /// <summary>
        /// 初始化双指缩放
        /// </summary>
        /// <param name="data"></param>
        public void Init(string data)
        {
            // Deserialization runs before the cache is cleared, so malformed JSON throws and
            // leaves the previous mapping in place; the JSON literal null yields null, which
            // leaves the cache empty after the Clear below.
            List<PinchZoomDataModel> pinchZoomDataModels = JsonConvert.DeserializeObject<List<PinchZoomDataModel>>(data);
            _dataCache?.Clear();
            if (pinchZoomDataModels != null && pinchZoomDataModels.Count > 0)
            {
                foreach (var pinchZoomDataModel in pinchZoomDataModels)
                {
                    // One actuator per entry holds both gestures; the two keys below point at the
                    // same instance.
                    GamePinckZoomActuator actuator = new GamePinckZoomActuator(_controlMode, pinchZoomDataModel);
                    // Keys are stored with SEPARATOR appended, so HasKey, Press and Release must
                    // be given the key in that suffixed form. TryAdd keeps the first registration:
                    // if two entries share a key, or ZoomMinKey equals ZoomMaxKey, the later
                    // mapping is not added and no error is raised.
                    _dataCache.TryAdd(pinchZoomDataModel.ZoomMinKey + GameHotkeyConstant.SEPARATOR, actuator);
                    _dataCache.TryAdd(pinchZoomDataModel.ZoomMaxKey + GameHotkeyConstant.SEPARATOR, actuator);
                }
            }

        }


        /// <summary>
        ///  重置
        /// </summary>
        public void Reset()
        {
            if (_dataCache != null && _dataCache.Count > 0)
            {
                // Distinct is needed because each actuator sits under two keys; without it every
                // actuator would be reset twice.
                List<GamePinckZoomActuator> actuators = _dataCache?.Values?.Distinct()?.ToList();

                if (actuators != null && actuators.Count > 0)
                {
                    foreach (var actuator in actuators)
                    {
                        actuator.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// 清除资源
        /// </summary>
        public void Clear()
        {
            _dataCache?.Clear();
        }

        /// <summary>
        /// 回收资源
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// 是否为双指缩放按键
        /// </summary>
        public bool HasKey(string keyCode)
        {
            // Expects the SEPARATOR-suffixed key, the same form Init stored.
            return _dataCache != null && _dataCache.ContainsKey(keyCode);
        }

        /// <summary>
        /// 按下
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public bool Press(string keyCode)
        {
            // A key already recorded as active is ignored, so repeated Press calls for a held key
            // do nothing until Release removes it.
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                // When this check fails, the method returns false before the cache lookup, so the
                // key is neither recorded as active nor forwarded to an actuator.
                if (!TGWebUserHandler.Instance.isVipOne())
                {
                    return false;
                }
                if (_dataCache != null && _dataCache.ContainsKey(keyCode))
                {
                    // The key is recorded before the gesture is sent; Release only acts on keys
                    // found in this collection.
                    _controlMode.setOperInput(keyCode);
                    var actuator = _dataCache[keyCode];
                    actuator.HandlePress(keyCode);
                    return true;
                }
            }
            // False means nothing was recorded and no touch was sent for this key.
            return false;
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public bool Release(string keyCode)
        {
            // Only keys recorded by Press are released, so a release with no matching press
            // returns false and sends nothing.
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                if (_dataCache != null && _dataCache.ContainsKey(keyCode))
                {
                    var actuator = _dataCache[keyCode];
                    actuator.HandleRelease(keyCode);
                    // The key is removed after the fingers are lifted, which lets the next Press
                    // for it start a new gesture.
                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);
                    return true;
                }
            }
            return false;
        }
    }



    /// <summary>
    /// 双指缩放执行器
    /// </summary>
    public class GamePinckZoomActuator : IDisposable
    {
        /// <summary>
        /// 定义控制
        /// </summary>
        private GameControlMode _controlMode;

        /// <summary>
        /// 随机新任务1
        /// </summary>
        private GameControllerSendLineTask _ctlTaskONE;

        /// <summary>
        /// 随机新任务2
        /// </summary>
        private GameControllerSendLineTask _ctlTaskTWO;

        /// <summary>
        /// 操作向量缓存
        /// </summary>
        private ConcurrentDictionary<string, PinckZoomPoint> _tempCache = new ConcurrentDictionary<string, PinckZoomPoint>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="controlMode"></param>
        /// <param name="dataModel"></param>
        public GamePinckZoomActuator(GameControlMode controlMode, PinchZoomDataModel dataModel)
        {
            _controlMode = controlMode;
            // Two tasks with different virtual codes give the two fingers separate touch contacts.
            _ctlTaskONE = new GameControllerSendLineTask(controlMode, System.Threading.EventResetMode.ManualReset,GameHotkeyConstant.VIRTUAL_CODE_PINCKZOOM_ONE);
            _ctlTaskTWO = new GameControllerSendLineTask(controlMode, System.Threading.EventResetMode.ManualReset,GameHotkeyConstant.VIRTUAL_CODE_PINCKZOOM_TWO);
            // Init runs only after both tasks exist, because it writes into their DataModel.
            Init(dataModel);
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="dataModel"></param>
        protected void Init(PinchZoomDataModel dataModel)
        {
            // Both fingers receive identical timing settings, so their moves stay in step.
            _ctlTaskONE.DataModel.BackDelayTime = dataModel.BackDelay;
            _ctlTaskONE.DataModel.IntervalDelay = dataModel.IntervalDelay;
            _ctlTaskONE.DataModel.IntervalTimes = dataModel.IntervalTimes;
            _ctlTaskONE.DataModel.IsSyncFlag = dataModel.IsSyncFlag;

            _ctlTaskTWO.DataModel.BackDelayTime = dataModel.BackDelay;
            _ctlTaskTWO.DataModel.IntervalDelay = dataModel.IntervalDelay;
            _ctlTaskTWO.DataModel.IntervalTimes = dataModel.IntervalTimes;
            _ctlTaskTWO.DataModel.IsSyncFlag = dataModel.IsSyncFlag;

            // ViewRect holds fractions of the screen. Example: MobileWidth 1000, MobileHeight 2000
            // and ViewRect (0.1, 0.2, 0.4, 0.1) give viewW 100, viewH 400 and viewWidth 400.
            double viewW = _controlMode.MobileWidth * dataModel.ViewRect.X;
            double viewH = _controlMode.MobileHeight * dataModel.ViewRect.Y;
            double viewWidth = _controlMode.MobileWidth * dataModel.ViewRect.Width;
            double viewHeight = _controlMode.MobileHeight * dataModel.ViewRect.Height;

            // The radius is half the view width, and minstep is a quarter of that radius; with
            // viewWidth 400 this gives radium 200 and minstep 50.
            double radium = viewWidth / 2;
            double minstep = (viewWidth / 2) / 4;

            //以左上角为触点进行计算
            double angle = 45;
            //与横坐标夹角弧度
            double radian = angle * Math.PI / 180;
            //圆心及两点位置
            int viewCenterX = (int)(viewW + radium);
            // Both centre coordinates are offset by the width-based radius, so ViewRect.Height
            // enters no point; in the example the centre is (300, 600).
            int viewCenterY = (int)(viewH + radium);
            //小角度计算值
            int moveMinOneX = (int)(viewCenterX + minstep * Math.Sin(radian));
            // Points lie on the 45° diagonal up and to the right of the centre, one near it
            // (minstep) and one far (radius); in the example these are (335, 564) and (441, 458),
            // since 50·0.7071≈35.36 and 200·0.7071≈141.42 are truncated after adding.
            int moveMinOneY = (int)(viewCenterY - minstep * Math.Cos(radian));
            int moveMinTwoX = (int)(viewCenterX + radium * Math.Sin(radian));
            int moveMinTwoY = (int)(viewCenterY - radium * Math.Cos(radian));
            //大角度计算值
            int moveMaxOneX = (int)(viewCenterX - minstep * Math.Sin(radian));
            // These mirror the points down and to the left: (264, 635) near the centre and (158,
            // 741) far from it in the example.
            int moveMaxOneY = (int)(viewCenterY + minstep * Math.Cos(radian));
            int moveMaxTwoX = (int)(viewCenterX - radium * Math.Sin(radian));
            int moveMaxTwoY = (int)(viewCenterY + radium * Math.Cos(radian));
            // Zoom-in key: both fingers start on the far points and move to the near points, a
            // pinch toward the centre.
            _tempCache.TryAdd(dataModel.ZoomMinKey + GameHotkeyConstant.SEPARATOR, new PinckZoomPoint
            {
                StartPosOne = new System.Drawing.Point(moveMinTwoX, moveMinTwoY),
                StartPosTwo = new System.Drawing.Point(moveMaxTwoX, moveMaxTwoY),
                TargetPosOne = new System.Drawing.Point(moveMinOneX, moveMinOneY),
                TargetPosTwo = new System.Drawing.Point(moveMaxOneX, moveMaxOneY)
            });
            // Zoom-out key: the reverse path, with the fingers spreading from the near points to
            // the far points.
            _tempCache.TryAdd(dataModel.ZoomMaxKey + GameHotkeyConstant.SEPARATOR, new PinckZoomPoint
            {
                StartPosOne = new System.Drawing.Point(moveMinOneX, moveMinOneY),
                StartPosTwo = new System.Drawing.Point(moveMaxOneX, moveMaxOneY),
                TargetPosOne = new System.Drawing.Point(moveMinTwoX, moveMinTwoY),
                TargetPosTwo = new System.Drawing.Point(moveMaxTwoX, moveMaxTwoY)
            });
        }

        /// <summary>
        /// 处理按下
        /// </summary>
        /// <param name="keyCode"></param>
        public void HandlePress(string keyCode)
        {
            // Keys this actuator does not own are ignored.
            if (_tempCache.ContainsKey(keyCode))
            {
                var value = _tempCache[keyCode];
                // Refresh must come before SendPress so that both tasks press at this key's
                // points, not at those of the previous gesture.
                _ctlTaskONE.Refresh(value.StartPosOne, value.TargetPosOne);
                _ctlTaskTWO.Refresh(value.StartPosTwo, value.TargetPosTwo);
                _ctlTaskONE.SendPress();
                _ctlTaskTWO.SendPress();
            }
        }

        /// <summary>
        /// 处理释放
        /// </summary>
        /// <param name="keyCode"></param>
        public void HandleRelease(string keyCode)
        {
            if (_tempCache.ContainsKey(keyCode))
            {
                // Both fingers are lifted whichever key is released; no positions are needed for
                // the lift.
                _ctlTaskONE.SendRelease();
                _ctlTaskTWO.SendRelease();
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            _ctlTaskONE.Reset();
            _ctlTaskTWO.Reset();
        }

        /// <summary>
        /// 回收资源
        /// </summary>
        public void Dispose()
        {
            _tempCache?.Clear();
        }
    }

    /// <summary>
    /// Holds the start and target of each finger for one key; the One values go to _ctlTaskONE and
    /// the Two values go to _ctlTaskTWO.
    /// </summary>
    public class PinckZoomPoint
    {
        /// <summary>
        /// 手指-A起点
        /// </summary>
        public System.Drawing.Point StartPosOne { get; set; }

        /// <summary>
        /// 手指2-B起点
        /// </summary>
        public System.Drawing.Point StartPosTwo { get; set; }
        /// <summary>
        /// 手指1-C目标
        /// </summary>
        public System.Drawing.Point TargetPosOne { get; set; }

        /// <summary>
        /// 手指2-D目标
        /// </summary>
        public System.Drawing.Point TargetPosTwo { get; set; }

    }
}
