/*
 * A tip window owned by a GameHotKeyDragDlg, centred on it and kept off the taskbar. It has the
 * same behaviour as the non-member variant. The "never notify" checkbox writes its state to the
 * main form's saveTipForSmartUse setting. Both close buttons only hide the window, so ShowWnd can
 * reuse it. The link launches the course URL for the current language, and a mouse down on the
 * grid drags the window.
 */
using System.Windows;
using System.Windows.Input;

using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// GameSmartKeyVipTip.xaml 的交互逻辑
    /// </summary>
    public partial class GameSmartKeyVipTip : SimpleBaseWindow
    {
        /// <summary>
        /// This is the parent dialog, used to reach the main form's settings.
        /// </summary>
        GameHotKeyDragDlg dragDlg;

        public GameSmartKeyVipTip(GameHotKeyDragDlg parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            dragDlg = parentWnd;
            ShowInTaskbar = false;
            this.Owner = parentWnd;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void HideWnd()
        {
            this.Hide();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doSmartTip(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doSmartTip(false);
        }

        private void doSmartTip(bool flag)
        {
            // Checked writes true and unchecked writes false. This is the same setting the other
            // tip window writes.
            dragDlg.getMainForm().MobileSettingValue.saveTipForSmartUse(flag);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window is only hidden, so the instance survives for later ShowWnd calls.
            HideWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from launching the page are caught and ignored, and the window stays
                // open.
                System.Diagnostics.Process.Start(string.Format(GameHotkeyConstant.SMART_KEY_COURSE_URL, LanguageUtil.getLangFlagForOfficialWeb()));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 鼠标拖航控制界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
