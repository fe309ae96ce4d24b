using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Widget;
using Newtonsoft.Json;

namespace EvlaZo.GameHotKey.Receiver
{
    /// <summary>
    /// 转轮选择: while a roulette's call key is held, a finger stays down at the wheel's centre
    /// and the mouse moves it (at the roulette's speed, inside its area); the key's release lifts
    /// it after the roulette's back delay.
    /// </summary>
    public class GameRouletteSelectionReceiver
    {
        private readonly GameControlMode _controlMode;
        private readonly object _lock = new object();
        private List<RouletteSelectionDataModel> _models = new List<RouletteSelectionDataModel>();
        private RouletteSelectionDataModel _active;
        private double _x;
        private double _y;

        public GameRouletteSelectionReceiver(GameControlMode controlMode)
        {
            _controlMode = controlMode;
        }

        /// <summary>The roulettes of the mapping in force (JSON list); none when it can't be read.</summary>
        public void Init(string data)
        {
            lock (_lock)
            {
                try
                {
                    _models = JsonConvert.DeserializeObject<List<RouletteSelectionDataModel>>(data ?? string.Empty) ?? new List<RouletteSelectionDataModel>();
                }
                catch (Exception)
                {
                    _models = new List<RouletteSelectionDataModel>();
                }
                _active = null;
            }
        }

        /// <summary>Whether a roulette of the mapping is bound to the key.</summary>
        public bool HasKey(string keyCode)
        {
            lock (_lock)
            {
                return _models.Any(m => m.HotKey + GameHotkeyConstant.SEPARATOR == keyCode);
            }
        }

        public bool Press(string keyCode)
        {
            lock (_lock)
            {
                var model = _models.FirstOrDefault(m => m.HotKey + GameHotkeyConstant.SEPARATOR == keyCode);
                if (model == null || _active != null)
                {
                    return model != null;
                }
                _active = model;
                _x = _controlMode.MobileWidth * (model.ViewRect.X + model.ViewRect.Width / 2);
                _y = _controlMode.MobileHeight * (model.ViewRect.Y + model.ViewRect.Height / 2);
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_ROULETTE_SELECTION, (int)_x, (int)_y, PointStateTypes.Down);
                return true;
            }
        }

        public bool Release(string keyCode)
        {
            RouletteSelectionDataModel model;
            lock (_lock)
            {
                if (_active == null || _active.HotKey + GameHotkeyConstant.SEPARATOR != keyCode)
                {
                    return false;
                }
                model = _active;
                _active = null;
            }
            Task.Delay(Math.Max(0, model.BackDelay)).ContinueWith(t =>
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_ROULETTE_SELECTION, PointStateTypes.Release));
            return true;
        }

        /// <summary>A mouse move while a roulette is held: the finger follows it inside the roulette's area.</summary>
        public void Move(GameAimSendTypes sendTypes, int dx, int dy)
        {
            lock (_lock)
            {
                if (_active == null)
                {
                    return;
                }
                double rate = _active.Speed / 25.0;
                double left = _controlMode.MobileWidth * _active.ViewRect.X;
                double top = _controlMode.MobileHeight * _active.ViewRect.Y;
                double right = _controlMode.MobileWidth * (_active.ViewRect.X + _active.ViewRect.Width);
                double bottom = _controlMode.MobileHeight * (_active.ViewRect.Y + _active.ViewRect.Height);
                _x = Math.Min(Math.Max(_x + dx * rate, left), right);
                _y = Math.Min(Math.Max(_y + dy * rate, top), bottom);
                _controlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_ROULETTE_SELECTION, (int)_x, (int)_y, PointStateTypes.Move);
            }
        }
    }
}
