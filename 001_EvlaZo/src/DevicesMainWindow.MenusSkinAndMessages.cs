/*
 * Handles the device window's menu and tray actions, skin selection, typed-text forwarding to the
 * connected device, and the message callbacks prefixed DM_, MA_ and SC_. These callbacks react to
 * connection, audio and screen events. Many of these methods can be reached from non-UI threads,
 * so they pass control and UI changes through Dispatcher.Invoke, which blocks the caller until the
 * UI thread has run the block. The skin checkboxes in RowOne and RowTwo work as one single-choice
 * group: UnCheckOthers keeps one checked, hovering previews a skin after a 500 ms timer, and
 * leaving restores the checked skin. Typed text goes from a hidden text box to sendTextToDevice,
 * which URL-encodes it and passes it to ConnectControlManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.AppCenter;
using EvlaZo.AppCenter.Event;
using EvlaZo.Common;
using EvlaZo.Concurrent;
using EvlaZo.Connect;
using EvlaZo.Helper;
using EvlaZo.Interface;
using EvlaZo.Main;
using EvlaZo.Model;
using EvlaZo.ViewModel.Data;
using DeviceInfo = EvlaZo.DeviceManagerLogic.DeviceManager.DeviceInfo;

namespace EvlaZo
{
    public partial class DevicesMainWindow : HandyControl.Controls.GlowWindow, IDevMainWndProvider, ITGWebUserVipForShowMouseOnMoblie
    {
        /// <summary>
        /// Closes the overflow and menu popups first, then runs the update helper on a background
        /// thread, so the UI does not wait for the process's return value and the thread does not
        /// keep the application alive at exit.
        /// </summary>
        private void ToolStripMenuItem_Update_Click(object sender, RoutedEventArgs e)
        {
            if (_topRightToolBarTray.IsOverflowOpen) _topRightToolBarTray.IsOverflowOpen = false;
            if (_MeumItem.IsOpen) _MeumItem.IsOpen = false;
            Thread thread = new Thread(() =>
            {
                // The helper path is built under the user's roaming ApplicationData folder, not
                // the install folder.
                string check_app = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ValbeTec\\EvlaZo\\bin\\SigmaCheckUpdate.exe";
                Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Path==>" + check_app);
                // The command line holds the quoted helper path, "-i" with a relative info-file
                // path, "-p" with the product id, "-u", and "-a" with the quoted current
                // directory; the integer result is only logged.
                int retureVaule = ConnectMain.EnvInit.ProcessInfoReturnValue("\"" + check_app + "\" -i " +
                                                         "resource\\product_info_tg.txt" + " -p " + Constants.PRODUCT_ID + " -u" + " -a " + "\"" + System.Environment.CurrentDirectory + "\"");

                // Rebuilds the same command string for the debug log; if the arguments above
                // change, this copy must change with them or the log will not match what ran.
                var logstr = "\"" + check_app + "\" -i " + "resource\\product_info_tg.txt" + " -p " + Constants.PRODUCT_ID + " -u" + " -a " + "\"" + System.Environment.CurrentDirectory + "\"";
                Log.UserDebug(DevViewModel.DevModel.DevSerial, GetType().Name, "", logstr ?? "");
                Log.UserInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "", "From_Control execute process. retureVaule " + retureVaule.ToString());
            });
            thread.IsBackground = true;
            thread.Start();
        }
        private void ToolStripMenuItem_Update_MouseEnter(object sender, MouseEventArgs e)
        {
            var status = ConnectMain.EnvInit.GetVersionState();
            switch (status)
            {
                case -122:
                    break;
                case -123:
                    break;
            }
        }
        /// <summary>
        /// Runs the version-state query on the UI thread through Dispatcher.Invoke, so a caller on
        /// another thread blocks until it finishes.
        /// </summary>
        public void CheckSoftwareUpdateState()
        {
            Dispatcher.Invoke(() =>
            {
                var status = ConnectMain.EnvInit.GetVersionState();
                switch (status)
                {
                    case -122:
                        break;
                    case -123:
                        break;
                }
            });
        }
        private void ToolStripMenuItem_Update_MouseLeave(object sender, MouseEventArgs e)
        {
            var status = ConnectMain.EnvInit.GetVersionState();
            switch (status)
            {
                case -122:
                    break;
                case -123:
                    break;
            }
        }

        /// <summary>
        /// Registers this window in the static ConnectManagerWindow.HANDLE_MAIN_DEV_WINDOWS while
        /// it is active and re-enables the title and mode icon; the seek image is turned back on
        /// only when a game control mode exists and the screen is not stopped.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            _deviceTopBarShowName.IsEnabled = true;
            PART_CovModeIcon.IsEnabled = true;
            ConnectManagerWindow.HANDLE_MAIN_DEV_WINDOWS = this;
            if (getGameControlMode() != null && !IsStoppedScreen())
            {
                SetSeekImageStatus(true);
            }
        }

        private void DeviceSwitchingHandler() { }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            _deviceTopBarShowName.IsEnabled = false;
            PART_CovModeIcon.IsEnabled = false;
            // Clearing the shared handle on deactivation means it points to a window only while
            // that window is active; the next window's Activated sets it again.
            ConnectManagerWindow.HANDLE_MAIN_DEV_WINDOWS = null;
            // Deactivation also resets state with the "Dev_Deactivate" reason and turns the seek
            // image off without the checks used on activation.
            Reset("Dev_Deactivate");
            SetSeekImageStatus(false);
        }

        private void PART_Exception_Check_Click(object sender, RoutedEventArgs e)
        {
            if (_topRightToolBarTray.IsOverflowOpen) _topRightToolBarTray.IsOverflowOpen = false;
            if (_MeumItem.IsOpen) _MeumItem.IsOpen = false;
            RemindMsgController.ShowRemindMsgWnd(this);
        }

        private void ShowTGWnd_Click(object sender, EventArgs e)
        {
            ShowTGSoftwareWnd();
        }

        private void SysTray_Click(object sender, RoutedEventArgs e)
        {
            ShowTGSoftwareWnd();
        }

        /// <summary>
        /// The tray icon is hidden and IsCloseWnd is set before Close(), so the flag is already
        /// true when the window's closing events run.
        /// </summary>
        private void CloseTGWnd_Click(object sender, EventArgs e)
        {
            SysTray.Visibility = Visibility.Hidden;
            DevViewModel.Loading();
            IsCloseWnd = true;
            Close();
        }
        /// <summary>
        /// Each of these hardware-button handlers sends its own fixed key code with the same second
        /// argument 3; the null-conditional call turns the click into a no-op while
        /// ConnectControlManager is null.
        /// </summary>
        private void c_RightBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectControlManager?.SendKeyEvents(65307, 3);
        }
        private void c_HomeBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectControlManager?.SendKeyEvents(65360, 3);
        }
        private void c_MeumBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectControlManager?.SendKeyEvents(65440, 3);
        }
        private void c_PowerBtn_Click(object sender, RoutedEventArgs e)
        {
            ConnectControlManager?.SendKeyEvents(65443, 3);
        }

        /// <summary>
        /// Public entry point that uses the same key-event path as the buttons above, with its own
        /// code.
        /// </summary>
        public void PhoneScreenShot()
        {
            ConnectControlManager?.SendKeyEvents(65446, 3);
        }

        /// <summary>
        /// Sets the input flag before showing or hiding the overlay, so isStartSigmaInput() already
        /// reports the new state when the text box gets focus; Window_PreviewKeyDown depends on
        /// that flag.
        /// </summary>
        public void displayInput(bool flag)
        {
            setStartSigmaInput(flag);
            DoHandlerSigmaInput(flag);
        }

        /// <summary>
        /// Does nothing unless a device is connected. Text that is exactly "+" is replaced with the
        /// fullwidth plus sign; a "+" inside longer text is left as is. The text is then
        /// URL-encoded as UTF-8, so "a b" becomes "a+b" and "é" becomes "%c3%a9". Any exception,
        /// including one from a null text, is logged with the device serial and is not rethrown.
        /// </summary>
        public void sendTextToDevice(string text, int type)
        {
            if (IsDeviceConnected())
            {
                try
                {
                    if (text.Equals("+"))
                        text = "＋";
                    text = System.Web.HttpUtility.UrlEncode(text, System.Text.Encoding.UTF8);
                    this.ConnectControlManager.SendInputTextToMobile(type, text);
                }
                catch (Exception e)
                {
                    Log.SystemErr(DevViewModel.DevModel.DevSerial, GetType().Name, "", "sendTextToDevice encode error. " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread. Showing clears, focuses and places the caret in the
        /// box; hiding collapses the overlay and clears it. Clearing raises TextChanged with empty
        /// text, and that handler skips empty text, so nothing is sent.
        /// </summary>
        public void DoHandlerSigmaInput(bool flag)
        {
            Dispatcher.Invoke(delegate ()
            {
                if (flag)
                {
                    this._SigmaInput.Visibility = Visibility.Visible;
                    this.PART_SigmaInputBox.Text = "";
                    this.PART_SigmaInputBox.Focus();
                    this.PART_SigmaInputBox.CaretIndex = this.PART_SigmaInputBox.Text.Length;
                }
                else
                {
                    this._SigmaInput.Visibility = Visibility.Collapsed;
                    this.PART_SigmaInputBox.Text = "";
                }
            });
        }

        private void PART_SigmaInputBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// This preview handler sees keys before the TextBox does. Space is sent directly as a
        /// single space with type 1 and marked handled, so the box never inserts it and TextChanged
        /// cannot send it a second time. Tab is swallowed so focus stays in the box.
        /// </summary>
        private void PART_SigmaInputBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {


            if (e.Key == Key.Space)
            {
                sendTextToDevice(" ", 1);
                e.Handled = true;
            }
            else if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                // Backspace and Return send the device serial with types 3 and 2 and are not
                // marked handled; the box is normally empty because TextChanged clears it, so the
                // TextBox's own handling changes nothing.
                sendTextToDevice(DevViewModel.DevModel.DevSerial, 3);
            }
            else if (e.Key == Key.Return)
            {
                sendTextToDevice(DevViewModel.DevModel.DevSerial, 2);
            }
        }

        /// <summary>
        /// Each change sends the whole current text as type 1 and then empties the box; for
        /// example, pasting "abc" sends "abc" in one call. Emptying the box raises TextChanged
        /// again with empty text, which the length check skips, so the handler does not loop.
        /// </summary>
        private void PART_SigmaInputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = PART_SigmaInputBox.Text;
            if (text.Length > 0 && !string.IsNullOrEmpty(text))
            {
                sendTextToDevice(text, 1);
            }
            this.PART_SigmaInputBox.Text = string.Empty;
        }

        /// <summary>
        /// Users for whom isVipOne() is false always get the Default checkbox and Default
        /// resources, whatever skin is saved. For other users the saved skin is applied; a saved
        /// value outside Dark, LightGray and White keeps the Default checkbox but passes the saved
        /// value to ControlSkinResources.
        /// </summary>
        public void InitShowSkin()
        {
            CheckBox checkBox = this.Default;
            SkinType skinType = SkinType.Default;
            if (TGWebUserHandler.Instance != null && TGWebUserHandler.Instance.isVipOne())
            {
                skinType = GlobalData.Config.Skin;
                switch (skinType)
                {
                    case SkinType.Dark:
                        checkBox = this.Dark;
                        break;
                    case SkinType.LightGray:
                        checkBox = this.LightGray;
                        break;
                    case SkinType.White:
                        checkBox = this.White;
                        break;
                }
            }
            if (checkBox != null)
            {
                checkBox.IsChecked = true;
                this.UnCheckOthers(checkBox.Tag);
                LangAndSkinHelper.ControlSkinResources(skinType);
            }
        }

        /// <summary>
        /// Clicks from users for whom isVipOne() is false change nothing; otherwise the clicked
        /// checkbox's Tag becomes the skin and every other checked box is cleared.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                return;
            }
            if (e.Source is CheckBox)
            {
                this.UpdateSkinCheckbox(e.Source as CheckBox);
            }
        }

        private void UpdateSkinCheckbox(CheckBox checkBox)
        {
            UpdateUISkin(checkBox.Tag);
            this.UnCheckOthers(checkBox.Tag);
        }

        /// <summary>
        /// Walks both rows and clears every checked CheckBox whose Tag differs from checkTag,
        /// resetting its border to the AccentBackgroundBrush resource. Non-CheckBox children are
        /// skipped, and a box whose Tag equals checkTag is left checked. Tags are compared with
        /// Equals, so string tags match by value. A checked box needs a non-null Tag, and
        /// IsChecked.Value throws for an indeterminate state.
        /// </summary>
        private void UnCheckOthers(object checkTag)
        {
            CheckBox checkBox = null;
            for (int i = 0; i < this.RowOne.Children.Count; i++)
            {
                if (this.RowOne.Children[i] is CheckBox)
                {
                    checkBox = this.RowOne.Children[i] as CheckBox;
                    if (checkBox.IsChecked.Value && !checkBox.Tag.Equals(checkTag))
                    {
                        checkBox.SetResourceReference(BorderBrushProperty, "AccentBackgroundBrush");
                        checkBox.IsChecked = false;
                    }
                }
            }
            for (int j = 0; j < this.RowTwo.Children.Count; j++)
            {
                if (this.RowTwo.Children[j] is CheckBox)
                {
                    checkBox = this.RowTwo.Children[j] as CheckBox;
                    if (checkBox.IsChecked.Value && !checkBox.Tag.Equals(checkTag))
                    {
                        checkBox.SetResourceReference(BorderBrushProperty, "AccentBackgroundBrush");
                        checkBox.IsChecked = false;
                    }
                }
            }
            checkBox = null;
        }

        /// <summary>
        /// Runs before the click toggles the box. For non-VIP users the click is cancelled, popups
        /// close, and a saved non-default skin is forced back to Default. For VIP users, a click on
        /// the already checked box is cancelled, so the selection cannot be cleared and the group
        /// behaves like radio buttons.
        /// </summary>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!AppCenterConstant.checkIsVip(this))
            {
                if (_MeumItem.IsOpen) _MeumItem.IsOpen = false;
                if (_topRightToolBarTray.IsOverflowOpen) _topRightToolBarTray.IsOverflowOpen = false;
                e.Handled = true;
                SkinType skinType = GlobalData.Config.Skin;
                switch (skinType)
                {
                    case SkinType.Dark:
                    case SkinType.White:
                    case SkinType.LightGray:
                        Default.IsChecked = true;
                        UpdateSkinCheckbox(Default);
                        break;
                }
            }
            else if (e.Source is CheckBox)
            {
                CheckBox checkBox = e.Source as CheckBox;
                if (checkBox.IsChecked.Value)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Cancels any pending preview and marks the hovered box with an orange border. For an
        /// unchecked box it starts a timer that first fires after 500 ms with a period of 99999 ms;
        /// the callback disposes the timer after its first run, so the preview happens once.
        /// </summary>
        private void Skin_CheckBox_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                return;
            }
            CloseChangeSkinTimer();
            CheckBox checkBox = e.Source as CheckBox;
            checkBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ee8b16"));
            if (checkBox.IsChecked.Value)
            {
                return;
            }
            // The timer callback runs on a thread-pool thread; doChangeSkinTimerRun moves the work
            // to the UI thread.
            ChangeSkinTimer = new System.Threading.Timer(new System.Threading.TimerCallback((state) => { doChangeSkinTimerRun(state, checkBox); }), "ChangeSkinTimer", 500, 99999);
        }

        /// <summary>
        /// Cancels a preview that has not fired yet and restores the border. If the hovered box is
        /// unchecked, the first checked box found in RowOne, then RowTwo, has its skin applied
        /// again through UpdateUISkin, undoing any preview shown while hovering.
        /// </summary>
        private void Skin_CheckBox_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                return;
            }
            CloseChangeSkinTimer();
            CheckBox checkBox = e.Source as CheckBox;
            checkBox.SetResourceReference(BorderBrushProperty, "AccentBackgroundBrush");
            if (checkBox.IsChecked.Value)
            {
                return;
            }
            CheckBox checkBox2 = null;
            for (int i = 0; i < this.RowOne.Children.Count; i++)
            {
                if (this.RowOne.Children[i] is CheckBox)
                {
                    checkBox2 = this.RowOne.Children[i] as CheckBox;
                    if (checkBox2.IsChecked.Value)
                    {
                        UpdateUISkin(checkBox2.Tag);
                        return;
                    }
                }
            }
            for (int j = 0; j < this.RowTwo.Children.Count; j++)
            {
                if (this.RowTwo.Children[j] is CheckBox)
                {
                    checkBox2 = this.RowTwo.Children[j] as CheckBox;
                    if (checkBox2.IsChecked.Value)
                    {
                        UpdateUISkin(checkBox2.Tag);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Can be called when no timer exists. Every caller runs on the UI thread, including the
        /// timer path, which goes through Dispatcher.Invoke.
        /// </summary>
        private void CloseChangeSkinTimer()
        {
            if (ChangeSkinTimer != null)
            {
                ChangeSkinTimer.Dispose();
                ChangeSkinTimer = null;
            }
        }

        /// <summary>
        /// Applies the previewed skin on the UI thread and then disposes the timer, so the period
        /// never triggers a second run.
        /// </summary>
        private void doChangeSkinTimerRun(object state, CheckBox checkBox)
        {
            Dispatcher.Invoke(() =>
            {
                this.UpdateUISkin(checkBox.Tag);
                this.CloseChangeSkinTimer();
            });
        }

        /// <summary>
        /// Returns at once when the tag text equals the current config skin name. Otherwise "Dark",
        /// "White" and "LightGray" map to their SkinType, and any other tag maps to
        /// SkinType.Default. For example, tag "White" with config Dark calls ChangeSkin(White), and
        /// tag "Default" with config Default returns without a change.
        /// </summary>
        private void UpdateUISkin(object tag)
        {
            if (tag.ToString().Equals(GlobalData.Config.Skin.ToString()))
            {
                return;
            }
            SkinType skinType = SkinType.Default;
            switch (tag.ToString())
            {
                case "Dark":
                    skinType = SkinType.Dark;
                    break;
                case "White":
                    skinType = SkinType.White;
                    break;
                case "LightGray":
                    skinType = SkinType.LightGray;
                    break;
            }
            LangAndSkinHelper.ChangeSkin(skinType);
        }

        /// <summary>
        /// Closing the skin popup also closes the main menu, so the menu is not left open behind
        /// it.
        /// </summary>
        private void ShowSkinPopup_Closed(object sender, EventArgs e)
        {
            if (_MeumItem.IsOpen) _MeumItem.IsOpen = false;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The site address is a format string filled with the current language flag;
                // e.Handled is set only after Process.Start returns without throwing.
                Process.Start(string.Format(AppCenterConstant.OFFICIAL_WEBSITE, LanguageUtil.getLangFlagForOfficialWeb()));
                e.Handled = true;
            }
            catch (Exception e2)
            {
            }
        }

        /// <summary>
        /// Dropped files go to the file-transfer helper only when Constants.International is false;
        /// otherwise the drop is only logged as a warning.
        /// </summary>
        private void Canvas_Drop(object sender, DragEventArgs e)
        {
            if (!Constants.International)
                EvlaZo.Main.FileTransfer.WindowFileTransferHelper.Device_File_Drop(sender, e, this);
            else
                Log.SystemWarning(DevViewModel.DevModel.DevSerial, GetType().Name, "", "Prevent dragging files.");
        }

        /// <summary>
        /// Inside the Invoke block, refreshes language-dependent UI on the UI thread: tray menu
        /// headers, the reminder picture, the visible file-to-device window's text and size, and
        /// the FPS "no limit" item. An open file-transfer error window is closed rather than
        /// translated.
        /// </summary>
        public void UpdateUILangShow()
        {
            Dispatcher.Invoke(() =>
            {
                SysTray_ShowWnd.Header = CommonHelper.GetLanguageStr("tg.system.tray.menu.showwnd");
                SysTray_CloseWnd.Header = CommonHelper.GetLanguageStr("tg.system.tray.menu.closewnd");
                if (nativeNotAvailableTip != null && nativeNotAvailableTip.IsVisible) nativeNotAvailableTip.ChangeReminderPicture();
                if (EvlaZo.Main.FileTransfer.WindowFileTransferHelper.errorWnd != null)
                {
                    EvlaZo.Main.FileTransfer.WindowFileTransferHelper.errorWnd.CloseWnd();
                    EvlaZo.Main.FileTransfer.WindowFileTransferHelper.errorWnd = null;
                }
                if (EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd != null && EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd.IsVisible)
                {
                    EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd.Update_Show_Text();
                }
                if (EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd != null && EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd.IsVisible)
                {
                    EvlaZo.Main.FileTransfer.WindowFileTransferHelper.fileToDeviceWnd.CheckWndSize();
                }
                if (ViewModel.SoftwareSettingViewModel.NoLimitItem != null)
                {
                    ViewModel.SoftwareSettingViewModel.NoLimitItem.Text = CommonHelper.GetLanguageStr("tg.game.settings.screen.params.set.fps.nolimit");
                }
            });
            // Outside the Invoke block, so this runs on the calling thread. A visible help window
            // is closed and opened again so it loads strings in the new language.
            if (m_userHelp != null && m_userHelp.IsVisible)
            {
                m_userHelp.Close();
                m_userHelp = null;
                ShowUserHelp();
            }
        }

        /// <summary>
        /// Creates the task factory on first use with a concurrency level of 1, so queued transfers
        /// do not run side by side. Later calls queue onto the same factory. The returned task is
        /// not kept.
        /// </summary>
        public void PublishTransferTask(Action<DevicesMainWindow, List<string>, List<string>, bool> action, DevicesMainWindow wnd,
            List<string> listFiles, List<string> listApks, bool _Install_Apk_Auto)
        {
            if (taskTransferMobileMananger == null)
            {
                taskTransferMobileMananger = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
            }
            taskTransferMobileMananger.StartNew(() => action(wnd, listFiles, listApks, _Install_Apk_Auto));
        }
        /// <summary>
        /// Starts from the virtual desktop bounds spanning all monitors, lets
        /// CheckWindowLocationByAllScreens adjust them by reference, and truncates each double
        /// toward zero; for example, a left of -1920.0 and a width of 3840.75 become -1920 and
        /// 3840.
        /// </summary>
        public System.Drawing.Rectangle getCurrentScrrenRect()
        {
            double left = SystemParameters.VirtualScreenLeft;
            double top = SystemParameters.VirtualScreenTop;
            double width = SystemParameters.VirtualScreenWidth;
            double height = SystemParameters.VirtualScreenHeight;
            CheckWindowLocationByAllScreens(ref left, ref top, ref width, ref height, true);
            return new System.Drawing.Rectangle((int)left, (int)top, (int)width, (int)height);
        }
        private void OpenGpedit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SysCleaner.RunCmd("gpedit.msc");
            }
            catch (Exception ex)
            {
            }
        }

        private void RefreshGameCenterStatus_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
            }
        }

        private void Add_New_Device_Wnd_Click(object sender, RoutedEventArgs e)
        {
            // getGameControlMode() may be null here, which counts as not locked. The device list
            // opens only while the mouse is not locked.
            if (getGameControlMode() == null || !getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
            {
                ConnectMain.OpenConnectManagerWnd(EvlaZo.Pages.ConncetPages.PageTypes.DevList);
            }
        }

        /// <summary>
        /// The window's tunnelling preview runs before the text box's. Space is swallowed here
        /// unless typed input is active, in which case it reaches PART_SigmaInputBox_PreviewKeyDown
        /// and is sent to the device.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space && !isStartSigmaInput())
            {
                e.Handled = true;
            }
        }

        private void UseWndAutoHide()
        {
            // Registers hiders for the left, right and top screen edges, then starts the helper
            // and tries to show the window once.
            EvlaZo.Helper.HideWindowHelper hideWindowHelper = EvlaZo.Helper.HideWindowHelper.CreateFor(this).AddHider<EvlaZo.Helper.HideOnLeft>()
                .AddHider<EvlaZo.Helper.HideOnRight>()
                .AddHider<EvlaZo.Helper.HideOnTop>();
            hideWindowHelper.Start();
            hideWindowHelper.TryShow();
        }

        private void EncryptBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowEncryptDecryptWnd();
        }

        private void toolStripMenuItem_FPS_Click(object sender, RoutedEventArgs e)
        {
            // Turns the fps display over as the settings window's switch does (model, device file, screen settings, this tick).
            new EvlaZo.Settings.ClientSettings(this, null).ShowFps(DevViewModel?.MobileSettingsExModel?.MobileSettingsModel?.IsOpenFpsShow == 1 ? 0 : 1);
        }

        private void ClearImageSeekInfo_Click(object sender, RoutedEventArgs e)
        {
            ImageSeekInfo.Text = "";
        }
        /// <summary>
        /// Closes and drops any window already held in encryptDecryptWnd before creating a new one,
        /// so this field holds one instance at a time.
        /// </summary>
        public void ShowEncryptDecryptWnd()
        {
            if (encryptDecryptWnd != null)
            {
                encryptDecryptWnd.CloseWnd();
                encryptDecryptWnd = null;
            }
            encryptDecryptWnd = new EvlaZo.Main.Encrypt.EncryptDecryptWnd();
            encryptDecryptWnd.ShowWnd();
        }

        /// <summary>
        /// Null messages are ignored; otherwise the string form of parm becomes both the top bar
        /// label and the window title.
        /// </summary>
        public void DM_MsgChangeTab(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    string titleName = parm.ToString();
                    _deviceTopBarShowName.Content = titleName;
                    Title = titleName;
                });
            }
        }

        /// <summary>
        /// parm is used as a resource key, so its string must name a resource that holds path data
        /// for the icon.
        /// </summary>
        public void DM_MsgChangeLeftTitle(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    PART_CovModeIcon.SetResourceReference(ViewModel.Public.PublicButtonsControl.PathDataProperty, parm.ToString());
                });
            }
        }

        /// <summary>
        /// Resets DevIndex to 0 before connecting. If isVipOne() is true, the getIsSvip() value is
        /// encrypted with DesUtil and compared, ignoring case, with the text of two stored byte
        /// sequences: a match shows the V icon and no match clears the icon. If isVipOne() is
        /// false, the D icon is shown.
        /// </summary>
        public void DM_MsgConnectDev(object parm)
        {
            DevViewModel.DevModel.DevIndex = 0;
            ConnectControlManager.ConnectDev();
            if (TGWebUserHandler.Instance.isVipOne())
            {
                byte[] svip = new byte[] { 48, 80, 53, 82, 98, 97, 90, 57, 109, 108, 56, 61 };
                byte[] vip = new byte[] { 119, 86, 112, 47, 75, 69, 89, 110, 86, 75, 103, 61 };
                string encodeCurrentUserVip = DesUtil.Encrypt(TGWebUserHandler.Instance.getIsSvip().ToString() ?? "");
                string sVip = System.Text.Encoding.UTF8.GetString(svip);
                string userVip = System.Text.Encoding.UTF8.GetString(vip);
                if (!sVip.Equals(encodeCurrentUserVip, StringComparison.OrdinalIgnoreCase) &&
                    !userVip.Equals(encodeCurrentUserVip, StringComparison.OrdinalIgnoreCase))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.PART_TCGIcon.Source = null;
                    });
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.PART_TCGIcon.Source = ConnectManagerWindow.PART_USER_V;
                    });
                }
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    this.PART_TCGIcon.Source = ConnectManagerWindow.PART_USER_D;
                });
            }
        }

        /// <summary>
        /// Only ConnectModel messages are handled. Status is used as a resource key for the label
        /// and as a language key in the log, followed by the progress in brackets, for example
        /// "(45%)".
        /// </summary>
        public void DM_MsgConnectStatus(object parm)
        {
            if (parm != null && parm is ConnectModel)
            {
                ConnectModel conModel = (ConnectModel)parm;
                Dispatcher.Invoke(() =>
                {
                    label.SetResourceReference(TextBlock.TextProperty, conModel.Status);
                });
                Log.SystemInfo(DevViewModel.DevModel.DevSerial, GetType().Name, "",  CommonHelper.GetLanguageStr(conModel.Status) + " (" + conModel.Progress +"%)");
            }
        }

        /// <summary>
        /// Forwards the model's serial, status and error code to ConnectErr on the UI thread.
        /// </summary>
        public void DM_MsgShowWebHelp(object parm)
        {
            if (parm != null && parm is ConnectModel)
            {
                ConnectModel conModel = (ConnectModel)parm;
                Dispatcher.Invoke(() =>
                {
                    ConnectErr(conModel.Serial, conModel.Status, conModel.ErrCode);
                });
            }
        }

        /// <summary>
        /// Passes the string form of parm to DisconnectConnectDevices on the UI thread; null
        /// messages are ignored.
        /// </summary>
        public void DM_MsgDisConnect(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    DisconnectConnectDevices(parm.ToString());
                });
            }
        }

        /// <summary>
        /// parm must be a string; any other type makes the cast throw inside Invoke. The value is
        /// stored as the product name, and the tab icon switches to the USB form.
        /// </summary>
        public void DM_MsgNewDevice(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    tmpProductName = (String)parm;
                    ChangeConnectTabShowIcon("USB");
                });
            }
        }

        /// <summary>
        /// Takes no parm check, because parm is not read; the window returns to its default state
        /// on the UI thread.
        /// </summary>
        public void DM_MsgCancelConnect(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                DefaultState();
            });
        }

        /// <summary>
        /// Runs on the calling thread and stores a fresh GetTimeStamp(1) value in g_time.
        /// </summary>
        public void DM_MsgRefreshGTime(object parm)
        {
            g_time = GetTimeStamp(1);
        }

        /// <summary>
        /// Acts only when CheckWifiConnected() returns false. It closes the reminder tip, resets to
        /// the default state unless appExit is set, and reports the current device model as
        /// disconnected.
        /// </summary>
        public void DM_MsgRemoveWnd(object parm)
        {
            if (!CheckWifiConnected())
            {
                Dispatcher.Invoke(() =>
                {
                    if (nativeNotAvailableTip != null) nativeNotAvailableTip.Close();
                    if (!appExit) DefaultState();
                    DeviceIsDisconnected(DevViewModel.DevModel);
                });
            }

        }

        public void MA_MsgAppChanged(object parm)
        {
            if (parm != null)
            {
                // parm must be a string; it is passed to startControlMode with both flags true.
                startControlMode((string)parm, true, true);
            }
        }

        /// <summary>
        /// Copies the int array element by element into a new array, so the model does not share
        /// the caller's array; an empty array gives an empty ResolutionList, and a null model drops
        /// the message.
        /// </summary>
        public void MA_MsgGetRelusotion(object parm)
        {
            if (parm != null)
            {
                if (DevViewModel.DevModel == null) return;
                int[] size = (int[])parm;
                DevViewModel.DevModel.ResolutionList = new int[size.Length];
                for (int i = 0; i < size.Length; i++)
                {
                    DevViewModel.DevModel.ResolutionList[i] = size[i];
                }
            }
        }

        /// <summary>
        /// parm must be a bool array of at least two entries; only the entry at index 1 is used to
        /// show or hide the mouse on the device.
        /// </summary>
        public void MA_MsgGetMobileMouseStatus(object parm)
        {
            if (parm != null)
            {
                bool[] lockOrAim = (bool[])parm;
                ControlShowOrHideMouseOnMobile(lockOrAim[1]);
            }
        }

        public void MA_MsgGetDeviceName(object parm)
        {
            if (parm != null)
            {
                if (DevViewModel.DevModel == null) return;
                DevViewModel.DevModel.DevAlias = (String)parm;
            }
        }

        public void MA_MsgProjectionNonVip(object parm)
        {
            if (parm != null)
            {
            }

        }

        /// <summary>
        /// Each call creates and shows a new authorization tip on the UI thread.
        /// </summary>
        public void MA_MsgProjectionPermisson(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                EvlaZo.Main.SoftwareAudio.AudioAuthorizationTip tip = new EvlaZo.Main.SoftwareAudio.AudioAuthorizationTip(this);
                tip.ShowWnd();
            });
        }

        /// <summary>
        /// Ignored in international builds. Only 1 sets ThbTransmission and closes audio
        /// transmission. When PlaySound is false, 0 selects icon -1 and any other value selects 1;
        /// for example, parm 2 leaves ThbTransmission false but selects icon 1.
        /// </summary>
        public void MA_MsgTHBStatus(object parm)
        {
            if (parm != null)
            {
                if (!Constants.International)
                {
                    ThbTransmission = ((int)parm == 1) ? true : false;
                    if (ThbTransmission)
                        CloseAudioTransmission();
                    if (!PlaySound)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            (DataContext as ViewModel.DevicesMainWindowViewModel).ChangeSendSoundButtonIcon(((int)parm == 0) ? -1 : 1);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Only 1 sets ThcTransmission; then audio transmission closes and the international
        /// settings window's close button is hidden if that window exists. When PlaySound is false,
        /// 0 selects icon -1, and other values select 4 in international builds or 2 otherwise;
        /// parm 1 in an international build gives 4.
        /// </summary>
        public void MA_MsgTHCStatus(object parm)
        {
            if (parm != null)
            {
                var OSVersion = System.Environment.OSVersion;
                int MajorVersion = OSVersion.Version.Major;
                ThcTransmission = ((int)parm == 1) ? true : false;
                Dispatcher.Invoke(() =>
                {
                    if (ThcTransmission)
                    {
                        CloseAudioTransmission();
                        if (soundTransmissionSettingsInternational != null) soundTransmissionSettingsInternational.HiddenSoftwareAudioCloseBtn();
                    }
                    if (!PlaySound)
                    {
                        if (Constants.International)
                            (DataContext as ViewModel.DevicesMainWindowViewModel).ChangeSendSoundButtonIcon(((int)parm == 0) ? -1 : 4);
                        else
                            (DataContext as ViewModel.DevicesMainWindowViewModel).ChangeSendSoundButtonIcon(((int)parm == 0) ? -1 : 2);
                    }
                });
            }
        }

        public void MA_MsgRereshWifiStatus(object parm)
        {
            if (parm != null)
            {
                // parm must be a DeviceInfo; its serial and the object itself are passed with an
                // empty string for the last argument.
                DeviceInfo dInfo = (DeviceInfo)parm;
                WifiUpdateDeviceInfo(DevViewModel.DevModel, dInfo.Serial, dInfo, "");
            }
        }

        /// <summary>
        /// Clears the audio UI before stopping the transmission; parm is not read.
        /// </summary>
        public void MA_MsgTransSoundFail(object parm)
        {
            CloseAudioTransmissionUI();
            CloseAudioTransmission();
        }

        public void MA_MsgTransSoundPermisson(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                EvlaZo.Main.SoftwareAudio.AllowRecordAudioTip tip = new EvlaZo.Main.SoftwareAudio.AllowRecordAudioTip(this);
                tip.ShowWnd();
            });
        }

        /// <summary>
        /// Reads the stored lock-app tip flag for this device serial and shows a new tip window
        /// only while that flag is false.
        /// </summary>
        public void MA_MsgTransSoundLockApp(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                bool isShowTip = GlobalSettingValue.getInstance().getThaLockAppTip(DevViewModel.DevModel.DevSerial);
                if (!isShowTip)
                {
                    EvlaZo.Main.THA.THANeedLockAppWnd tip = new EvlaZo.Main.THA.THANeedLockAppWnd(this, DevViewModel.DevModel.DevSerial);
                    tip.Show();
                }
            });
        }

        public void MA_MsgChangeScreenRGB(object parm)
        {
            if (parm != null)
            {
                ChangeBrightAndVolumeWithUI(parm);
            }
        }

        public void MA_MsgHdmiMode(object parm)
        {
            if (parm != null)
            {
                saveHdmiDeviceConnectionInfo(parm);
            }
        }
        /// <summary>
        /// parm must be an object array with a boxed int at index 0 and a boxed bool at index 1;
        /// unboxing needs those exact types, so a boxed long at index 0 throws
        /// InvalidCastException.
        /// </summary>
        public void MA_MsgFloatPermisson(object parm)
        {
            if (parm != null)
            {
                Object[] parmsV = (Object[])parm;
                PermissionsStateCallBack(((int)parmsV[0]), ((bool)parmsV[1]));
            }
        }

        public void MA_MsgReqFloatPermisson(object parm)
        {
            if (parm != null)
            {
                Object[] parmsV = (Object[])parm;
                int type = (int)parmsV[0];
                bool permissionsState = (bool)parmsV[1];
            }
        }

        /// <summary>
        /// The casts run inside Invoke, so a malformed message throws on the UI thread and the
        /// exception reaches the caller through Invoke. Index 0 may hold the boxed enum or a boxed
        /// value of its underlying type.
        /// </summary>
        public void MA_MsgConnectError(object parm)
        {
            if (parm != null)
            {
                Dispatcher.Invoke(() =>
                {
                    Object[] parmsV = (Object[])parm;
                    Connect.Enum.ConnectErrTypeEnum type = (Connect.Enum.ConnectErrTypeEnum)(object)parmsV[0];
                    object msg = (object)parmsV[1];
                    DevViewModel.ChangeConnectIssueStatus(type, msg);
                });
            }
        }

        public void MA_MsgApkVersionError(object parm)
        {
            if (parm != null && parm is ConnectModel)
            {
                Dispatcher.Invoke(() =>
                {
                    ConnectModel conModel = (ConnectModel)parm;
                });
            }
        }

        public void SC_MsgRenderModeChanged(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                if (parm != null)
                {
                }
            });
        }

        /// <summary>
        /// Stops a running MP4 recording before the model takes the new resolution, so the
        /// recording does not continue across the change.
        /// </summary>
        public void SC_MsgResolutionChanged(object parm)
        {
            Dispatcher.Invoke(() =>
            {
                if (videoRecorder != null) videoRecorder.StopMp4(true);
                ResolutionChanged(DevViewModel.DevModel);
            });
        }
        public void SC_MsgRestartDecoder(object parm)
        {
            Dispatcher.Invoke(() =>
            {
            });
        }
    }
}
