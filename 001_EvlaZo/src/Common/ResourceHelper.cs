using EvlaZo.Helper;

namespace EvlaZo.Common
{
    /// <summary>
    /// The language text of a key, as CommonHelper.GetLanguageStr gives it.
    /// </summary>
    public class ResourceHelper
    {
        public static string GetString(string key)
        {
            return CommonHelper.GetLanguageStr(key);
        }
    }
}
