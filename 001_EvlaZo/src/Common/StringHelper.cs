using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace EvlaZo.Common
{
    /// <summary>
    /// Parsing and comparison helpers for the text the program stores and receives (setting values,
    /// comma-separated key entries, JSON fields). Numbers are read with the invariant culture, so
    /// "0.75" means the same on every system; the parse methods never throw and give their default
    /// on null, empty or malformed input.
    /// </summary>
    public static class StringHelper
    {
        private static readonly Regex UnicodeEscape = new Regex(@"\\u([0-9a-fA-F]{4})");

        /// <summary>
        /// True for null and for a value whose text is empty (a JSON null reads as empty).
        /// </summary>
        public static bool IsNullOrEmpty<T>(T obj)
        {
            return obj == null || string.IsNullOrEmpty(obj.ToString());
        }

        /// <summary>
        /// Whole number in the text (surrounding blanks allowed), else defaultValue.
        /// </summary>
        public static int ParseInt(this object obj, int defaultValue = 0)
        {
            if (obj != null && int.TryParse(obj.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// Like ParseInt, but a decimal text is rounded to the nearest whole number as
        /// Convert.ToInt32 does ("12.6" gives 13); 0 when the text holds no number.
        /// </summary>
        public static int ConvertToInt(this object obj)
        {
            if (obj == null)
            {
                return 0;
            }
            string text = obj.ToString().Trim();
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                && value >= int.MinValue && value <= int.MaxValue)
            {
                return Convert.ToInt32(value);
            }
            return 0;
        }

        public static double ParseDouble(object obj, double defaultValue = 0)
        {
            if (obj != null && double.TryParse(obj.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// The number in the value as a float, 0 when there is none (callers treat 0 as unset).
        /// </summary>
        public static float ObjectToFloat(this object obj)
        {
            if (obj != null && float.TryParse(obj.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
            {
                return result;
            }
            return 0f;
        }

        /// <summary>
        /// "true"/"false" in any case, else defaultValue.
        /// </summary>
        public static bool ParseBool(object obj, bool defaultValue = false)
        {
            if (obj != null && bool.TryParse(obj.ToString().Trim(), out bool result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// As ParseBool, but null when the text is no boolean, so the caller can tell "not given".
        /// </summary>
        public static bool? ParseBoolEmpty(object obj)
        {
            if (obj != null && bool.TryParse(obj.ToString().Trim(), out bool result))
            {
                return result;
            }
            return null;
        }

        public static bool EqualsIgnoreCase(this string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool Contains(string source, string value, StringComparison comparison)
        {
            if (source == null || value == null)
            {
                return false;
            }
            return source.IndexOf(value, comparison) >= 0;
        }

        /// <summary>
        /// Turns each \uXXXX escape back into its character; other text is kept as it is.
        /// </summary>
        public static string UnicodeToString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str ?? string.Empty;
            }
            return UnicodeEscape.Replace(str, m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>
        /// Masks the middle third of a text for display (an account "13812345678" shows as
        /// "138*****678"); a text of one or two characters keeps only its first one.
        /// </summary>
        public static string StringToAsterisk(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str ?? string.Empty;
            }
            if (str.Length <= 2)
            {
                return str.Substring(0, 1) + new string('*', str.Length - 1);
            }
            int keep = Math.Max(1, str.Length / 3);
            StringBuilder sb = new StringBuilder(str.Substring(0, keep));
            sb.Append('*', str.Length - 2 * keep);
            sb.Append(str.Substring(str.Length - keep));
            return sb.ToString();
        }
    }
}
