/*
 * Serializes a map of hot-key categories into one URL-encoded string. Each recognised key becomes
 * a segment KEY=payload|, appended in the map's enumeration order, since nothing here sorts the
 * keys; unrecognised keys are dropped. For list-style categories, only a fixed number of leading
 * comma fields is kept from each ';'-separated entry. Three categories hold Base64 compressed
 * text, which is decoded and decompressed through HotKeyDataCompressTools. Two are copied as they
 * are. The one shared instance comes from Instance, which creates it lazily under a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Tools;

namespace EvlaZo.GameHotKey.Controller
{
    public class MobileShowHotKeySingleton
    {
        private static readonly object LockHelper = new object();

        private static MobileShowHotKeySingleton _instance;

        public static MobileShowHotKeySingleton Instance
        {
            get
            {
                // This fast path skips the lock once the instance exists. Inside the lock, the ??
                // check makes concurrent first callers share one object instead of each building
                // their own.
                if (_instance != null) return _instance;
                lock (LockHelper)
                {
                    _instance = _instance ?? new MobileShowHotKeySingleton();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Closes each segment, after its payload.
        /// </summary>
        private char SEP2 = '|';

        /// <summary>
        /// Sits between a category key and its payload.
        /// </summary>
        private char SEP3 = '=';

        /// <summary>
        /// Splits a stored value into entries. The entries are written back with a literal ';', not
        /// with this array.
        /// </summary>
        private char[] SEP = new char[] { ';' };

        public MobileShowHotKeySingleton()
        {
        }

        /// <summary>
        /// The local result only holds the Base64 text of the current compressed entry. The value
        /// the method returns is the URL-encoded content of the builder.
        /// </summary>
        public string MobileHotKeyCoverter(ConcurrentDictionary<string, object> map, GameHotKeyShowHandler handler)
        {
            // 完整的编码流程
            string result = null;
            StringBuilder sb = new StringBuilder();

            foreach (var item in map)
            {
                switch (item.Key)
                {
                    case "DEFAULT":
                    case "CUSTOM_SLIDE":
                    case "DIRECTION":
                    case "AIM":
                    case "SLIDE":
                    case "SLIDE_PERSPECTIVEL":
                    case "MACRO":
                    case "CONTINUOUS_CLICK":
                    case "VIEWING_ANGLE":
                    case "RIGHT_MOUSE_CLICK_MOVE":
                    case "SMART_CASTING":
                    case "CANCEL_SMART_CASTING":
                    case "MOUSE_INCREMENTAL":
                        sb.Append(item.Key).Append(SEP3);
                        // Example: "a,b,c,d,e,f,g,h,i,j;k,l" becomes
                        // "DIRECTION=a,b,c,d,e,f,g,h;k,l;|". Entries with 8 or fewer fields are
                        // kept whole. An empty value still writes "KEY=|".
                        var strMap = item.Value.ToString().Split(SEP, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var i in strMap)
                        {
                            // 移除 flag
                            var strChangeMap = i.Split(',').Take(8);
                            var joinResult = string.Join(",", strChangeMap);
                            sb.Append(joinResult).Append(";");
                        }
                        sb.Append(SEP2);
                        break;
                    case "FIRE":
                        sb.Append(item.Key).Append(SEP3);
                        var multipleStrMap = item.Value.ToString().Split(SEP, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var i in multipleStrMap)
                        {
                            // Same trimming as above, but FIRE keeps six fields of each entry.
                            var multipleSplit = i.Split(',').Take(6); // 移除 flag
                            var joinResult = string.Join(",", multipleSplit);
                            sb.Append(joinResult).Append(";");
                        }
                        sb.Append(SEP2);
                        break;
                    case "SLIDE_ATTACK":
                    case "ROULETTE_SELECTION":
                    case "PINCH_ZOOM":
                        // The value must be a string; null or any other type writes no segment for
                        // this key. Convert.FromBase64String throws FormatException on malformed
                        // Base64, and that ends the whole conversion.
                        if (item.Value != null && (result = (item.Value as string)) != null)
                        {
                            byte[] compressData = Convert.FromBase64String(result);
                            string str = HotKeyDataCompressTools.DecompressString(compressData);
                            // The decompressed text is written as it is, with no per-entry field
                            // trimming.
                            sb.Append(item.Key).Append(SEP3).Append(str).Append(SEP2);
                        }
                        break;
                    case "VIRAIM":
                        sb.Append(item.Key).Append(SEP3);
                        var viraimStrMap = item.Value.ToString().Split(SEP, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var i in viraimStrMap)
                        {
                            // 移除按下时间，弹起时间，移动曲线  flag
                            var strChangeMap = i.Split(',').Take(9);
                            var joinResult = string.Join(",", strChangeMap);
                            sb.Append(joinResult).Append(";");
                        }
                        sb.Append(SEP2);
                        break;
                    case "HOTKEY_PANEL_SIZE":  // 注意，增删value要同操于MobileHotKeyModel/MobileHotKeyContainer
                    case "RESOLUTION":
                        // StringBuilder.Append(object) writes the value's ToString form, and a
                        // null value writes nothing after '='.
                        sb.Append(item.Key).Append(SEP3).Append(item.Value).Append(SEP2);
                        break;
                    // Keys outside the cases above leave no trace in the output.
                    default:
                        break;
                }
            }
            return AppCenterConstant.UrlEncode(sb.ToString(), Encoding.UTF8);
        }

    }
}
