using EvlaZo.Main.Tips;

namespace EvlaZo.Common
{
    public partial class Md5Helper
    {
        /// <summary>
        /// The FIPS tip shown when MD5 fails; the main window keeps it placed over itself. A nested
        /// class holds it, so Md5Helper's own fields name no WPF type and its MD5 part loads where
        /// WPF is absent.
        /// </summary>
        public static MD5ErrorFixWnd fixWnd { get => FixTip.Wnd; set => FixTip.Wnd = value; }

        private static class FixTip
        {
            public static MD5ErrorFixWnd Wnd;
        }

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
