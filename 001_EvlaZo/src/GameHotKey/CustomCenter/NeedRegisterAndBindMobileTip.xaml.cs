/*
 * Tip window asking the user to register and bind before sharing keys. Its button closes the
 * hot-key drag dialog, opens the game center and starts the login flow in the game center's web
 * browser. The message is picked when the window loads, from one of two language keys depending on
 * Constants.International.
 */
using System.Windows;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// NeedRegisterAndBindMobileTip.xaml 的交互逻辑
    /// </summary>
    public partial class NeedRegisterAndBindMobileTip : SimpleBaseWindow
    {
        private GameHotKeyDragDlg dragDlg = null;
        public NeedRegisterAndBindMobileTip(GameHotKeyDragDlg parentWnd) : base(parentWnd)
        {
            InitializeComponent();

            this.dragDlg = parentWnd;
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void NeedRegisterAndBindMobileTip_Loaded(object sender, RoutedEventArgs e)
        {
            // International builds get the register-and-bind text and all other builds get the
            // register-mobile-bind text. Either way the label's text from the XAML is replaced.
            if (Constants.International)
            {
                showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.check.register.bind.tip");
            }
            else
            {
                showLabel.Text = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.check.register.mobile.bind.tip");
            }
        }

        private void BindBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
            // This follows the same sequence as the mobile-bind tip, with NeedForceClose set
            // before toolForClose. It ends with CallJsByUserLogin instead of the mobile-binding
            // call.
            this.dragDlg.NeedForceClose = true;
            this.dragDlg.getMainForm().getGameHotKeyDragDlg().toolForClose();
            this.dragDlg.getMainForm().openGameCenter(false);
            AppCenterWebBrowser.Instance.CallJsByUserLogin();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
