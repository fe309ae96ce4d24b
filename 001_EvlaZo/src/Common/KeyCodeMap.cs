using System;
using System.Collections.Generic;
using System.Linq;

namespace EvlaZo.Common
{
    /// <summary>
    /// Maps a PC key code to the name the key editor shows and back. Keyboard keys use the Windows
    /// virtual-key codes (the codes raw input and KeyInterop.VirtualKeyFromKey give, with Shift,
    /// Ctrl and Alt as the generic 16, 17 and 18); mouse buttons, wheel and side buttons use the
    /// negative GameHotkeyConstant.CUSTOM_MOUSE_* codes. An unknown code has no name (null) and an
    /// unknown name has code -1. Names match without regard to case.
    /// </summary>
    public class KeyCodeMap
    {
        private const int MOUSE_LEFT = -111;
        private const int MOUSE_MIDDLE = -222;
        private const int MOUSE_RIGHT = -333;
        private const int MOUSE_WHEEL_UP = -123;
        private const int MOUSE_WHEEL_DOWN = -234;
        /// <summary>Side buttons run from -334 (Side1) to -345 (Side12).</summary>
        private const int MOUSE_SIDE_FIRST = -334;
        private const int MOUSE_SIDE_COUNT = 12;

        /// <summary>Mouse buttons are shown in the user's language; these are the text keys.</summary>
        private static readonly Dictionary<int, string> MouseLanguageKeys = new Dictionary<int, string>
        {
            { MOUSE_LEFT, "tg.game.control.mouse.left" },
            { MOUSE_MIDDLE, "tg.game.control.mouse.middle" },
            { MOUSE_RIGHT, "tg.game.control.mouse.right" },
        };

        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();

        private static readonly Dictionary<string, int> Codes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        static KeyCodeMap()
        {
            Add(0x08, "Backspace");
            Add(0x09, "Tab");
            Add(0x0D, "Enter");
            Add(0x10, "Shift");
            Add(0x11, "Ctrl");
            Add(0x12, "Alt");
            Add(0x13, "Pause");
            Add(0x14, "Caps Lock");
            Add(0x1B, "Esc");
            Add(0x20, "Space");
            Add(0x21, "Page Up");
            Add(0x22, "Page Down");
            Add(0x23, "End");
            Add(0x24, "Home");
            Add(0x25, "←");
            Add(0x26, "↑");
            Add(0x27, "→");
            Add(0x28, "↓");
            Add(0x2C, "Print Screen");
            Add(0x2D, "Insert");
            Add(0x2E, "Delete");
            for (int i = 0; i <= 9; i++)
            {
                Add(0x30 + i, i.ToString());
                Add(0x60 + i, "Num " + i);
            }
            for (char c = 'A'; c <= 'Z'; c++)
            {
                Add(c, c.ToString());
            }
            // No name holds "+", which separates the two keys of a combination.
            Add(0x6A, "Num *");
            Add(0x6B, "Num Plus");
            Add(0x6D, "Num -");
            Add(0x6E, "Num .");
            Add(0x6F, "Num /");
            for (int i = 1; i <= 12; i++)
            {
                Add(0x6F + i, "F" + i);
            }
            Add(0x90, "Num Lock");
            Add(0x91, "Scroll Lock");
            Add(0xBA, ";");
            Add(0xBB, "=");
            Add(0xBC, ",");
            Add(0xBD, "-");
            Add(0xBE, ".");
            Add(0xBF, "/");
            Add(0xC0, "~");
            Add(0xDB, "[");
            Add(0xDC, "\\");
            Add(0xDD, "]");
            Add(0xDE, "'");

            Add(MOUSE_WHEEL_UP, "Wheel Up");
            Add(MOUSE_WHEEL_DOWN, "Wheel Down");
            for (int i = 0; i < MOUSE_SIDE_COUNT; i++)
            {
                Add(MOUSE_SIDE_FIRST - i, "Side" + (i + 1));
            }
            // Names that macro scripts use for the mouse buttons.
            Codes["L&m"] = MOUSE_LEFT;
            Codes["M&m"] = MOUSE_MIDDLE;
            Codes["R&m"] = MOUSE_RIGHT;
        }

        private static void Add(int code, string name)
        {
            Names[code] = name;
            Codes[name] = code;
        }

        /// <summary>The name of a key code, or null when the code is no known key.</summary>
        public static string getKey(int keyCode)
        {
            if (MouseLanguageKeys.TryGetValue(keyCode, out string languageKey))
            {
                return LanguageText(languageKey);
            }
            return Names.TryGetValue(keyCode, out string name) ? name : null;
        }

        /// <summary>The code of a key name (or a mouse button's shown text), or -1 when unknown.</summary>
        public static int getKeyCode(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return -1;
            }
            key = key.Trim();
            if (Codes.TryGetValue(key, out int code))
            {
                return code;
            }
            foreach (KeyValuePair<int, string> mouse in MouseLanguageKeys)
            {
                if (key.Equals(LanguageText(mouse.Value)))
                {
                    return mouse.Key;
                }
            }
            return -1;
        }

        public static bool isValidKey(int keyCode)
        {
            return Names.ContainsKey(keyCode) || MouseLanguageKeys.ContainsKey(keyCode);
        }

        /// <summary>True when the value's text is a whole number (surrounding spaces allowed).</summary>
        public static bool isValidInteger(object value)
        {
            return value != null && int.TryParse(value.ToString().Trim(), out _);
        }

        /// <summary>
        /// Turns the text of a key input, a single name ("A") or a combination ("Ctrl + A"), into
        /// the codes stored for it: "65" or "17 + 65". An unknown name gives -1 in its place, and
        /// empty text gives an empty string.
        /// </summary>
        public static string GetMixKeyOrSingleKeyNum(string keyText)
        {
            if (string.IsNullOrWhiteSpace(keyText))
            {
                return string.Empty;
            }
            return string.Join(" + ", keyText.Split('+').Select(part => getKeyCode(part).ToString()));
        }

        /// <summary>
        /// The application's text for a language key, or the key itself without an application
        /// (or where WPF cannot load, as in tests).
        /// </summary>
        private static string LanguageText(string languageKey)
        {
            try
            {
                return ApplicationText(languageKey) ?? languageKey;
            }
            catch (Exception)
            {
                return languageKey;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ApplicationText(string languageKey)
        {
            return System.Windows.Application.Current?.TryFindResource(languageKey) as string;
        }
    }
}
