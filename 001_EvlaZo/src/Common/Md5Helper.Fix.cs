using EvlaZo.Main.Tips;

namespace EvlaZo.Common
{
    public partial class Md5Helper
    {
        /// <summary>
        /// The FIPS tip shown when MD5 fails; the main window keeps it placed over itself.
        /// </summary>
        public static MD5ErrorFixWnd fixWnd;

        /// <summary>
        /// Checks MD5 and, when the system refuses it, shows the FIPS tip over mainWindow.
        /// </summary>
        public static bool CheckMD5Effectiveness(DevicesMainWindow mainWindow)
        {
            if (IsMD5Available())
            {
                return true;
            }
            if (mainWindow != null && (fixWnd == null || !fixWnd.IsLoaded))
            {
                fixWnd = new MD5ErrorFixWnd(mainWindow);
                fixWnd.ShowWnd();
            }
            return false;
        }
    }
}
