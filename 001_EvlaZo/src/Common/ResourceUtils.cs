using EvlaZo.Helper;

namespace EvlaZo.Common
{
    /// <summary>
    /// The language text of a key, as CommonHelper.GetLanguageStr gives it.
    /// </summary>
    public class ResourceUtils
    {
        public static string getString(string key)
        {
            return CommonHelper.GetLanguageStr(key);
        }
    }
}
