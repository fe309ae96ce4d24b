/*
 * A small tip window tied to a GameHotKeyDragDlg. The window is owned by and centred on that
 * dialog, and it stays off the taskbar. Ticking or unticking its "never notify" box saves the
 * box's state through the dialog's main form settings. The close and hide buttons only hide the
 * window, so the same instance can be shown again. The link opens a course page in the current
 * site language, and dragging the grid moves the window.
 */
using System.Windows;
using System.Windows.Input;

using EvlaZo.BaseWindow;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// GameSmartKeyNotVipTip.xaml 的交互逻辑
    /// </summary>
    public partial class GameSmartKeyNotVipTip : SimpleBaseWindow
    {
        /// <summary>
        /// The owning dialog is kept so the checkbox handlers can reach the main form's
        /// MobileSettingValue.
        /// </summary>
        GameHotKeyDragDlg dragDlg;

        public GameSmartKeyNotVipTip(GameHotKeyDragDlg parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            dragDlg = parentWnd;
            ShowInTaskbar = false;
            // Setting Owner is what lets CenterOwner place the window over the dialog. It also
            // keeps the window above the dialog.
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
            doSigmaInputMethod(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doSigmaInputMethod(false);
        }

        private void doSigmaInputMethod(bool flag)
        {
            // The checked state is passed straight through: checked saves true and unchecked saves
            // false.
            dragDlg.getMainForm().MobileSettingValue.saveTipForSmartUse(flag);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window is hidden rather than closed because a closed WPF window cannot be shown
            // again.
            HideWnd();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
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

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The language flag fills the placeholder in the URL format. Any failure to start
                // the browser is swallowed by the empty catch.
                System.Diagnostics.Process.Start(string.Format(GameHotkeyConstant.SMART_KEY_COURSE_URL, LanguageUtil.getLangFlagForOfficialWeb()));
            }
            catch (System.Exception)
            {
            }
        }
    }
}
