/*
 * Owned tip shown when a share goes over a limit. It writes the limit count into a named run of
 * its label, can be silenced through a never-notify checkbox, and links to the user's shares in
 * the game center. The constructor fills in the count right after InitializeComponent, once the
 * label's inlines exist. ShowWnd and the checkbox both use the MobileSettingValue
 * share-key-success tip setting, so one switch silences both this tip and ShareKeySuccessTip.
 */
using HandyControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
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
    /// ShareKeyExceedLimitTip.xaml 的交互逻辑
    /// </summary>
    public partial class ShareKeyExceedLimitTip : SimpleBaseWindow
    {
        private GameHotKeyDragDlg dragDlg = null;
        public ShareKeyExceedLimitTip(ShareKeyWnd parentWnd, int limitCount) : base(parentWnd)
        {
            InitializeComponent();

            this.dragDlg = parentWnd.DragDlg;
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            this.UpdateShowLimitCount(limitCount);
        }

        public void ShowWnd()
        {
            // When the stored flag is true the call does nothing, and the caller gets no sign of
            // whether the window appeared.
            bool flag = this.dragDlg.getMainForm().MobileSettingValue.getTipForShareKeySuccess();
            if (!flag)
            {
                this.Show();
            }
        }

        public void CloseWnd()
        {
            this.Close();
        }

        /// <summary>
        /// The never-notify CheckBox writes the same setting as the success tip.
        /// </summary>
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            this.doShareKeySuccessTipMethod(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            this.doShareKeySuccessTipMethod(false);
        }

        /// <summary>
        /// The choice is saved on every check change, not when the window closes.
        /// </summary>
        private void doShareKeySuccessTipMethod(bool flag)
        {
            this.dragDlg.getMainForm().MobileSettingValue.saveTipForShareKeySuccess(flag);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void ShareKeyExceedLimitTip_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Walks the label's inlines and replaces the text of the run named RunLabel2 with the
        /// count. For example, a limitCount of 3 gives "3". Runs with no name or with other names
        /// keep their XAML text. Any exception in the walk, including one from an inline that is
        /// not a Run, is caught and ignored, so the label stays as it is from that point on.
        /// </summary>
        private void UpdateShowLimitCount(int limitCount)
        {
            try
            {
                var inlineEnumerator = this.showLabel.Inlines.GetEnumerator();
                Run run = null;
                while (inlineEnumerator.MoveNext())
                {
                    run = (Run)inlineEnumerator.Current;
                    if (!StringHelper.IsNullOrEmpty(run.Name))
                    {
                        switch (run.Name)
                        {
                            case "RunLabel2":
                                if (LanguageUtil.isChinese())
                                {
                                    run.Text = limitCount.ToString() + "";
                                }
                                else
                                {
                                    run.Text = limitCount.ToString() + "";
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void KnowBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void RedirectToMyShare(object sender, RoutedEventArgs e)
        {
            // NeedForceClose is set before toolForClose is called. The game center is then opened
            // and the my-share JavaScript call is sent.
            this.dragDlg.NeedForceClose = true;
            this.dragDlg.getMainForm().getGameHotKeyDragDlg().toolForClose();
            this.dragDlg.getMainForm().openGameCenter(false);
            AppCenterWebBrowser.Instance.CallJsByMyShare();
        }
        
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
