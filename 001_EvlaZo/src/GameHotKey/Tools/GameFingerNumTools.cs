/*
 * Hands out small whole-number channels to key codes and keeps the key-to-channel map in
 * KeyFingerNumCache. GetFingerNum reuses a key's existing channel or assigns the lowest unused
 * one. The Remove methods free a channel by key or by number so it can be handed out again. The
 * lookups translate in either direction, and every method except Clear and Dispose holds _lock, so
 * locked assignments and searches do not interleave across threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Tools
{
    /// <summary>
    /// 游戏按键通道数管理工具
    /// </summary>
    public class GameFingerNumTools : IDisposable
    {

        #region Property

        /// <summary>
        /// 线程锁
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 键码，通道数（通道数供GameControl使用）
        /// </summary>
        public ConcurrentDictionary<string,int> KeyFingerNumCache { get; set; } = new ConcurrentDictionary<string, int>();
        #endregion

        #region Ctor

        public GameFingerNumTools()
        {
            
        }

        #endregion

        #region Public Func

        /// <summary>
        /// 获得一个唯一通道数
        /// </summary>
        /// <returns></returns>
        public int? GetFingerNum(string keyCode)
        {
            lock (_lock)
            {
                int num = 0;
                // A key that already has a channel gets the same one back; on a miss TryGetValue
                // leaves num at 0, so the search starts from 0.
                if (!KeyFingerNumCache.TryGetValue(keyCode, out num))
                {
                    // Example: with channels 0 and 2 taken, 0 is in use, 1 is free, so the key
                    // gets 1. Once num passes FLAG_FOR_NUMBER_MAX the method returns null and adds
                    // nothing.
                    while (true)
                    {
                        if (!KeyFingerNumCache.Values.Contains(num))
                        {
                            KeyFingerNumCache.TryAdd(keyCode, num);
                            break;
                        }
                        num++;
                        if (num > GameHotkeyConstant.FLAG_FOR_NUMBER_MAX) return null;
                    }
                }
                return num;
            }
        }

        public void RemoveFingerByKey(string keyCode)
        {
            lock (_lock)
            {
                if (KeyFingerNumCache.ContainsKey(keyCode))
                {
                    KeyFingerNumCache.TryRemove(keyCode, out _);
                }
            }
        }

        public void RemoveFingerByNum(int num)
        {
            lock (_lock)
            {
                if (KeyFingerNumCache != null)
                {
                    // If several keys share the number, only the first one found is removed; an
                    // unused number gives a null key and nothing is removed.
                    var keyvalue = KeyFingerNumCache.FirstOrDefault(x => x.Value == num).Key;
                    if (!string.IsNullOrEmpty(keyvalue))
                    {
                        KeyFingerNumCache.TryRemove(keyvalue, out _);
                    }
                }
            }
        }

        /// <summary>
        /// 检查通道数是否合法
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="curNum"></param>
        /// <returns></returns>
        public bool CheckFingerNumLegal(string keyCode, int curNum)
        {
            lock (_lock)
            {
                // True only when the key is present and mapped to exactly curNum; an unknown key
                // gives false.
                if (KeyFingerNumCache.ContainsKey(keyCode))
                {
                    int num = KeyFingerNumCache[keyCode];
                    if (num == curNum)
                        return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// 根据通道号获得热键
        /// </summary>
        /// <param name="fingerNum"></param>
        /// <returns></returns>
        public string GetKeyCodeByFingerNum(int fingerNum)
        {
            lock (_lock)
            {
                if (KeyFingerNumCache != null && KeyFingerNumCache.Count > 0)
                {
                    var keyDic = KeyFingerNumCache.FirstOrDefault(x => x.Value == fingerNum);
                    // A real entry never equals the default pair because dictionary keys cannot be
                    // null, so this separates a match from no match; no match returns an empty
                    // string.
                    if (!keyDic.Equals(default(KeyValuePair<string, int>)))
                    {
                        return keyDic.Key;
                    }
                }
                return string.Empty;
            }                
        }

        public int? GetFingerNumByKeyCode(string keyCode)
        {
            lock (_lock)
            {
                if (KeyFingerNumCache != null && KeyFingerNumCache.Count > 0)
                {
                    var keyDic = KeyFingerNumCache.FirstOrDefault(x => x.Key.Equals(keyCode));
                    if (!keyDic.Equals(default(KeyValuePair<string, int>)))
                    {
                        return keyDic.Value;
                    }
                }
                // Null when the key has no channel, which keeps "not mapped" distinct from channel
                // 0.
                return default(int?);
            }
                
        }

        #endregion

        #region Dispose

        public void Clear()
        {
            // Removes every mapping, so the next GetFingerNum search finds 0 free again.
            KeyFingerNumCache?.Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        #endregion
        
    }
}
