using System.IO;
using OpenCvSharp;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Smartkeys
{
    /// <summary>
    /// Names of the smart key package of a game (in the smart key folder of its package name and
    /// resolution) and the image matching they use.
    /// </summary>
    public class SmartMatchConstant
    {
        /// <summary>
        /// The smart key settings file ("Skeys" file), with the package version.
        /// </summary>
        public static string keyFileNmae = "skeys" + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

        /// <summary>
        /// The smart key macros and smart wheel settings (JSON).
        /// </summary>
        public static string macroSmartKeys = "macroSmartKeys.json";

        /// <summary>
        /// The smart wheel list in the JSON settings.
        /// </summary>
        public static string SMART_WHEEL_CONFIG_FILE = "smartWheellList";

        public static string appKeyScriptVersion = "appKeyScriptVersion";

        public const int INVALID_VERSION = -1;

        public static TemplateMatchModes SMART_MATCH_METHOD = TemplateMatchModes.CCoeffNormed;

        /// <summary>
        /// Folder of the cut images, followed by the package name and resolution.
        /// </summary>
        public static string SMART_MATCH_FIND_IMAGE_SOURCE = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar;

        public static string SMART_MATCH_FIND_IMAGE_SUFFIX = ".png";
    }
}
