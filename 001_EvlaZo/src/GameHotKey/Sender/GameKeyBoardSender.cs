/*
 * Tracks which keys are currently held and turns each press or release event into hotkeyAdd or
 * hotkeyRemove calls on the receiver's GameControl. StartSend chooses the press or release path.
 * The press path records the key in _sendKeyList, so repeated presses are ignored, and notes
 * forwarded keys in _forwardedKeyList so the release path sends a matching removal. Saved two-key
 * combinations are recorded in the same held list as "first + second" strings and are removed when
 * either key goes up.
 */
using System;
using EvlaZo.Concurrent;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Receiver;

namespace EvlaZo.GameHotKey.Sender
{
    //键盘按键命令发送器
    public class GameKeyBoardSender : IDisposable
    {
        private GameKeyBoardReceiver _gameHotKeyReceiver;
        /// <summary>
        /// Holds single key codes ending in "&amp;" and also the combination strings fired while
        /// their keys are held.
        /// </summary>
        private ConcurrentList<string> _sendKeyList;//已发送按下的按键
        /// <summary>
        /// Keys whose press was forwarded, so their release is forwarded even if the conditions
        /// checked at press time no longer hold.
        /// </summary>
        private ConcurrentList<string> _forwardedKeyList;

        /// <summary>
        /// Looked up through the receiver on every access; null when the sender was built with no
        /// receiver.
        /// </summary>
        private Control.GameControlMode GameControl
        {
            get
            {
                return _gameHotKeyReceiver?.GameControl;
            }
        }

        public GameKeyBoardSender(GameKeyBoardReceiver gameHotKeyReceiver)
        {
            this._gameHotKeyReceiver = gameHotKeyReceiver;
            _sendKeyList = new ConcurrentList<string>();
            _forwardedKeyList = new ConcurrentList<string>();
        }
        
        private void SendPressHandle(string keyCode)
        {
            // A key already in the held list is ignored, so a repeated press event for a held key
            // makes no second hotkeyAdd.
            if (_sendKeyList != null && !_sendKeyList.Contains(keyCode))
            {
                _sendKeyList.Add(keyCode);
                if (GameControl.DetectIsConfigHotKey(keyCode) || GameControl.CheckMouseClickMove()
                    || keyCode.Equals("16&") || keyCode.Equals("18&") || keyCode.Equals("9&")
                    || keyCode.Equals("77&"))
                {
                    _forwardedKeyList.Add(keyCode);
                    GameControl.hotkeyAdd(-1, keyCode);
                }
                // The second key of a saved combination ("17 + 87&", first key held) fires the combination too.
                foreach (string held in _sendKeyList)
                {
                    string combination = held.TrimEnd('&') + " + " + keyCode;
                    // Skips pairing the key with itself and with held entries that are already
                    // combinations, so "17 + 87&" never grows to three keys; the last check stops
                    // the same combination firing twice.
                    if (held != keyCode && !held.Contains("+") && GameControl.DetectIsConfigHotKey(combination) && !_sendKeyList.Contains(combination))
                    {
                        _sendKeyList.Add(combination);
                        GameControl.hotkeyAdd(-1, combination);
                    }
                }
            }
        }
        
        private void SendReleaseHandle(string keyCode)
        {
            if (_sendKeyList != null && _sendKeyList.Contains(keyCode))
            {
                _sendKeyList.Remove(keyCode);
                bool forwarded = _forwardedKeyList.Contains(keyCode);
                _forwardedKeyList.Remove(keyCode);
                if (forwarded || GameControl.DetectIsConfigHotKey(keyCode) || GameControl.CheckMouseClickMove()
                    || keyCode.Equals("16&") || keyCode.Equals("18&") || keyCode.Equals("9&")
                    || keyCode.Equals("77&"))
                {
                    GameControl.hotkeyRemove(-1, keyCode);
                }
                // Either key of a fired combination going up releases it.
                foreach (string combination in _sendKeyList)
                {
                    // For key "17&" this matches "17 + 87&" by its start, and for "87&" it matches
                    // the same string by its end.
                    if (combination.StartsWith(keyCode.TrimEnd('&') + " + ") || combination.EndsWith(" + " + keyCode))
                    {
                        _sendKeyList.Remove(combination);
                        GameControl.hotkeyRemove(-1, combination);
                    }
                }
            }
        }
        
        public void StartSend(GameHotKeyReceiverModel task)
        {
            // When sigma input has started or keys are disabled, every event is handled as a
            // release, so a held key can still be released but no new press goes through.
            if (GameControl.getMainFrame().isStartSigmaInput())//宏键盘事件分发
            {
                task.HotKeyHandleType = GameHotKeyReceiverTypes.Released;
            }
            if(!GameControl.getKeyEnabled())//分发拦截按住事件
            {
                task.HotKeyHandleType = GameHotKeyReceiverTypes.Released;
            }
            switch (task.HotKeyHandleType)
            {
                case GameHotKeyReceiverTypes.Pressed://hotkey press.
                    SendPressHandle(task.KeyCode);
                    break;
                case GameHotKeyReceiverTypes.Released://hotkey release.
                    SendReleaseHandle(task.KeyCode);
                    break;
            }
        }

        /// <summary>
        /// Empties both lists without calling hotkeyRemove for keys still recorded as held.
        /// </summary>
        public void Dispose()
        {
            _sendKeyList?.Clear();
            _forwardedKeyList?.Clear();
        }
    }
}
