/*
 * Shows a confirmation window for files dropped onto the connected device before anything is sent.
 * The window takes two lists, listFiles and listApks. It picks its owner and where it opens from
 * whichever of mainForm's game hot-key windows is visible. ShowWnd displays it only when mainForm
 * reports a connected device, and before that it applies the checkbox layout and binds every path
 * to the list. OK hides the window and passes both lists, plus the auto-install choice, to
 * mainForm.PublishTransferTask with WindowFileTransferHelper.Send_File_To_Device. The checkbox
 * handlers keep the auto-install flag and save the per-device never-notify setting.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EvlaZo.BaseWindow;
using EvlaZo.Helper;

namespace EvlaZo.Main.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileToDeviceWnd.xaml
    /// </summary>
    public partial class FileToDeviceWnd : SimpleBaseWindow
    {
        private bool _Show_Apk_Install_Checkbox = false;
        /// <summary>
        /// Starts as true, so confirming without touching the ApkAutoInstall checkbox still asks
        /// for auto-install. Only the two checkbox handlers change it.
        /// </summary>
        private bool _Install_Apk_Auto = true;
        private List<string> listFiles = null;
        private List<string> listApks = null;
        private DevicesMainWindow mainForm = null;

        public FileToDeviceWnd(DevicesMainWindow mainForm, List<string> listFiles, List<string> listApks,bool _Show_Apk_Install_Checkbox) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.listFiles = listFiles;
            this.listApks = listApks;
            this._Show_Apk_Install_Checkbox = _Show_Apk_Install_Checkbox;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            // The constructor sets the fields first and then builds the XAML elements.
            // Update_Show_Text at the end needs both: it reads the lists and writes to ShowText,
            // which exists only after InitializeComponent.
            InitializeComponent();

            // The drag dialog is checked first and becomes the owner when it is visible. In every
            // other case mainForm becomes the owner.
            if (mainForm.getGameHotKeyDragDlg() != null && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = mainForm;
            }
            else
            {
                if (mainForm.IsDeviceConnected())
                    this.Topmost = true;
                this.Owner = mainForm;
            }

            // Every branch above sets Owner, so it is never null here. The window centers on the
            // screen when the owner is hidden or the main window is minimized, because centering
            // on an invisible owner would place it out of view.
            if (!Owner.IsVisible || mainForm.WindowState == System.Windows.WindowState.Minimized)
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            else
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            Update_Show_Text();
        }

        /// <summary>
        /// 更新显示文字
        /// </summary>
        public void Update_Show_Text()
        {
            // Chooses the prompt from which lists are non-empty. Both non-empty gives notice.3,
            // only listApks gives notice.2, and anything else gives notice.1. For example, 2 files
            // and 0 apks gives notice.1, and so does the case where both lists are null.
            if (listFiles != null && listFiles.Count > 0 && listApks != null && listApks.Count > 0)
                this.ShowText.Text = CommonHelper.GetLanguageStr("tg.file.drop.notice.3");
            else if (listApks != null && listApks.Count > 0)
                this.ShowText.Text = CommonHelper.GetLanguageStr("tg.file.drop.notice.2");
            else
                this.ShowText.Text = CommonHelper.GetLanguageStr("tg.file.drop.notice.1");
        }

        /// <summary>
        /// Wraps each path in an object with a FullPath property so that the list's items have a
        /// property to bind to.
        /// </summary>
        public class FileInfo
        {
            public string FullPath { get; set; }
        }

        //初始化拖入文件显示
        private void InitShowDatum()
        {
            // Plain files come first, then the apks, in list order. Duplicate paths are kept. With
            // null or empty lists the result is an empty list, and the control is still rebound to
            // it.
            var _showDatum = new List<FileInfo>();
            if (listFiles != null && listFiles.Count > 0)
            {
                foreach (var item in listFiles)
                {
                    _showDatum.Add(new FileInfo() { FullPath = item });
                }

            }
            if (listApks != null && listApks.Count > 0)
            {
                foreach (var item in listApks)
                {
                    _showDatum.Add(new FileInfo() { FullPath = item });
                }
            }
            _dataBox.ItemsSource = _showDatum;
        }

        public void CheckWndSize()
        {
            // Only a true flag changes the layout: it shows ApkAutoInstall and collapses
            // GridBottom. A false flag leaves the XAML defaults, and nothing here reverses an
            // earlier change.
            if (_Show_Apk_Install_Checkbox)
            {
                ApkAutoInstall.Visibility = Visibility.Visible;
                GridBottom.Visibility = Visibility.Collapsed;
            }
        }

        public void ShowWnd()
        {
            // Any exception while preparing or showing the window is swallowed. When no device is
            // connected, the window simply stays hidden.
            try
            {
                if (mainForm.IsDeviceConnected())
                {
                    CheckWndSize();
                    InitShowDatum();
                    Show();
                    _dataBox.Focus();
                }
            }
            catch (Exception)
            {
            }

        }

        public void CloseWnd()
        {
            // Hides instead of closing, so the same instance can be shown again through ShowWnd.
            Hide();
        }
        private void NeverNotify_Checked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(true);
        }

        private void NeverNotify_Unchecked(object sender, RoutedEventArgs e)
        {
            doNeverNotify(false);
        }

        private void doNeverNotify(bool flag)
        {
            // The setting is saved only while a device is connected. The serial comes through
            // null-conditional access, so it can reach saveCopyOrInstallFileTip as null.
            if (mainForm.IsDeviceConnected())
            {
                EvlaZo.Common.GlobalSettingValue.getInstance().saveCopyOrInstallFileTip(mainForm?.DevViewModel?.DevModel?.DevSerial, flag);
            }
        }

        private void ApkAutoInstall_Checked(object sender, RoutedEventArgs e)
        {
            _Install_Apk_Auto = true;
        }

        private void ApkAutoInstall_Unchecked(object sender, RoutedEventArgs e)
        {
            _Install_Apk_Auto = false;
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hides the window first, then publishes the task with the same lists the window was
            // built from and the current auto-install flag.
            CloseWnd();
            mainForm.PublishTransferTask(WindowFileTransferHelper.Send_File_To_Device, mainForm, listFiles, listApks, _Install_Apk_Auto);
        }

        private void HideWnd_Click(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by its grid. WPF allows DragMove only while
            // the left mouse button is held down.
            DragMove();
        }
    }
}
