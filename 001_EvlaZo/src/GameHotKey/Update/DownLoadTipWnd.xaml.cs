/*
 * Code-behind for the update prompt shown for one device serial and package. The never-notify
 * checkbox writes its state to the same global setting key that AppUpdataTime.IsPop reads, so
 * ticking it stops DeviceCurApk.canSend from allowing later prompts for that pair. Every button
 * only hides the window.
 */
namespace EvlaZo.GameHotKey.Update
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using EvlaZo.Common;
    using EvlaZo.Helper;
    using EvlaZo.BaseWindow;
  

    /// <summary>
    /// 应用更新提示窗口
    /// </summary>
    public partial class DownLoadTipWnd : SimpleBaseWindow
    {
        String serial;
        String packName;
        bool isShowCancelBtn = true;
        private DevicesMainWindow mainForm = null;

        public DownLoadTipWnd(DevicesMainWindow mainForm, string serial, string packName, bool isShowCancelBtn) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.serial = serial;
            this.packName = packName;
            this.isShowCancelBtn = isShowCancelBtn;
            this.ShowInTaskbar = false;

            InitializeComponent();

            // The drag dialog owns the prompt while it is visible, and the main window owns it in
            // every other case; an owned window stays above its owner.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible) {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null) {
                this.Owner = mainForm;
            }
            else {
                this.Owner = mainForm;
            }

            // CenterOwner is used only while the owner is on screen; with the main window
            // minimized, for example, the prompt opens in the middle of the screen.
            if(!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized) {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

        }

        public void ShowWnd()
        {
            this.Show();
            // Focus returns to the main window right after showing, so the prompt does not keep
            // keyboard focus.
            this.mainForm.Focus();
        }

        public void HideWnd()
        {
            Hide();
        }

        //已经不再提醒点击之后所有更新窗口都不弹出
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
           
            this.doSigmaInputMethod(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            this.doSigmaInputMethod(false);
        }

        private void doSigmaInputMethod(bool flag)
        {
            // Checked saves true and unchecked saves false; the key joins a fixed prefix, the
            // serial and the package with '|', so serial A1 and package p.q give
            // DOWNLOADISPROMPTVERSION|A1|p.q.
            GlobalSettingValue.getInstance().saveSettingValue("DOWNLOADISPROMPTVERSION" + "|" + serial + "|" + packName, flag);
        }

       private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();

        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            HideWnd();
        }

        /// <summary>
        /// Removes the checkbox and its divider from the grid instead of only hiding them, then
        /// sets fixed margins for the label and button grids.
        /// </summary>
        public void HideNeverNotifyCheckbox()
        {
            neverNotify.Visibility = Visibility.Hidden;
            splitLine.Visibility = Visibility.Hidden;
            showGrid.Children.Remove(splitLine);
            showGrid.Children.Remove(neverNotify);

            labelGrid.Margin = new Thickness(30, 35, 30, 50);
            btnGrid.Margin = new Thickness(0,0,0,0);
        }

        //窗口移动
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
