/*
 * Lists online hotkey scripts as radio rows and downloads the one the user picks. Each constructor
 * stores the main window and the update-dialog flag, sets the owner and placement, and then builds
 * the rows from the JSON array, choosing which rows start checked. The selection lives in
 * SelectRadio, which is set during loading and again by each row when its radio is checked. The
 * download button checks VIP access for the selected row, hides the window, and passes the row's
 * script, id, explanation and description to the game control mode, which saves the hotkey while a
 * device is connected.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// 游戏按键配置，：线上热键选取框
    /// </summary>
    public partial class GamehotkeyDownloadListSelectWnd : SimpleBaseWindow
    {
        /// <summary>
        /// Passed on unchanged to saveHotkeyToFile when a script is downloaded.
        /// </summary>
        private bool isShowUpdateDialog = false;
        public DevicesMainWindow MainForm { get => mainForm; set => mainForm = value; }
        public GamehotkeyDownloadListSelectRow SelectRadio
        {
            get => selectRadio;
            set
            {
                selectRadio = value;
            }
        }

        private DevicesMainWindow mainForm = null;
        private GamehotkeyDownloadListSelectRow selectRadio = null;

        public GamehotkeyDownloadListSelectWnd(GameHotKeyDragDlg dragDlg, JArray scripts, bool isShowUpdateDialog) : base(dragDlg)
        {
            this.mainForm = dragDlg.getMainForm();
            this.isShowUpdateDialog = isShowUpdateDialog;
            InitializeComponent();
            ShowInTaskbar = false;
            Owner = dragDlg;
            // With a drag dialog, the window always centers on it, without the visibility and
            // minimized checks of the other constructor.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            loadResult(scripts);
        }

        public GamehotkeyDownloadListSelectWnd(DevicesMainWindow mainForm, JArray scripts, bool isShowUpdateDialog) : base(mainForm)
        {
            this.MainForm = mainForm;
            this.isShowUpdateDialog = isShowUpdateDialog;
            InitializeComponent();
            ShowInTaskbar = false;
            if ((mainForm.getGameHotKeyDragDlg() != null) && mainForm.getGameHotKeyDragDlg().IsVisible)
            {
                Owner = mainForm.getGameHotKeyDragDlg();
            }
            else if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }
            else
            {
                Owner = mainForm;
            }
            if (!Owner.IsVisible || mainForm.WindowState == WindowState.Minimized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            loadResult(scripts);
        }

        private void loadResult(JArray scripts)
        {
            // Nothing is cleared unless the array holds at least one entry; otherwise showGrid is
            // emptied and refilled.
            if (!StringHelper.IsNullOrEmpty(scripts))
            {
                //绑定数据显示
                int total = scripts.Count;
                if (total > 0)
                {
                    showGrid.Children.Clear();

                    bool selectChecked = false;
                    bool isVipOne = TGWebUserHandler.Instance.isVipOne();
                    bool isVipUse = false;
                    for (int i = 0; i < total; i++)
                    {
                        try
                        {
                            JObject s = JObject.FromObject(scripts[i]);
                          
                            if (s == null)
                            {
                                continue;
                            }

                            // When isVipOne is true, only the row at index 0 starts checked.
                            if (isVipOne)
                            {
                                if (i == 0)
                                {
                                    selectChecked = true;
                                }
                                else
                                {
                                    selectChecked = false;
                                }
                            }
                            else
                            {
                                // isVipUse is not reset for each row, so if this read throws, the
                                // previous row's value is used.
                                try
                                {
                                    isVipUse = TGWebUserHandler.Instance.checkV(StringHelper.ParseInt(s.GetValue("isVip").ToString(), 0), false);
                                }
                                catch (Exception ex) { }

                                // Once a non-VIP row sets selectChecked, it stays true, so that
                                // row and every later row are created checked. Example: VIP, free,
                                // VIP gives false, true, true, and SelectRadio ends on the third
                                // row.
                                if (!selectChecked)
                                {
                                    if (isVipUse)
                                    {
                                        selectChecked = false;
                                    }
                                    else
                                    {
                                        selectChecked = true;
                                    }
                                }
                            }
                            

                            // The radio name carries the array index, for example keyRadio_2 for
                            // the third script.
                            GamehotkeyDownloadListSelectRow k_i = new GamehotkeyDownloadListSelectRow(this, "keyRadio_" + i, s, selectChecked);
                            if (selectChecked)
                            {
                                SelectRadio = k_i;
                            }
                            k_i.SetValue(Grid.ColumnProperty, 0);
                            // Each row goes into the grid row that matches its array index, so a
                            // skipped or failed entry leaves that index unused.
                            k_i.SetValue(Grid.RowProperty, i);
                            showGrid.Children.Add(k_i);
                            k_i = null;
                        }
                        catch (Exception e)
                        {
                            // A malformed entry is logged with the device serial, and the loop
                            // moves on to the next one.
                            Log.UserErr(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Format thre data error. " + e.ToString());
                        }
                       
                    }
                }
            }
        }

        /// <summary>
        /// 显示下载列表框
        /// </summary>
        /// <param name="isShowCloseBtn"></param>
        public void ShowWnd(bool isShowCloseBtn)
        {
            // Shows the window, then sends focus back to the main window.
            this.Show();
            mainForm.Focus();
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void HideWnd()
        {
            this.Hide();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window hides first, and the user help opens only when a game control mode
            // exists.
            HideWnd();
            if (MainForm.getGameControlMode() != null)
            {
                MainForm.getGameControlMode().showUserHelp();
            }
        }

        private void DownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mainForm != null)
            {
                // SelectRadio is null when no row got preselected and the user checked none; the
                // click then does nothing.
                if (SelectRadio == null)
                {
                    return;
                }
                // VIP rows must pass checkIsVip again here, because checking the radio alone does
                // not block the selection.
                if (SelectRadio.IsVipUse)
                {
                   

                    if (!AppCenterConstant.checkIsVip(this))
                    {
                        return;
                    }
                }

                startUse();
            }
        }

        private void startUse()
        {
            // The window hides before the save, so it is gone even when the script is empty or no
            // device is connected and nothing is saved.
            HideWnd();
            string script = SelectRadio.BindData;

            if (!StringHelper.IsNullOrEmpty(script))
            {
                // The log entry records the full script text next to the device serial.
                Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Download the hotkey. script - { " + script + " }.");
               
               
                if (mainForm != null && mainForm.IsDeviceConnected())
                {
                    // Saving runs only with a connected device; the row's stored id, explanation
                    // and description go along with the script text.
                    mainForm.getGameControlMode().getRequestNewVersionHotKey().saveHotkeyToFile(script,SelectRadio.Id, SelectRadio.ScriptExplain, SelectRadio.ScriptDescription, isShowUpdateDialog);
                }
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by pressing on the grid.
            DragMove();
        }
    }
}
