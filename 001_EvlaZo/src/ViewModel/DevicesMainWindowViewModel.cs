/*
 * Builds and drives the right-hand toolbar of a device window. The constructor reads a saved list
 * of button names, creates one styled UserControl per name with its icon geometry, localized
 * label, tooltip and commands, and stores them in RightBarUserControlList for the view to bind.
 * Later, outside callers and the handlers here find a button by its Name through
 * GetRightBarButtonNormolByName and swap its icon, colors and label to show states such as pause,
 * recording, sound transfer, screen breath, mouse sync and live streaming. Click handlers forward
 * to the owning DevicesMainWindow held in the window field. Choices are saved through
 * GlobalSettingValue, GlobalConfigHelper, DevicesConfigHelper and INI files.
 */
using System.Collections.Generic;
using System.Windows.Markup;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Main;
using EvlaZo.Model;
using EvlaZo.Windows;
using EvlaZo.Main.ScreenShot;
using EvlaZo.Resources.Style;
using System.Drawing;
using Size = System.Windows.Size;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size1 = System.Drawing.Size;
using THA = EvlaZo.Main.THA;
using IniConfig = EvlaZo.Main.IniConfig;
using HandyControl.Controls;
using EvlaZo.Pages.ConncetPages.ConncetPagesViews;
using EvlaZo.Pages.ConncetPages.ConncetPagesViewModel;
using EvlaZo.View.PopupView;
using Microsoft.Xaml.Behaviors;
using EvlaZo.ViewModel.Public;
using EvlaZo.AppCenter;
using EvlaZo.View.SettingView.Model;
using static EvlaZo.AppCenter.TGWebUserHandler;
using System.Linq;
using System;

namespace EvlaZo.ViewModel
{
    /// <summary>
    /// View model behind the device window's right bar. It owns the button controls it creates and
    /// keeps a reference to the window, which almost every handler needs in order to act.
    /// </summary>
    public class DevicesMainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Helper windows kept in fields so that an open one can be closed before a replacement is
        /// shown, or closed from another handler. For example, TransferSoundCommand closes
        /// thaBuyWnd, and ShowTHANeedLockAppWndTip replaces thaNeedLockApp.
        /// </summary>
        private THA.THANeedLockAppWnd thaNeedLockApp;
        private THA.THABuyWnd thaBuyWnd;
        private THA.BluetoothReceiverBuyWnd receiverBuyWnd;
        /// <summary>
        /// Current screen-rest tip and restart tip. ShowPowerOffControlTip and ShowRestartMobileWnd
        /// close any existing instance before they create a new one, so at most one of each is
        /// tracked at a time.
        /// </summary>
        private ScreenRestControlTip restControlTip;
        private RestartMobileTip restartMobileWnd = null;

        /// <summary>
        /// The order of steps matters. window must be set first because AddToRightBar reads
        /// window.MobileSettingValue. The list and the Geometry converter must exist before any
        /// button is built. InitKeyMapTransVal runs last because it looks up the KEY_MAPPING
        /// button, which exists only after the bar has been filled.
        /// </summary>
        public DevicesMainWindowViewModel(DevicesMainWindow mainWnd)
        {
            window = mainWnd;
            _rightBarUserControlList = new ObservableCollection<UserControl>();
            // The Geometry TypeConverter turns path-markup strings into Geometry objects. Every
            // icon swap in this class goes through it, so it has to be ready before the first
            // button is created.
            _converter = TypeDescriptor.GetConverter(typeof(Geometry));
            InitMianWindiwRightBarShow();
            InitKeyMapTransVal();
        }

        /// <summary>
        /// Parses the saved bar layout, a ';'-separated list of "NAME,bool" pairs, and adds one
        /// button per valid pair in the order given. For example,
        /// "KEY_MAPPING,true;PAUSE_SCREEN,false" yields the key-mapping button, visible, followed
        /// by the pause button, collapsed. That order becomes the button order in
        /// RightBarUserControlList.
        /// </summary>
        public void InitMianWindiwRightBarShow()
        {
            string showListStr = GlobalSettingValue.getInstance().GetMainWindowRightBarShowListStr();
            // Split always returns at least one element. Empty pieces, such as the one left by a
            // trailing ';', are skipped by the null-or-empty test below.
            List<string> showList = new List<string>(showListStr.Split(';'));
            if (showList != null && showList.Count > 0)
            {
                foreach (string item in showList)
                {
                    if (!StringHelper.IsNullOrEmpty(item))
                    {
                        string[] pair = item.Split(',');
                        // A pair is used only when it has exactly two non-empty parts.
                        // "KEY_MAPPING" or "A,B,C" is ignored silently.
                        if (pair.Length == 2 && !StringHelper.IsNullOrEmpty(pair[0]) && !StringHelper.IsNullOrEmpty(pair[1]))
                        {
                            // The second part must be text that bool.Parse accepts, such as "true"
                            // or "False". Any other value throws, and the exception leaves the
                            // constructor.
                            AddToRightBar(pair[0], bool.Parse(pair[1]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one right-bar control for a known name and appends it to
        /// _rightBarUserControlList. An unknown name matches no case and adds nothing. Adding the
        /// same name twice adds two controls, and later lookups by name find only the first of
        /// them.
        /// </summary>
        public void AddToRightBar(string name, bool isShow)
        {
            switch (name)
            {
                case "KEY_MAPPING":
                    // Each button's Name is set to the layout key. GetRightBarButtonNormolByName
                    // and every state-changing method later find the button by that key, so these
                    // strings must match the ones used in those lookups.
                    RightBarButtonSpecialForKeySetting keyMapping = new RightBarButtonSpecialForKeySetting() { Name = name };
                    keyMapping.Focusable = false;
                    string keyMappingData = "M9.02014 10.7463C9.60624 10.7463 10.0923 10.2388 10.0923 9.62686C10.0923 9.01492 9.60624 8.50746 9.02014 8.50746C8.43405 8.50746 7.94802 9.01492 7.94802 9.62686C7.94802 10.2388 8.43405 10.7463 9.02014 10.7463ZM9.02014 7.01492C9.60624 7.01492 10.0923 6.50746 10.0923 5.89552C10.0923 5.28358 9.60624 4.77612 9.02014 4.77612C8.43405 4.77612 7.94802 5.28358 7.94802 5.89552C7.94802 6.50746 8.43405 7.01492 9.02014 7.01492ZM12.9799 7.01492C13.566 7.01492 14.052 6.50746 14.052 5.89552C14.052 5.28358 13.5802 4.77612 12.9799 4.77612C12.3938 4.77612 11.9077 5.28358 11.9077 5.89552C11.9077 6.50746 12.3938 7.01492 12.9799 7.01492ZM5.06043 8.50746C4.47433 8.50746 3.9883 9.01492 3.9883 9.62686C3.9883 10.2388 4.46004 10.7463 5.06043 10.7463C5.66082 10.7463 6.13255 10.2388 6.13255 9.62686C6.13255 9.01492 5.64652 8.50746 5.06043 8.50746ZM12.9799 10.7463C13.566 10.7463 14.052 10.2388 14.052 9.62686C14.052 9.01492 13.5802 8.50746 12.9799 8.50746C12.3938 8.50746 11.9077 9.01492 11.9077 9.62686C11.9077 10.2388 12.3938 10.7463 12.9799 10.7463ZM17.54 0H4.46004C2.0013 0 0 2.08955 0 4.65672V13.3433C0 15.9104 2.0013 18 4.46004 18H17.54C19.9987 18 22 15.9104 22 13.3433V4.65672C22 2.08955 19.9987 0 17.54 0ZM20.2131 13.3433C20.2131 14.8806 19.0123 16.1343 17.54 16.1343H4.46004C2.98765 16.1343 1.78687 14.8806 1.78687 13.3433V4.65672C1.78687 3.1194 2.98765 1.86567 4.46004 1.86567H17.54C19.0123 1.86567 20.2131 3.1194 20.2131 4.65672V13.3433ZM16.9539 4.77612C16.3678 4.77612 15.8817 5.28358 15.8817 5.89552C15.8817 6.50746 16.3678 7.01492 16.9539 7.01492C17.54 7.01492 18.026 6.50746 18.026 5.89552C18.026 5.28358 17.54 4.77612 16.9539 4.77612ZM15.167 12.597H6.83301C6.43275 12.597 6.11826 12.9254 6.11826 13.3433C6.11826 13.7612 6.43275 14.0896 6.83301 14.0896H15.1527C15.553 14.0896 15.8674 13.7612 15.8674 13.3433C15.8817 12.9403 15.553 12.597 15.167 12.597ZM16.9539 8.50746C16.3678 8.50746 15.8817 9.01492 15.8817 9.62686C15.8817 10.2388 16.3678 10.7463 16.9539 10.7463C17.54 10.7463 18.026 10.2388 18.026 9.62686C18.026 9.01492 17.54 8.50746 16.9539 8.50746ZM5.06043 4.77612C4.47433 4.77612 3.9883 5.28358 3.9883 5.89552C3.9883 6.50746 4.46004 7.01492 5.06043 7.01492C5.66082 7.01492 6.13255 6.50746 6.13255 5.89552C6.13255 5.28358 5.64652 4.77612 5.06043 4.77612Z";
                    // Converts the icon's path markup into a Geometry through the shared
                    // converter. Malformed markup would throw here, during construction.
                    keyMapping._clickButton.PathData = (Geometry)_converter.ConvertFromString(keyMappingData);
                    // The RelayCommand wraps a private handler of this class, so clicks come back
                    // into this view model rather than being handled by the control itself.
                    keyMapping._clickButton.Command = new RelayCommand(keyMappingCommand);
                    // A resource reference, unlike a fixed string, makes the label follow the
                    // current localized resource dictionary, so changing the language updates the
                    // label without rebuilding the button.
                    keyMapping._showText.SetResourceReference(TextBlock.TextProperty, "tg.botton.btn.tips.game.key.setting");
                    // A hidden button is still created and added to the list. Only its visibility
                    // changes, so lookups by name still find it and state updates still apply to
                    // it.
                    if (!isShow)
                        keyMapping.Visibility = Visibility.Collapsed;
                    // The lock toggle always starts with the unlocked icon.
                    // ChangeKeyLockIconToLock and ChangeKeyLockIconToUnLock swap it later.
                    keyMapping._lockButton.PathData = (Geometry)_converter.ConvertFromString(unLockKeyData);
                    keyMapping._lockButton.Command = new RelayCommand(KeyMapLockCommand);
                    CreateToolTip(keyMapping._lockButton, "tg.right.grid.tip.for.key.setting.lock.tip");
                    // The lock area is shown only when the window reports game key mode 1.
                    // RefreshLockUIVisible applies the same rule later and also collapses the area
                    // for other modes. A null window gives a null mode, which leaves the area as
                    // the control defines it.
                    int? keyMode = window?.MobileSettingValue.getGameKeyMode();
                    if (keyMode != null && keyMode == 1)
                    {
                        keyMapping.PART_LockKeyUI.Visibility = Visibility.Visible;
                    }
                    // The secondary button opens the transparency slider popup through
                    // KeyMapTransCommand, and the tooltip explains it.
                    keyMapping._otherSetButton.Command = new RelayCommand(KeyMapTransCommand);
                    CreateToolTip(keyMapping._otherSetButton, "tg.mainframe.setting.shortcut.page.key.trans.tooltip");
                    // Runs when the "show hotkeys on device" toggle is clicked. It first asks the
                    // device whether the companion app is installed, allowing 5 as the check's
                    // second argument. Whatever that check returns, the toggle's resulting state
                    // is then saved and the hotkey display is refreshed.
                    keyMapping._changeHotKeyShowPlace.Command = new RelayCommand(async obj =>
                    {
                        // A null result, meaning no answer, is handled the same as "not
                        // installed".
                        bool? ret = await window.ConnectControlManager.MobileMsgController.CheckTCAPPIsInstall("com.valbetec.tcg", 5);
                        if (!ret.HasValue || !ret.Value)
                        {
                            // When the app is missing, the install prompt is shown and the toggle
                            // is forced back off. The later save therefore stores false.
                            window.PopupDevWndManager.ShowNeedInsAppWnd(window);
                            keyMapping._changeHotKeyShowPlace.IsChecked = false;
                        }
                        else
                        {
                            // The first time the app is found installed, the global
                            // IsNeedInstallApk flag is raised, told to the connection manager
                            // window and persisted. Later runs skip this because the flag is
                            // already true.
                            if (!GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                            {
                                GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = true;
                                MainWindow?.DevViewModel?.ConnectManagerWnd?.SetApkInstallFlag();
                                GlobalConfigHelper.Instance.SaveByAttribute("IsNeedInstallApk", true);
                            }
                        }
                        // This runs on both branches, so the stored preference always matches the
                        // toggle's final state. IsChecked.Value assumes the toggle is not in the
                        // indeterminate state.
                        GlobalSettingValue.getInstance().SetTGShowDeviceHotKey(keyMapping._changeHotKeyShowPlace.IsChecked.Value);
                        window.displayHotKeyShowWnd();
                    });
                    // Loads the saved preference into the toggle. Setting IsChecked in code does
                    // not run the button's Command, so loading does not start the install check.
                    keyMapping._changeHotKeyShowPlace.IsChecked = GlobalSettingValue.getInstance().GetTGShowDeviceHotKey();
                    // Attaches a behavior trigger so that every ValueChanged of the transparency
                    // slider runs KeyTransSliderValChangedCommand. That property builds a new
                    // RelayCommand on each read, but this line reads it only once per button.
                    InvokeCommandAction transAction = new InvokeCommandAction() { Command = KeyTransSliderValChangedCommand };
                    Microsoft.Xaml.Behaviors.EventTrigger transTrigger = new Microsoft.Xaml.Behaviors.EventTrigger() { EventName = "ValueChanged" };
                    transTrigger.Actions.Add(transAction);
                    Interaction.GetTriggers(keyMapping._keyTransSlider).Add(transTrigger);
                    // The button is appended only after it is fully configured. Code that observes
                    // the ObservableCollection therefore never sees a half-built control.
                    _rightBarUserControlList.Add(keyMapping);
                    break;
                case "MOUSE_SETTING":
                    // The mouse button opens a popup with three actions: show the cursor on the
                    // device, lock the mouse in the window, and mouse sync.
                    RightBarButtonPopup mouseSetting = new RightBarButtonPopup() { Name = name };
                    mouseSetting.Focusable = false;
                    string mouseSettingData = "M13 25C8.9 25 4 23.075 4 14C4 8.59167 4 3 13 3C22 3 22 8.59167 22 14C22 23.075 17.1 25 13 25ZM19.8487 9.7905C19.48 6.83204 18.2127 5.05212 13.8571 4.8522V10.2952C15.9285 10.2629 17.9782 10.1101 19.8487 9.7905ZM19.9752 11.5594C20 12.3188 20 13.1339 20 14C20 16.2917 20 23.1667 13 23.1667C6 23.1667 6 16.2917 6 14C6 13.1339 6 12.3188 6.02478 11.5594C8.23973 11.8975 10.5415 12.0357 13 12.0357C15.4585 12.0357 17.7603 11.8975 19.9752 11.5594ZM12.1429 10.2952C10.0715 10.2629 8.02176 10.1101 6.15129 9.79051C6.52 6.83204 7.78726 5.05212 12.1429 4.8522V10.2952Z";
                    mouseSetting._clickButton.PathData = (Geometry)_converter.ConvertFromString(mouseSettingData);
                    mouseSetting._clickButton.Command = new RelayCommand(MouseSettingCommand);
                    mouseSetting._showText.SetResourceReference(TextBlock.TextProperty, "tg.location.main.dialog.syns.mouse");
                    if (!isShow)
                        mouseSetting.Visibility = Visibility.Collapsed;
                    string mouseShowData = "M 18.0187,10.7292L 1.26799,0.0195317L 0.378662,1.40951L 17.1293,12.1185L 18.0187,10.7292 Z M 11.5227,14.3398L 17.8387,12.2038L 17.3107,10.6439L 10.9947,12.7799M 15.568,19.3743L 11.9733,13.1478L 10.5467,13.9733L 14.1413,20.1999L 15.568,19.3757M 10.7387,23.1159L 15.2667,20.5013L 14.4427,19.0742L 9.91466,21.6895M 6.01733,16.5866L 9.612,22.8145L 11.04,21.9902L 7.444,15.7624M 2.26666,21.196L 7.27467,16.793L 6.18667,15.556L 1.17866,19.957M 0,0.751954L 0.899994,20.6133L 2.54533,20.5397L 1.648,0.675782L 0.00133228,0.750653M 17.5747,11.4238L 17.8387,12.2038C 18.1387,12.1022 18.3533,11.8385 18.392,11.5241C 18.4307,11.209 18.2853,10.8997 18.0187,10.7292M 11.26,13.5612L 10.996,12.7799C 10.7627,12.8587 10.576,13.0384 10.4893,13.2689C 10.4013,13.5013 10.4227,13.7585 10.5467,13.9733M 14.8547,19.7878L 15.2667,20.5013C 15.66,20.2747 15.796,19.7708 15.568,19.3757M 10.3253,22.4023L 9.612,22.8145C 9.84,23.2077 10.344,23.3438 10.7387,23.1159M 6.73066,16.1758L 7.444,15.7637C 7.32133,15.5508 7.108,15.4023 6.86399,15.3626C 6.62133,15.3223 6.372,15.3932 6.18667,15.556L 6.73066,16.1745M 1.72267,20.5762L 0.899994,20.6133C 0.91333,20.9303 1.108,21.2103 1.39999,21.3359C 1.692,21.4596 2.02933,21.4049 2.26799,21.196L 1.72267,20.5762 Z M 0.823995,0.714844L 1.26799,0.0195317C 1.008,-0.147134 0.677327,-0.154947 0.410665,4.76837e-007C 0.144002,0.152997 -0.0146685,0.444012 0,0.751954L 0.823995,0.714844 Z ";
                    mouseSetting._showMouseOnMobileBtn.PathData = (Geometry)_converter.ConvertFromString(mouseShowData);
                    // Toggles showing the mouse cursor on the device. Before toggling it requires
                    // the VIP check to pass and the companion app to be installed. A loading panel
                    // replaces the settings panel during the asynchronous install check, and every
                    // exit path switches the two back.
                    mouseSetting._showMouseOnMobileBtn.Command = new RelayCommand(async obj =>
                    {
                        if (mouseSetting != null)
                        {
                            if (mouseSetting._settingPop.IsOpen)
                                mouseSetting._settingPop.IsOpen = false;
                        }
                        if (window != null && window.DevViewModel != null)
                        {
                            // Shows the loading panel before the awaited install check, so
                            // repeated clicks land on a busy panel rather than on the settings
                            // buttons.
                            mouseSetting.PART_Loading1.Visibility = Visibility.Visible;
                            mouseSetting.PART_MouseSetPanel1.Visibility = Visibility.Collapsed;
                            // Users who fail isVipOne get the buy prompt. The button is reset to
                            // its neutral color, the panels are restored, and nothing is toggled
                            // or saved.
                            if (!TGWebUserHandler.Instance.isVipOne())
                            {
                                PopupWndManager.Instance.ShowBuyVipTip(window);
                                ChangeMouseShowOnMobileBtnColor(false);
                                mouseSetting.PART_Loading1.Visibility = Visibility.Collapsed;
                                mouseSetting.PART_MouseSetPanel1.Visibility = Visibility.Visible;
                                return;
                            }
                            // Same install check as the key-mapping toggle. Failure shows the
                            // install prompt, resets the button color and restores the panels.
                            bool? ret = await window.ConnectControlManager.MobileMsgController.CheckTCAPPIsInstall("com.valbetec.tcg", 5);
                            if (!ret.HasValue || !ret.Value)
                            {
                                window.PopupDevWndManager.ShowNeedInsAppWnd(window);
                                ChangeMouseShowOnMobileBtnColor(false);
                                mouseSetting.PART_Loading1.Visibility = Visibility.Collapsed;
                                mouseSetting.PART_MouseSetPanel1.Visibility = Visibility.Visible;
                                return;
                            }
                            // Flips the per-device IsOpenMobileMouse flag and asks the settings
                            // controller to apply it. The tip is shown only when the flag turns
                            // on.
                            MobileSettingsExModel settingModel = window.DevViewModel.MobileSettingsExModel;
                            settingModel.MobileSettingsModel.IsOpenMobileMouse = !settingModel.MobileSettingsModel.IsOpenMobileMouse;
                            window.SettingsController.ChangeMobileMouseShow(true);
                            if (settingModel.MobileSettingsModel.IsOpenMobileMouse)
                            {
                                ShowMobileMouseTip("tg.setting.dialog.frame.setting.show.cursor.tip5");
                            }
                            if (!GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                            {
                                GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = true;
                                MainWindow?.DevViewModel?.ConnectManagerWnd?.SetApkInstallFlag();
                                GlobalConfigHelper.Instance.SaveByAttribute("IsNeedInstallApk", true);
                            }
                            // Persists the new flag under this device's configuration name. The
                            // global IsNeedInstallApk flag is raised just before, as in the
                            // key-mapping toggle.
                            DevicesConfigHelper.Instance.SaveByAttribute(settingModel.DevConfigName, "IsOpenMobileMouse", settingModel.MobileSettingsModel.IsOpenMobileMouse);
                            mouseSetting.PART_Loading1.Visibility = Visibility.Collapsed;
                            mouseSetting.PART_MouseSetPanel1.Visibility = Visibility.Visible;
                        }
                    });
                    // Tooltips and labels on the popup's buttons also use resource keys, so they
                    // follow the current language.
                    CreateToolTip(mouseSetting._showMouseOnMobileBtn, "tg.right.grid.tip.for.key.setting.mouse.show.desc.tip");
                    mouseSetting._showMouseOnMobileBtnLabel.SetResourceReference(TextBlock.TextProperty, "tg.right.grid.tip.for.key.setting.mouse.show.tip");
                    string mouseLockData = "M 18.6933,14.3186L 20.8267,14.3186L 20.8267,20.8627L 14.2693,20.8627L 14.2693,18.7307L 18.6933,18.7307M 2.13335,18.7266L 6.55733,18.7266L 6.55733,20.8586L 0,20.8586L 0,14.316L 2.13335,14.316M 20.8267,0.00265503L 20.8267,6.54665L 18.6933,6.54665L 18.6933,2.13461L 14.2693,2.13461L 14.2693,0.00265503M 2.13335,6.54396L 0,6.54396L 0,-3.05176e-005L 6.55733,-3.05176e-005L 6.55733,2.13199L 2.13335,2.13199M 14.528,8.696L 10.6213,8.696L 10.6213,4.35463L 11.0547,4.35463C 12.972,4.35597 14.5267,5.90929 14.528,7.82664M 14.528,13.0373C 14.5267,14.9547 12.972,16.5079 11.0547,16.5106L 9.31866,16.5106C 7.40135,16.5079 5.84801,14.9547 5.84534,13.0373L 5.84534,9.56398L 14.528,9.56398M 5.84534,7.82664C 5.84801,5.90929 7.40135,4.35597 9.31866,4.35463L 9.75334,4.35463L 9.75334,8.696L 5.84534,8.696M 15.396,7.82664C 15.396,5.42931 13.4533,3.48531 11.0547,3.48531L 9.31866,3.48531C 6.92135,3.48531 4.97734,5.42931 4.97734,7.82664L 4.97734,13.0373C 4.97734,15.4346 6.92135,17.3773 9.31866,17.3773L 11.0547,17.3773C 13.4533,17.3773 15.396,15.4346 15.396,13.0373L 15.396,7.82664 Z ";
                    mouseSetting._showMouseLockBtn.PathData = (Geometry)_converter.ConvertFromString(mouseLockData);
                    // Lock and sync go through MouseLockInWindowCommand and
                    // MouseSyncInWindowCommand. Both close this popup before acting.
                    mouseSetting._showMouseLockBtn.Command = new RelayCommand(MouseLockInWindowCommand);
                    CreateToolTip(mouseSetting._showMouseLockBtn, "tg.right.grid.tip.for.key.setting.mouse.lock.desc.tip");
                    mouseSetting._showMouseLockBtnLabel.SetResourceReference(TextBlock.TextProperty, "tg.right.grid.tip.for.key.setting.mouse.lock.tip");
                    string mouseSyncData = "M12.7875 5.29544C12.8586 4.65999 13.0332 4.10357 13.3308 3.68351C13.7019 3.1595 14.3325 2.75 15.5 2.75C16.7573 2.75 17.5302 3.25764 18.0147 3.93593C18.5239 4.64882 18.75 5.60711 18.75 6.5C18.75 6.91421 19.0858 7.25 19.5 7.25C19.9142 7.25 20.25 6.91421 20.25 6.5C20.25 5.39289 19.9761 4.10118 19.2353 3.06407C18.4698 1.99236 17.2427 1.25 15.5 1.25C13.9175 1.25 12.7981 1.8405 12.1067 2.81649C11.591 3.54458 11.3579 4.42539 11.2808 5.28786C10.2421 5.39788 9.27369 5.74348 8.43003 6.27024C7.25675 7.00281 6.32474 8.08574 5.78045 9.37259C5.43888 10.1802 5.25 11.068 5.25 12V13.25V16C5.25 19.7279 8.27208 22.75 12 22.75V21.25C9.10051 21.25 6.75 18.8995 6.75 16V13.25H12H17.25V14H18.75V13.25V12C18.75 8.53845 16.1444 5.68548 12.7875 5.29544ZM11.25 6.80317C10.7977 6.86787 10.3639 6.99023 9.95646 7.16257C8.94586 7.59002 8.09695 8.32491 7.527 9.25C7.12281 9.90603 6.85891 10.6577 6.77711 11.4632C6.76747 11.5581 6.76036 11.6537 6.75585 11.75H11.25V6.80317ZM12.75 11.75V6.80317C15.2136 7.15556 17.1255 9.21831 17.2442 11.75H12.75ZM16.5 14.45C15.3558 14.45 14.3216 14.9253 13.5858 15.6875C13.3269 15.9557 13.3345 16.383 13.6027 16.6419C13.8709 16.9008 14.2982 16.8933 14.5571 16.6251C15.049 16.1156 15.737 15.8 16.5 15.8C17.9848 15.8 19.1897 16.9986 19.1999 18.481V18.5C19.1999 18.7541 19.3403 18.9754 19.5478 19.0906C19.6447 19.1444 19.7563 19.175 19.875 19.175C20.2478 19.175 20.55 18.8728 20.55 18.5L20.5499 18.4768V15.5C20.5499 15.1272 20.2477 14.825 19.8749 14.825C19.5083 14.825 19.21 15.1172 19.2002 15.4814C18.4836 14.84 17.5373 14.45 16.5 14.45ZM13.8002 18.5C13.8002 18.1272 13.498 17.825 13.1252 17.825C12.7524 17.825 12.4502 18.1272 12.4502 18.5V21.5C12.4502 21.8728 12.7524 22.175 13.1252 22.175C13.4918 22.175 13.7901 21.8828 13.7999 21.5185C14.5165 22.16 15.4628 22.55 16.5002 22.55C17.5924 22.55 18.5849 22.1167 19.3127 21.4141C19.581 21.1552 19.5885 20.7279 19.3296 20.4597C19.0707 20.1915 18.6434 20.1839 18.3751 20.4428C17.8888 20.9123 17.2288 21.2 16.5002 21.2C15.009 21.2 13.8002 19.9912 13.8002 18.5Z";
                    mouseSetting._showMouseSyncBtn.PathData = (Geometry)_converter.ConvertFromString(mouseSyncData);
                    mouseSetting._showMouseSyncBtn.Command = new RelayCommand(MouseSyncInWindowCommand);
                    CreateToolTip(mouseSetting._showMouseSyncBtn, "tg.right.grid.tip.for.key.setting.mouse.sync.desc.tip");
                    mouseSetting._showMouseSyncBtnLabel.SetResourceReference(TextBlock.TextProperty, "tg.right.grid.tip.for.key.setting.mouse.sync.tip");
                    _rightBarUserControlList.Add(mouseSetting);
                    break;
                case "PAUSE_SCREEN":
                    RightBarButtonNormol pauseBut = new RightBarButtonNormol() { Name = name };
                    pauseBut.Focusable = false;
                    // The pause button starts with the pause icon. ChangeScreenIconToStop and
                    // ChangeScreenIconToResume switch between this icon and the resume icon later.
                    pauseBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(pauseScrrenData);
                    // Every plain action button below follows one pattern: set the icon, bind the
                    // click to a handler that closes the toolbar overflow, set the localized
                    // label, and collapse the button if the layout says to hide it.
                    pauseBut._clickButton.Command = new RelayCommand(StopScreenCommand);
                    pauseBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.pause");
                    if (!isShow)
                        pauseBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(pauseBut);
                    break;
                case "FULL_SCREEN":
                    RightBarButtonNormol fullBut = new RightBarButtonNormol() { Name = name };
                    fullBut.Focusable = false;
                    string fullScreenData = "M0 7.73537C0 8.18854 0.367283 8.55689 0.819138 8.55689C1.27341 8.55689 1.63827 8.18854 1.63827 7.73537V2.73129L5.91239 7.06343C6.07199 7.22545 6.28237 7.30767 6.49516 7.30767C6.70312 7.30767 6.91109 7.22787 7.0731 7.07069C7.39472 6.75149 7.39955 6.23159 7.08036 5.90997L2.87058 1.64304H7.3964C7.84825 1.64304 8.21554 1.27469 8.21554 0.821519C8.21554 0.368351 7.84825 0 7.3964 0H2.52749C1.13326 0 0 1.13656 0 2.53484V7.73537ZM18.3617 7.73537C18.3617 8.18854 18.729 8.55689 19.1809 8.55689C19.6327 8.55689 20 8.18854 20 7.73537V2.53484C20 1.13656 18.8667 0 17.4725 0H12.8307C12.3789 0 12.0116 0.368351 12.0116 0.821519C12.0116 1.27469 12.3789 1.64304 12.8307 1.64304H17.1533L12.9444 5.85194C12.6252 6.17355 12.6252 6.69345 12.9444 7.01265C13.104 7.17225 13.3144 7.25205 13.5247 7.25205C13.7327 7.25205 13.9431 7.17225 14.1027 7.01265L18.3617 2.75585V7.73537ZM2.52749 20H7.39882C7.85067 20 8.21554 19.6341 8.21554 19.1809C8.21554 18.7277 7.84825 18.3594 7.3964 18.3594H2.76078L7.11905 14.0011C7.43824 13.6795 7.43824 13.1596 7.11905 12.8404C6.79743 12.5212 6.27753 12.5212 5.95833 12.8404L1.63827 17.1605V12.2671C1.63827 11.8115 1.27099 11.4455 0.819138 11.4455C0.367283 11.4455 0 11.8139 0 12.2671V17.4652C0 18.8634 1.13326 20 2.52749 20ZM12.8307 20H17.4725C18.8667 20 20 18.8634 20 17.4676V12.2671C20 11.8139 19.6327 11.4455 19.1809 11.4455C18.729 11.4455 18.3617 11.8139 18.3617 12.2671V17.3098L14.0446 12.9299C13.7254 12.6083 13.2055 12.6034 12.8839 12.9226C12.5623 13.2418 12.5575 13.7617 12.8767 14.0833L17.0869 18.357H12.8307C12.3789 18.357 12.0116 18.7253 12.0116 19.1785C12.0116 19.6316 12.3789 20 12.8307 20Z";
                    fullBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(fullScreenData);
                    fullBut._clickButton.Command = new RelayCommand(FullScreenCommand);
                    fullBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.fullScreen");
                    if (!isShow)
                        fullBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(fullBut);
                    break;
                case "BEST_SCREEN":
                    RightBarButtonNormol bestBut = new RightBarButtonNormol() { Name = name };
                    bestBut.Focusable = false;
                    string bestScreenData = "M18.7311 6.64522C18.7311 5.16681 17.5267 3.96274 16.0478 3.96274H7.95219C6.47332 3.96274 5.26889 5.16681 5.26889 6.64522V11.3395C5.26889 12.818 6.47332 14.022 7.95219 14.022H16.0631C17.5419 14.022 18.7464 12.818 18.7464 11.3395V6.64522H18.7311ZM16.7339 11.3548C16.7339 11.7206 16.429 12.0406 16.0478 12.0406H7.95219C7.58628 12.0406 7.26612 11.7206 7.26612 11.3548V6.64522C7.26612 6.26418 7.57104 5.95936 7.95219 5.95936H16.0631C16.4442 5.95936 16.7491 6.26418 16.7491 6.64522V11.3548H16.7339ZM5.49758 16.9941C5.49758 17.5428 5.05544 18 4.49134 18C2.5551 18 0.984756 16.4454 0.984756 14.5402V3.45978C1 1.55461 2.57034 0 4.50659 0C5.05544 0 5.51282 0.441998 5.51282 1.00593C5.51282 1.56986 5.05544 1.99661 4.50659 1.99661C3.6833 1.99661 3.01248 2.65199 3.01248 3.45978V14.5402C3.01248 15.348 3.6833 16.0034 4.50659 16.0034C5.05544 16.0034 5.49758 16.4454 5.49758 16.9941ZM23 3.45978V14.5402C23 16.4454 21.4297 18 19.4934 18C18.9446 18 18.4872 17.558 18.4872 16.9941C18.4872 16.4454 18.9293 15.9881 19.4934 15.9881C20.3167 15.9881 20.9875 15.3328 20.9875 14.525V3.45978C20.9875 2.65199 20.3167 1.99661 19.4934 1.99661C18.9446 1.99661 18.4872 1.55461 18.4872 0.990686C18.4872 0.426757 18.9598 0 19.5087 0C21.4297 0 23 1.55461 23 3.45978Z";
                    bestBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(bestScreenData);
                    bestBut._clickButton.Command = new RelayCommand(BestScreenCommand);
                    bestBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.mobileDialog.zoom");
                    if (!isShow)
                        bestBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(bestBut);
                    break;
                case "SCREEN_SHOT":
                    RightBarButtonMorePopup shotBut = new RightBarButtonMorePopup() { Name = name };
                    shotBut.Focusable = false;
                    string screenShotData = "M7.09337 10.5313C7.09337 8.83426 8.40361 7.47026 10 7.47026C11.5964 7.47026 12.8916 8.85012 12.9066 10.5472C12.9066 11.3878 12.5753 12.1649 12.0181 12.7359C11.4759 13.2752 10.7681 13.5924 10 13.5924C8.38855 13.5924 7.09337 12.2284 7.09337 10.5313ZM13.6411 7.75314C12.8271 6.56506 11.5015 5.78906 10 5.78906C8.49993 5.78906 7.16999 6.56354 6.35473 7.75314H1.65663V6.39175C1.65663 4.96431 2.75602 3.8065 4.11145 3.8065H6.29518L6.65663 2.77557C6.85241 2.15702 7.40964 1.74465 8.04217 1.74465H11.9578C12.5904 1.74465 13.1476 2.15702 13.3434 2.77557L13.7048 3.8065H15.8886C17.244 3.8065 18.3434 4.96431 18.3434 6.39175V7.75314H13.6411ZM14.3162 9.21754C14.4281 9.63027 14.488 10.0658 14.488 10.5155C14.488 11.8477 13.9608 13.0531 13.1175 13.9255C12.3193 14.7502 11.2048 15.2577 10 15.2577C7.51506 15.2577 5.51205 13.1324 5.51205 10.5313C5.50943 10.0756 5.56846 9.6348 5.68087 9.21754H1.65663V15.686C1.65663 17.1134 2.75602 18.2712 4.11145 18.2712H15.8886C17.244 18.2712 18.3434 17.1134 18.3434 15.686V9.21754H14.3162ZM14.8343 2.10944C14.4127 0.872324 13.3133 0 12.003 0H7.99699C6.68675 0 5.58735 0.872324 5.18072 2.09358H4.00602C1.79217 2.09358 0 3.98097 0 6.31245V15.797C0 18.1126 1.79217 20 4.00602 20.0159H16.009C18.2229 20.0159 20.0151 18.1285 20.0151 15.797V6.32831C20.0151 3.99683 18.2229 2.10944 16.009 2.10944H14.8343ZM14.6687 4.74227H16.0994C16.5964 4.74227 17.003 5.13878 17.003 5.64632C17.003 6.15385 16.5964 6.55036 16.0994 6.55036H14.6687C14.1717 6.55036 13.7651 6.13799 13.7651 5.64632C13.7651 5.13878 14.1717 4.74227 14.6687 4.74227Z";
                    shotBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(screenShotData);
                    shotBut._clickButton.Command = new RelayCommand(AptureScreenCommand);
                    shotBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.mainframe.setting.shortcut.page.screenshot");
                    if (!isShow)
                        shotBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(shotBut);
                    // Screenshot and record buttons carry a second, gear-style button from
                    // moreSettingData that opens their settings. It is configured after the
                    // control has already been added to the list, which works because the list
                    // holds the same instance.
                    shotBut._otherSetButton.PathData = (Geometry)_converter.ConvertFromString(moreSettingData);
                    shotBut._otherSetButton.Command = new RelayCommand(ScreenShotSettingCommand);
                    break;
                case "SCREEN_RECORD":
                    RightBarButtonMorePopup recordBut = new RightBarButtonMorePopup() { Name = name };
                    recordBut.Focusable = false;
                    // The record button starts with the idle record icon. ChangeRecordScreenState
                    // swaps it for the stop icon while recording.
                    recordBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(recordNormol);
                    recordBut._clickButton.Command = new RelayCommand(RecordScreenCommand);
                    recordBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.mainframe.setting.shortcut.page.record");
                    if (!isShow)
                        recordBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(recordBut);
                    recordBut._otherSetButton.PathData = (Geometry)_converter.ConvertFromString(moreSettingData);
                    recordBut._otherSetButton.Command = new RelayCommand(RecordScreenMoreSettingCommand);
                    // The three checkboxes in the record popup each write their own INI key
                    // through their own handler.
                    recordBut._systemSound.Command = new RelayCommand(RecordScreenMoreSettingSystemSoundCommand);
                    recordBut._micSound.Command = new RelayCommand(RecordScreenMoreSettingMicSoundCommand);
                    recordBut._sampling.Command = new RelayCommand(RecordScreenMoreSettingSamplingCommand);
                    break;
                case "SOUND_SETTING":
                    RightBarButtonMoreTwoPopup soundBut = new RightBarButtonMoreTwoPopup() { Name = name };
                    soundBut.Focusable = false;
                    // The sound button starts with the stopped icon. ChangeAudioStateBySelect
                    // replaces icon, label and colors according to the transfer mode.
                    soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundStop);
                    soundBut._clickButton.Command = new RelayCommand(TransferSoundCommand);
                    soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.transfer");
                    // Makes the enabled-state background fully transparent (alpha 00). The colored
                    // mode backgrounds set later are applied to btn_Background instead.
                    soundBut._clickButton.IsEnabledBackground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000"));
                    if (!isShow)
                        soundBut.Visibility = Visibility.Collapsed;
                    // The volume buttons send fixed key codes to the device through VolMinCmd and
                    // VolMaxCmd.
                    soundBut.PART_VolMin.Command = new RelayCommand(VolMinCmd);
                    soundBut.PART_VolMax.Command = new RelayCommand(VolMaxCmd);
                    // Mouse enter and leave on the main sound button are routed to commands
                    // through behavior triggers, in the same way as the slider trigger on the
                    // key-mapping button.
                    InvokeCommandAction enterAction = new InvokeCommandAction() { Command = SoundMouseEnterCommand };
                    Microsoft.Xaml.Behaviors.EventTrigger enterTrigger = new Microsoft.Xaml.Behaviors.EventTrigger() { EventName = "MouseEnter" };
                    enterTrigger.Actions.Add(enterAction);
                    InvokeCommandAction leaveAction = new InvokeCommandAction() { Command = SoundMouseLeaveCommand };
                    Microsoft.Xaml.Behaviors.EventTrigger leaveTrigger = new Microsoft.Xaml.Behaviors.EventTrigger() { EventName = "MouseLeave" };
                    leaveTrigger.Actions.Add(leaveAction);
                    Interaction.GetTriggers(soundBut._clickButton).Add(enterTrigger);
                    Interaction.GetTriggers(soundBut._clickButton).Add(leaveTrigger);
                    // The secondary button opens the volume popup through SoundSettingCommand.
                    soundBut._otherSetButton.Command = new RelayCommand(SoundSettingCommand);
                    CreateToolTip(soundBut._otherSetButton, "tg.mainframe.setting.shortcut.page.volume.level.tooltip");
                    _rightBarUserControlList.Add(soundBut);
                    break;
                case "BREATH_SCREEN":
                    RightBarButtonNormol breathBut = new RightBarButtonNormol() { Name = name };
                    breathBut.Focusable = false;
                    // The breath button starts in the "screen on" look. setScreenBreathState
                    // switches its icon, label and background when breath control is toggled.
                    breathBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(screenPoweroffData);
                    breathBut._clickButton.Command = new RelayCommand(PowerOffControlCommand);
                    breathBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.breath.screen");
                    if (!isShow)
                        breathBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(breathBut);
                    break;
                case "HIDE_BORDER":
                    RightBarButtonNormol hideBut = new RightBarButtonNormol() { Name = name };
                    hideBut.Focusable = false;
                    string hideBorderData = "M17.5 16H2.5C1.12565 16 0 14.8957 0 13.5474V4.08347C0 3.63403 0.379581 3.26164 0.837696 3.26164C1.29581 3.26164 1.67539 3.63403 1.67539 4.08347V13.5474C1.67539 13.9968 2.05497 14.3692 2.51309 14.3692H17.5131C17.9712 14.3692 18.3508 13.9968 18.3508 13.5474V2.45265C18.3508 2.00321 17.9712 1.63082 17.5131 1.63082H9.1623C8.70419 1.63082 8.32461 1.25843 8.32461 0.808989C8.32461 0.359551 8.70419 0 9.1623 0H17.5C18.8743 0 20 1.10433 20 2.45265V13.5474C20 14.8957 18.8743 16 17.5 16ZM0.837696 0C0.379581 0 0 0.372392 0 0.82183C0 1.27127 0.379581 1.64366 0.837696 1.64366C1.29581 1.64366 1.67539 1.27127 1.67539 0.82183C1.67539 0.372392 1.29581 0 0.837696 0ZM3.3377 0C2.86649 0 2.5 0.372392 2.5 0.82183C2.5 1.27127 2.87958 1.64366 3.3377 1.64366C3.79581 1.64366 4.17539 1.27127 4.17539 0.82183C4.17539 0.372392 3.79581 0 3.3377 0ZM5.8377 0C5.36649 0 5 0.372392 5 0.82183C5 1.27127 5.36649 1.63082 5.8377 1.63082C6.29581 1.63082 6.67539 1.25843 6.67539 0.808989C6.6623 0.372392 6.29581 0 5.8377 0Z";
                    hideBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(hideBorderData);
                    hideBut._clickButton.Command = new RelayCommand(HideBorderCommand);
                    hideBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.hide.border");
                    if (!isShow)
                        hideBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(hideBut);
                    break;
                case "LIVE_STREAMING":
                    RightBarButtonNormol liveBut = new RightBarButtonNormol() { Name = name };
                    liveBut.Focusable = false;
                    // The live button starts with the start icon. ChangeLiveSteamingBtnStyle
                    // switches to the red stop icon.
                    liveBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(startLive);
                    liveBut._clickButton.Command = new RelayCommand(LiveSteamingCommand);
                    liveBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.live.streaming");
                    if (!isShow)
                        liveBut.Visibility = Visibility.Collapsed;
                    _rightBarUserControlList.Add(liveBut);
                    break;
            }
        }

        /// <summary>
        /// Attaches a hover tooltip to element, shown below it. The tooltip is a white,
        /// black-bordered, rounded card holding bold wrapped text. MaxWidth 200 makes long
        /// localized text wrap onto more lines rather than widen the card.
        /// </summary>
        private void CreateToolTip(DependencyObject element, string tips)
        {
            Poptip popTip = new Poptip();
            popTip.Background = Brushes.Transparent;
            popTip.Padding = new Thickness(0.0);
            popTip.BorderThickness = new Thickness(0.0);
            // Hover mode makes the tip appear on pointer-over, without a click. The Poptip's own
            // background and padding are cleared so that only the Border card is visible.
            popTip.HitMode = HandyControl.Data.Enum.HitMode.Hover;
            popTip.PlacementType = HandyControl.Data.PlacementType.Bottom;
            Border border = new Border()
            {
                CornerRadius = new CornerRadius(10.0),
                MaxWidth = 200.0,
                BorderThickness = new Thickness(1.0),
                BorderBrush = System.Windows.Media.Brushes.Black,
                Background = System.Windows.Media.Brushes.White
            };
            TextBlock blockTip = new TextBlock()
            {
                TextWrapping = System.Windows.TextWrapping.Wrap,
                FontSize = 13.0,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(8.0),
                LineHeight = 20.0,
                TextAlignment = System.Windows.TextAlignment.Left,
                Foreground = System.Windows.Media.Brushes.Black
            };
            // tips is a resource key, not literal text. The text is bound by resource reference,
            // so it follows language changes.
            blockTip.SetResourceReference(TextBlock.TextProperty, tips);
            border.Child = blockTip;
            popTip.Content = border;
            // Attaches the Poptip to the element through the library's attached AdornerElement
            // property. Calling this again on the same element sets a new instance.
            AdornerElement.SetInstance(element, popTip);
        }

        /// <summary>
        /// Sends a fixed key code to the device with 3 as the second argument. VolMinCmd sends the
        /// next lower code. Nothing is sent if the window or its connection manager is null.
        /// </summary>
        private void VolMaxCmd(object obj)
        {
            window?.ConnectControlManager?.SendKeyEvents(65476, 3);
        }

        private void VolMinCmd(object obj)
        {
            window?.ConnectControlManager?.SendKeyEvents(65475, 3);
        }

        /// <summary>
        /// These properties are expression-bodied, so each read returns a new RelayCommand wrapping
        /// the same handler. Code that stores the command keeps one instance, and code that reads
        /// the property repeatedly gets a different one each time.
        /// </summary>
        public RelayCommand SoundMouseEnterCommand => new(ExecuteMouseEnterCommand);
        public RelayCommand SoundMouseLeaveCommand => new(ExecuteMouseLeaveCommand);
        public RelayCommand KeyTransSliderValChangedCommand => new(ExecuteKeyMapTransValueChangedCommand);
        public RelayCommand SoundValChangedCommand => new(ExecuteSoundValChangedCommand);
        /// <summary>
        /// Backing list of every right-bar control, in layout order. Button lookups, the view's bar
        /// binding and all state updates read it.
        /// </summary>
        private ObservableCollection<UserControl> _rightBarUserControlList;
        /// <summary>
        /// Replacing the whole collection raises change notification for the view binding. Adding
        /// to or removing from the collection is reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<UserControl> RightBarUserControlList
        {
            get
            {
                return _rightBarUserControlList;
            }
            set
            {
                _rightBarUserControlList = value;
                this.OnPropertyChanged("RightBarUserControlList");
            }
        }
        /// <summary>
        /// Linear search by the layout key, returning the first match, or null when the list is
        /// empty or no control has that name. Despite its name, it returns any control type, and
        /// callers use "as" to cast, so a wrong type also ends up as null.
        /// </summary>
        public UserControl GetRightBarButtonNormolByName(string name)
        {
            if (_rightBarUserControlList != null && _rightBarUserControlList.Count > 0)
            {
                return _rightBarUserControlList.FirstOrDefault(x => x.Name == name);
            }
            else
                return null;
        }

        /// <summary>
        /// Plain accessors over the helper-window fields, letting other code open or clear those
        /// windows so this class can close them later.
        /// </summary>
        public THA.THABuyWnd ThaBuyWnd
        {
            get { return thaBuyWnd; }
            set { thaBuyWnd = value; }
        }

        public THA.BluetoothReceiverBuyWnd ReceiverBuyWnd
        {
            get { return receiverBuyWnd; }
            set { receiverBuyWnd = value; }
        }

        public ScreenRestControlTip RestControlTip
        {
            get { return restControlTip; }
            set { restControlTip = value; }
        }

        public RestartMobileTip RestartMobileWnd
        {
            get { return restartMobileWnd; }
            set { restartMobileWnd = value; }
        }


        /// <summary>
        /// Exposes the owning window. Setting it changes the target of every handler here, but it
        /// does not rebuild buttons that were already created.
        /// </summary>
        public DevicesMainWindow MainWindow
        {
            set { window = value; }
            get { return window; }
        }
        /// <summary>
        /// Minimum gap, in the units returned by Constants.getCurrentTimeMillis, between two
        /// handled clicks of the sound-transfer button in non-international mode.
        /// </summary>
        public static int MIN_CLICK_DELAY_TIME = 2000;

        #region 按钮路径数据
        /// <summary>
        /// Shared Geometry converter set in the constructor. Every PathData assignment in this
        /// class depends on it.
        /// </summary>
        TypeConverter _converter = null;

        /// <summary>
        /// Owning window. Most handlers test it for null first and do nothing when it is missing.
        /// </summary>
        DevicesMainWindow window = null;

        /// <summary>
        /// Icon path strings held as instance fields. Field initializers run before the constructor
        /// body, so these are ready by the time AddToRightBar reads them.
        /// </summary>
        string pauseScrrenData = "M9.5 8C9.5 7.44772 9.05228 7 8.5 7C7.94771 7 7.5 7.44772 7.5 8H9.5ZM7.5 14C7.5 14.5523 7.94771 15 8.5 15C9.05228 15 9.5 14.5523 9.5 14H7.5ZM14.5 8C14.5 7.44772 14.0523 7 13.5 7C12.9477 7 12.5 7.44772 12.5 8H14.5ZM12.5 14C12.5 14.5523 12.9477 15 13.5 15C14.0523 15 14.5 14.5523 14.5 14H12.5ZM11 22C17.0751 22 22 17.0751 22 11H20C20 15.9706 15.9706 20 11 20V22ZM22 11C22 4.92487 17.0751 0 11 0V2C15.9706 2 20 6.02943 20 11H22ZM11 0C4.92487 0 0 4.92487 0 11H2C2 6.02943 6.02944 2 11 2V0ZM0 11C0 17.0751 4.92487 22 11 22V20C6.02944 20 2 15.9706 2 11H0ZM7.5 8V14H9.5V8H7.5ZM12.5 8V14H14.5V8H12.5Z";

        string resumeScrrenData = "M9.80465 7.05271L14.3395 9.69803C15.106 10.1452 15.1388 11.2408 14.4005 11.733L9.86564 14.7562C9.06817 15.2879 8 14.7162 8 13.7578V8.08924C8 7.1631 9.00466 6.58605 9.80465 7.05271Z M11 0C4.92487 0 0 4.92487 0 11C0 17.0751 4.92487 22 11 22C17.0751 22 22 17.0751 22 11C22 4.92487 17.0751 0 11 0ZM2 11C2 6.02943 6.02943 2 11 2C15.9706 2 20 6.02943 20 11C20 15.9706 15.9706 20 11 20C6.02943 20 2 15.9706 2 11Z";

        /// <summary>
        /// Lock and unlock icons for the key-mapping lock button. The unlock icon is the initial
        /// one.
        /// </summary>
        string lockKeyData = "M 4.664,8.48532L 4.664,9.65201C 4.664,9.91202 4.46933,10.1707 4.14533,10.1707C 3.88667,10.1707 3.692,9.91202 3.692,9.65201L 3.692,8.48532C 3.432,8.29068 3.23733,7.96671 3.23733,7.64267C 3.23733,7.05869 3.692,6.66934 4.21067,6.66934C 4.72933,6.66934 5.18266,7.05869 5.18266,7.64267C 5.18266,8.03201 4.988,8.35602 4.664,8.48532 Z M 2.52533,3.36801C 2.52533,2.44135 3.284,1.68402 4.21067,1.68402C 5.12133,1.68402 5.86133,2.42001 5.88533,3.32401L 5.88533,5.05203L 2.52533,5.05203M 7.58133,5.05338L 7.58133,3.19867C 7.492,1.4267 6.00534,3.05176e-005 4.21067,3.05176e-005C 2.35866,3.05176e-005 0.841334,1.51468 0.841334,3.36801L 0.841334,5.05203C 0.421331,5.05203 0,5.47333 0,5.89468L 0,10.9467C 0,11.368 0.421331,11.7893 0.841334,11.7893L 7.57867,11.7893C 7.99999,11.7893 8.42,11.368 8.42,10.9467L 8.42,5.89468C 8.42,5.47467 8.00133,5.05466 7.58133,5.05338 Z ";

        string unLockKeyData = "M 3.23867,7.64264C 3.23867,7.06 3.692,6.67062 4.21066,6.67062C 4.72933,6.67062 5.18267,7.06 5.18267,7.64264C 5.18267,8.03195 4.98933,8.35599 4.66533,8.48532L 4.66533,9.65201C 4.66533,9.91196 4.47066,10.1706 4.14667,10.1706C 3.88667,10.1706 3.692,9.91196 3.692,9.65201L 3.692,8.48532C 3.43333,8.29062 3.23867,7.96664 3.23867,7.64264 Z M 0,5.89462L 0,10.948C 0,11.368 0.421326,11.7893 0.842662,11.7893L 7.57866,11.7893C 8,11.7893 8.42133,11.368 8.42133,10.948L 8.42133,5.89462C 8.42133,5.47333 8,5.05331 7.57866,5.05331L 2.52666,5.05331L 2.52666,3.36798C 2.52666,2.44266 3.28533,1.68399 4.21066,1.68399C 5.13733,1.68399 5.89466,2.44266 5.89466,3.36798L 7.57866,3.36798C 7.57866,1.51596 6.064,-3.05176e-005 4.21066,-3.05176e-005C 2.35866,-3.05176e-005 0.842662,1.51596 0.842662,3.36798L 0.842662,5.05331C 0.421326,5.05331 0,5.47333 0,5.89462 Z ";

        /// <summary>
        /// Sound-transfer icons. soundStop is the idle icon, soundPalying is set by
        /// ChangeSoundIconToPlay, and the remaining ones are chosen per transfer mode in
        /// ChangeAudioStateBySelect.
        /// </summary>
        string soundPalying = "M15.1744 13.6262C14.9651 13.6262 14.7558 13.5146 14.6163 13.3054C14.3837 12.9428 14.4419 12.4128 14.7442 12.1339C15.3256 11.59 15.6512 10.781 15.6512 9.90237C15.6512 9.12134 15.3721 8.3682 14.8953 7.82427C14.6163 7.51743 14.593 6.98745 14.8488 6.63877C15.1047 6.30404 15.5465 6.27615 15.8372 6.58298C16.6047 7.43375 17.0465 8.63319 17.0465 9.88842C17.0465 11.2831 16.5116 12.5802 15.593 13.4449C15.4767 13.5704 15.3256 13.6262 15.1744 13.6262ZM16.0116 2.76151C15.5698 2.53835 15.0581 2.7894 14.8721 3.31939C14.686 3.84937 14.8953 4.46304 15.3372 4.68619C17.1163 5.59275 18.2674 7.67085 18.2674 9.98605C18.2674 12.3291 17.093 14.4212 15.2907 15.3138C14.8488 15.537 14.6279 16.1367 14.814 16.6806C14.9535 17.0851 15.2791 17.3361 15.6163 17.3361C15.7209 17.3361 15.8372 17.3082 15.9419 17.2524C18.407 16.0391 20.0116 13.1939 20.0116 9.98605C20 6.83403 18.4302 3.98884 16.0116 2.76151ZM12.9535 2.39888V17.6151C12.9535 18.94 12.0698 20.0139 10.9767 20.0139C10.814 20.0139 10.6628 19.9582 10.5233 19.8605L3.0814 14.463H2.24419C1.01163 14.463 0 13.2357 0 11.7434V8.25662C0 6.7643 1.01163 5.53696 2.24419 5.53696H3.0814L10.5233 0.13947C10.6628 0.055788 10.814 0 10.9767 0C12.0698 0 12.9535 1.07392 12.9535 2.39888ZM2.2907 12.371L2.24419 7.64296C1.97674 7.64296 1.74419 7.9219 1.74419 8.25662V11.7434C1.74419 12.0781 1.97674 12.371 2.24419 12.371H2.2907ZM11.2093 2.39888C11.2093 2.30126 11.1744 2.21757 11.1163 2.16179L4.03488 7.29428V12.7057L11.1163 17.8382C11.1744 17.7824 11.2093 17.6987 11.2093 17.6011V2.39888Z";

        string soundStop = "M19.7446 12.9632C20.0941 13.3241 20.0941 13.907 19.7446 14.2817C19.5699 14.4622 19.3414 14.5593 19.1129 14.5593C18.8844 14.5593 18.6559 14.4622 18.4812 14.2817L16.1156 11.839L13.75 14.2817C13.5753 14.4622 13.3468 14.5593 13.1183 14.5593C12.8898 14.5593 12.6613 14.4622 12.4866 14.2817C12.1371 13.9209 12.1371 13.338 12.4866 12.9632L14.8522 10.5205L12.4731 8.07772C12.1237 7.71686 12.1237 7.13393 12.4731 6.75919C12.8226 6.39833 13.3871 6.39833 13.75 6.75919L16.1156 9.20194L18.4812 6.75919C18.8306 6.39833 19.3952 6.39833 19.7581 6.75919C20.1075 7.12005 20.1075 7.70298 19.7581 8.07772L17.3925 10.5205L19.7446 12.9632ZM14.9866 17.238V17.696C14.9866 18.9591 13.9919 19.9861 12.7823 19.9861C12.621 19.9861 12.4597 19.9445 12.3118 19.8473L3.52151 14.365H2.51344C1.12903 14.3928 0 13.213 0 11.7696V8.23039C0 6.78695 1.12903 5.60722 2.51344 5.60722H3.53495L12.3253 0.138792C12.4597 0.0416377 12.621 0 12.7823 0C13.9919 0 14.9866 1.02706 14.9866 2.30396V3.12283C14.9866 3.63636 14.5833 4.05274 14.086 4.05274C13.5887 4.05274 13.1855 3.63636 13.1855 3.12283V2.30396C13.1855 2.1374 13.0914 1.98473 12.957 1.91534L4.48925 7.20333V12.8383L12.957 18.1263C13.0914 18.0569 13.1855 17.9042 13.1855 17.7377V17.2797C13.1855 16.7661 13.5887 16.3498 14.086 16.3498C14.5833 16.3498 14.9866 16.7245 14.9866 17.238ZM2.70161 7.46704H2.51344C2.12366 7.46704 1.80108 7.81402 1.80108 8.23039V11.7557C1.80108 12.1721 2.12366 12.5191 2.51344 12.5191H2.70161V7.46704Z";

        string soundTha = "M9.99385 0C3.33128 0 0 3.33128 0 9.99385C0 16.6564 3.33128 19.9877 9.99385 19.9877C16.6564 19.9877 19.9877 16.6564 19.9877 9.99385C20 3.33128 16.6687 0 9.99385 0ZM10.5716 13.9889C10.3135 14.9109 9.35464 14.6773 9.0965 14.4683C8.99816 14.3946 8.42041 13.7062 7.78119 12.9441C7.63368 12.9932 7.49846 13.0301 7.33866 13.0301H5.51936C4.83098 13.0301 4.27781 12.477 4.27781 11.7886V8.67855C4.27781 7.99017 4.83098 7.437 5.51936 7.437H7.33866C7.48617 7.437 7.63368 7.46159 7.75661 7.51076C8.38353 6.7732 8.96128 6.1094 9.0965 5.99877C9.31776 5.82667 10.2028 5.49478 10.5347 6.4536C10.6085 6.63798 11.051 8.23602 11.051 9.96927C11.051 11.8869 10.6085 13.8537 10.5716 13.9889ZM13.3743 12.3417C13.1653 12.8211 12.7351 12.9809 12.5138 12.7474C12.2926 12.5261 12.2803 12.1082 12.4155 11.7886C12.8089 10.8789 12.8089 9.79717 12.4155 8.88752C12.2803 8.56792 12.2926 8.14997 12.5138 7.91641C12.7351 7.69514 13.1776 7.85495 13.3743 8.33436C13.9152 9.5882 13.9152 11.0756 13.3743 12.3417ZM15.378 13.1162C15.0953 13.78 14.5175 14.0012 14.2102 13.6816C13.9029 13.3743 14.2963 12.7843 14.4806 12.3417C15.0215 11.0756 14.9478 9.5882 14.3946 8.33436C14.2102 7.87953 13.8906 7.30178 14.1979 6.99447C14.5052 6.68715 15.083 6.90842 15.3657 7.55993C16.1401 9.30547 16.1401 11.3706 15.378 13.1162Z";

        string soundThb = "M0 4.99676C0 2.23948 2.23948 0 4.99676 0H15.0032C17.7605 0 20 2.23948 20 4.99676V15.0032C20 17.7605 17.7605 20 15.0032 20H4.99676C2.23948 20 0 17.7605 0 15.0032V4.99676ZM9.75 5C10.1642 5 10.5 5.33579 10.5 5.75V14.75C10.5 15.1642 10.1642 15.5 9.75 15.5C9.33579 15.5 9 15.1642 9 14.75V5.75C9 5.33579 9.33579 5 9.75 5ZM13.5 7.75C13.5 7.33579 13.1642 7 12.75 7C12.3358 7 12 7.33579 12 7.75V12.75C12 13.1642 12.3358 13.5 12.75 13.5C13.1642 13.5 13.5 13.1642 13.5 12.75V7.75ZM16.5 8.75C16.5 8.33579 16.1642 8 15.75 8C15.3358 8 15 8.33579 15 8.75V11.75C15 12.1642 15.3358 12.5 15.75 12.5C16.1642 12.5 16.5 12.1642 16.5 11.75V8.75ZM7.5 7.75C7.5 7.33579 7.16421 7 6.75 7C6.33579 7 6 7.33579 6 7.75V12.75C6 13.1642 6.33579 13.5 6.75 13.5C7.16421 13.5 7.5 13.1642 7.5 12.75V7.75ZM3.75 8C4.16421 8 4.5 8.33579 4.5 8.75V11.75C4.5 12.1642 4.16421 12.5 3.75 12.5C3.33579 12.5 3 12.1642 3 11.75V8.75C3 8.33579 3.33579 8 3.75 8Z";

        string soundThc = "M11.2 5.65161V8.43871L12.6064 7.03226L11.2 5.65161Z M11.2 14.3355L12.6064 12.929L11.2 11.5355V14.3355Z M15.2516 0H4.76128C2.12903 0 0 2.12903 0 4.76129V15.2387C0 17.871 2.12903 20 4.76128 20H15.2387C17.8709 20 19.9999 17.871 19.9999 15.2387V4.76129C20.0128 2.12903 17.8709 0 15.2516 0ZM14.1677 13.2258C14.129 13.3032 14.0774 13.3806 14.0258 13.4323L11.058 16.3097C11.0451 16.3226 11.0322 16.3484 11.0064 16.3613C10.9935 16.3742 10.9677 16.3871 10.9548 16.4129C10.8516 16.5161 10.6967 16.5548 10.5548 16.5548H10.5419C10.4516 16.5548 10.3742 16.5419 10.2838 16.5032C10.2064 16.4774 10.129 16.4258 10.0645 16.3613C9.99997 16.2968 9.94836 16.2323 9.92255 16.1419C9.88384 16.0645 9.87094 15.9742 9.87094 15.8839V11.6L6.96772 14.4774C6.83869 14.5806 6.67095 14.6452 6.50321 14.6581C6.41288 14.6581 6.33546 14.6452 6.25805 14.6065C6.18063 14.5677 6.10321 14.529 6.0516 14.4645C5.80643 14.2194 5.80643 13.8065 6.0516 13.5484L9.63868 10L6.03869 6.45161C5.79353 6.20645 5.79353 5.79355 6.03869 5.53548C6.28385 5.27742 6.69675 5.29032 6.96772 5.53548L9.88384 8.4129V4.09032C9.88384 3.92258 9.94836 3.75484 10.0774 3.6129C10.3226 3.35484 10.7355 3.35484 11.0064 3.6129L14 6.58064C14.0645 6.64516 14.1161 6.70968 14.1419 6.7871C14.1806 6.89032 14.1935 6.96774 14.1935 7.05806C14.1935 7.14839 14.1806 7.22581 14.1419 7.30323C14.1032 7.38064 14.0516 7.45806 14 7.50968L11.4838 10L14.0258 12.5161C14.0903 12.5806 14.1419 12.6452 14.1677 12.7226C14.2064 12.8 14.2193 12.8903 14.2193 12.9677C14.2193 13.0581 14.2064 13.1484 14.1677 13.2258Z";

        string soundMic = "M0 10.1284C0 2.10526 4.33667 0 10.2425 0C16.1341 0 20 2.10526 20 10.1284C20 18.1643 16.2482 20 10.3566 20C4.46506 20 0 18.1515 0 10.1284ZM8.17139 6.40958C8.17139 5.99536 7.8356 5.65958 7.42139 5.65958C7.00717 5.65958 6.67139 5.99536 6.67139 6.40958V14.0904C6.67139 14.5046 7.00717 14.8404 7.42139 14.8404C7.8356 14.8404 8.17139 14.5046 8.17139 14.0904V6.40958ZM10.7317 8.11642C10.7317 7.70221 10.3959 7.36642 9.98166 7.36642C9.56744 7.36642 9.23166 7.70221 9.23166 8.11642V12.3836C9.23166 12.7978 9.56744 13.1336 9.98166 13.1336C10.3959 13.1336 10.7317 12.7978 10.7317 12.3836V8.11642ZM13.292 8.96985C13.292 8.55563 12.9562 8.21985 12.542 8.21985C12.1278 8.21985 11.792 8.55563 11.792 8.96985V11.5302C11.792 11.9444 12.1278 12.2802 12.542 12.2802C12.9562 12.2802 13.292 11.9444 13.292 11.5302V8.96985ZM17.6625 8.21985C18.0768 8.21985 18.4125 8.55563 18.4125 8.96985V11.5302C18.4125 11.9444 18.0768 12.2802 17.6625 12.2802C17.2483 12.2802 16.9125 11.9444 16.9125 11.5302V8.96985C16.9125 8.55563 17.2483 8.21985 17.6625 8.21985ZM4.86111 7.36642C5.27533 7.36642 5.61111 7.70221 5.61111 8.11642V12.3836C5.61111 12.7978 5.27533 13.1336 4.86111 13.1336C4.4469 13.1336 4.11111 12.7978 4.11111 12.3836V8.11642C4.11111 7.70221 4.4469 7.36642 4.86111 7.36642ZM15.8522 8.11642C15.8522 7.70221 15.5164 7.36642 15.1022 7.36642C14.688 7.36642 14.3522 7.70221 14.3522 8.11642V12.3836C14.3522 12.7978 14.688 13.1336 15.1022 13.1336C15.5164 13.1336 15.8522 12.7978 15.8522 12.3836V8.11642ZM2.08746 8.21985C2.50168 8.21985 2.83746 8.55563 2.83746 8.96985V11.5302C2.83746 11.9444 2.50168 12.2802 2.08746 12.2802C1.67325 12.2802 1.33746 11.9444 1.33746 11.5302V8.96985C1.33746 8.55563 1.67325 8.21985 2.08746 8.21985Z";

        string soundBluetooth = "M10.3566 20C16.2482 20 20 18.1643 20 10.1284C20 2.10526 16.1484 0 10.2425 0C4.33667 0 0 2.10526 0 10.1284C0 18.1643 4.46503 20 10.3566 20ZM10.4249 3.38196C10.1954 3.22418 9.89734 3.20657 9.65082 3.33624C9.40436 3.46591 9.25 3.72147 9.25 4V7.89609L6.43896 5.86688C6.10315 5.62445 5.63434 5.70016 5.39191 6.03601C5.14948 6.37186 5.22516 6.84067 5.56104 7.0831L8.90912 9.5L5.56104 11.9169C5.22516 12.1593 5.14948 12.6281 5.39191 12.964C5.63434 13.2998 6.10315 13.3755 6.43896 13.1331L9.25 11.1039V15C9.25 15.2785 9.40436 15.5341 9.65082 15.6638C9.89734 15.7934 10.1954 15.7758 10.4249 15.618L14.4249 12.868C14.6259 12.7298 14.7471 12.5025 14.7499 12.2586C14.7527 12.0147 14.6368 11.7847 14.439 11.6419L11.4719 9.5L14.439 7.35812C14.6368 7.21533 14.7527 6.98529 14.7499 6.74139C14.7471 6.49747 14.6259 6.27017 14.4249 6.13196L10.4249 3.38196ZM12.6979 12.235L10.75 10.8289V13.5742L12.6979 12.235ZM10.75 5.42578V8.17108L12.6979 6.76495L10.75 5.42578Z";

        string screenPoweroffData = "M14.0537 0H3.94633C1.76702 0 0 1.88356 0 4.20662V17.7934C0 20.1164 1.76702 22 3.94633 22H14.0537C16.233 22 18 20.1164 18 17.7934V4.20662C18 1.88356 16.233 0 14.0537 0ZM16.233 17.7934C16.233 19.0742 15.2552 20.1164 14.0537 20.1164H3.94633C2.74476 20.1164 1.76702 19.0742 1.76702 17.7934V4.20662C1.76702 2.9258 2.74476 1.88356 3.94633 1.88356H14.0537C15.2552 1.88356 16.233 2.9258 16.233 4.20662V17.7934ZM12.8521 7.97374C13.7238 8.7774 14.2657 9.93265 14.3482 11.1632C14.4306 12.3938 14.0419 13.6119 13.2762 14.5411C11.6741 16.4749 8.91754 16.6758 7.07984 14.9806C6.19634 14.1769 5.64267 13.0217 5.57199 11.7785C5.57199 11.5902 5.66623 11.4269 5.83115 11.3516C5.98429 11.2763 6.17277 11.3014 6.30236 11.4395L6.36126 11.5023C7.52749 12.5696 9.28272 12.4566 10.2958 11.226C11.1322 10.2215 11.2147 8.72717 10.5079 7.62215C10.4136 7.47146 10.4136 7.27055 10.5079 7.11986C10.6021 6.96918 10.7788 6.89384 10.9437 6.93151C11.6387 7.10731 12.2984 7.4589 12.8521 7.97374ZM5.58377 8.80251C5.58377 9.05365 5.39529 9.24201 5.17147 9.24201H4.48822V9.88242C4.48822 10.1336 4.29974 10.3219 4.07592 10.3219C3.85209 10.3219 3.66361 10.1336 3.66361 9.89498V9.25457H2.99215C2.75654 9.25457 2.57984 9.05365 2.57984 8.81507C2.57984 8.56393 2.76832 8.37557 2.99215 8.37557H3.66361V7.59703C3.66361 7.43379 3.74607 7.29566 3.87565 7.20776C4.00524 7.13242 4.15838 7.13242 4.28796 7.20776C4.41754 7.2831 4.48822 7.43379 4.48822 7.59703V8.36301H5.15969C5.39529 8.36301 5.58377 8.56393 5.58377 8.80251ZM6.95026 5.12329C6.95026 4.87215 7.13874 4.68379 7.36257 4.68379H8.03403V3.91781C8.03403 3.75457 8.11649 3.61644 8.24607 3.52854C8.37565 3.4532 8.5288 3.4532 8.65838 3.52854C8.78796 3.60388 8.87042 3.75457 8.87042 3.91781V4.68379H9.54189C9.77749 4.68379 9.95419 4.8847 9.95419 5.12329C9.95419 5.37443 9.76571 5.56279 9.54189 5.56279H8.87042V6.2032C8.87042 6.36644 8.78796 6.50457 8.65838 6.59247C8.54058 6.68037 8.37565 6.68037 8.24607 6.59247C8.11649 6.51712 8.03403 6.36644 8.03403 6.21575V5.56279H7.37435C7.13874 5.56279 6.95026 5.37443 6.95026 5.12329Z";

        string screenPoweronData = "M14.0537 0H3.94633C1.76702 0 0 1.88356 0 4.20662V17.7934C0 20.1164 1.76702 22 3.94633 22H14.0537C16.233 22 18 20.1164 18 17.7934V4.20662C18 1.88356 16.233 0 14.0537 0ZM16.233 17.7934C16.233 19.0742 15.2552 20.1164 14.0537 20.1164H3.94633C2.74476 20.1164 1.76702 19.0742 1.76702 17.7934V4.20662C1.76702 2.9258 2.74476 1.88356 3.94633 1.88356H14.0537C15.2552 1.88356 16.233 2.9258 16.233 4.20662V17.7934ZM9 6.61758C7.51571 6.61758 6.20812 7.67237 5.79581 9.19178C5.38351 10.7112 5.96073 12.3436 7.2212 13.1849C7.46859 13.3482 7.60995 13.637 7.60995 13.9384V14.0388C7.60995 14.1142 7.63351 14.1895 7.69241 14.2523C7.73953 14.3025 7.81021 14.3402 7.89267 14.3402H10.1191C10.1898 14.3402 10.2605 14.3151 10.3194 14.2523C10.3665 14.2021 10.4018 14.1267 10.4018 14.0388V13.9384C10.4018 13.637 10.5432 13.3482 10.7906 13.1849C12.0393 12.3436 12.6283 10.7112 12.216 9.19178C11.7919 7.65982 10.4843 6.61758 9 6.61758ZM9 12.5445C7.77487 12.5445 6.77356 11.4772 6.77356 10.1712C6.77356 8.8653 7.77487 7.79795 9 7.79795C10.2251 7.79795 11.2264 8.8653 11.2264 10.1712C11.2264 11.4772 10.2251 12.5445 9 12.5445ZM7.89267 15.847C7.89267 15.9977 7.95157 16.1484 8.05759 16.2614L8.29319 16.5126C8.39921 16.6256 8.54058 16.6884 8.68194 16.6884H9.34162C9.48298 16.6884 9.62435 16.6256 9.73037 16.5126L9.96597 16.2614C10.072 16.1484 10.1309 15.9977 10.1309 15.847V15.4954H7.89267V15.847ZM8.71728 5.42466H9.27094C9.3534 5.42466 9.42408 5.39954 9.4712 5.33676C9.51832 5.28653 9.55366 5.21119 9.55366 5.12329V3.94292C9.55366 3.86758 9.5301 3.79224 9.4712 3.72945C9.42408 3.67922 9.3534 3.64155 9.28272 3.64155H8.71728C8.6466 3.64155 8.57592 3.66667 8.51702 3.72945C8.4699 3.77968 8.43455 3.85502 8.43455 3.94292V5.12329C8.43455 5.19863 8.45812 5.27397 8.51702 5.33676C8.57592 5.39954 8.6466 5.42466 8.71728 5.42466ZM13.5236 5.7637L13.123 5.33676C13.0759 5.27397 13.0052 5.24886 12.9228 5.24886C12.8521 5.24886 12.7814 5.28653 12.7225 5.33676L11.9332 6.17808C11.8272 6.2911 11.8272 6.47945 11.9332 6.60502L12.322 7.03196C12.428 7.14498 12.6047 7.14498 12.7225 7.03196L13.5118 6.19064C13.5707 6.14041 13.5942 6.06507 13.5942 5.98973C13.606 5.90183 13.5707 5.82648 13.5236 5.7637ZM6.05497 6.19064L5.26571 5.34932C5.20681 5.28653 5.13613 5.26142 5.06545 5.26142C4.99476 5.26142 4.92408 5.29909 4.86518 5.34932L4.47644 5.7637C4.42932 5.82648 4.39398 5.90183 4.39398 5.97717C4.39398 6.05251 4.42932 6.12785 4.47644 6.19064L5.26571 7.03196C5.37173 7.14498 5.56021 7.14498 5.66623 7.03196L6.05497 6.61758C6.16099 6.49201 6.16099 6.30365 6.05497 6.19064ZM14.8429 9.58105H13.7356C13.6649 9.58105 13.5942 9.60616 13.5353 9.66895C13.4882 9.71918 13.4529 9.79452 13.4529 9.88242V10.4726C13.4529 10.5479 13.4764 10.6233 13.5353 10.6861C13.5825 10.7363 13.6531 10.774 13.7356 10.774H14.8429C14.9136 10.774 14.9843 10.7489 15.0432 10.6861C15.0903 10.6358 15.1257 10.5605 15.1257 10.4726V9.86986C15.1257 9.79452 15.1021 9.71918 15.0432 9.65639C14.9843 9.60616 14.9136 9.58105 14.8429 9.58105ZM4.27618 9.58105H3.15707C3.08639 9.58105 3.01571 9.60616 2.95681 9.66895C2.90969 9.71918 2.88613 9.79452 2.88613 9.86986V10.46C2.88613 10.5354 2.90969 10.6107 2.96859 10.6735C3.01571 10.7237 3.08639 10.7614 3.16885 10.7614H4.27618C4.34686 10.7614 4.41754 10.7363 4.47644 10.6735C4.52356 10.6233 4.5589 10.5479 4.5589 10.46V9.86986C4.5589 9.79452 4.53534 9.71918 4.47644 9.65639C4.41754 9.60616 4.34686 9.58105 4.27618 9.58105Z";

        /// <summary>
        /// Record icons: the idle icon, and the small square shown while recording.
        /// </summary>
        string recordNormol = "M18.7363 2.73943C18.9684 2.53191 19.2908 2.50423 19.5616 2.64258C19.8324 2.78094 20 3.07149 20 3.38969V15.1222C20 15.4404 19.8324 15.7448 19.5616 15.8832C19.2908 16.0215 18.9684 15.98 18.7363 15.7863L16.3121 13.7802V16.1322C16.3121 17.1699 15.5513 18 14.6099 18H1.70213C0.760803 18 0 17.156 0 16.1322V1.8678C0 0.830124 0.760803 0 1.70213 0H14.6099C15.5513 0 16.325 0.830124 16.3121 1.8678V4.74557L18.7363 2.73943ZM16.0026 11.3866L18.4268 13.3928V5.11914L16.0026 7.12529C15.7705 7.33282 15.4481 7.36049 15.1773 7.22214C14.9065 7.08379 14.7389 6.7794 14.7389 6.46118V1.8678C14.7389 1.77095 14.6873 1.68793 14.6099 1.68793H1.70213C1.63765 1.68793 1.57318 1.77095 1.57318 1.8678V16.1322C1.57318 16.229 1.62476 16.3121 1.70213 16.3121H14.6099C14.6744 16.3121 14.7389 16.229 14.7389 16.1322V12.0507C14.7389 11.7325 14.9065 11.4281 15.1773 11.2898C15.4481 11.1514 15.7576 11.1929 16.0026 11.3866ZM3 6C3 4.89473 3.89729 4 5 4C6.10271 4 7 4.89473 7 6C7 7.10527 6.10271 8 5 8C3.89729 8 3 7.10527 3 6Z";

        string recordStop = "M12 12H0V0H12V12Z";

        string startLive = "M18.5592 3.66891H13.0734L15.0165 1.41085C15.2941 1.07483 15.2941 0.510311 14.9636 0.228053C14.6332 -0.107969 14.1309 -0.0542053 13.8533 0.281816L10.9187 3.66891H9.0813L6.09385 0.281816C5.81626 -0.0542053 5.26107 -0.107969 4.9306 0.228053C4.60013 0.510311 4.60013 1.07483 4.87773 1.41085L6.82089 3.66891H1.38797C0.608063 3.66891 0 4.28719 0 5.06676V18.642C0 19.3678 0.608063 19.9996 1.38797 19.9996H18.612C19.3919 19.9996 20 19.3813 20 18.5883V5.06676C19.9471 4.28719 19.3258 3.66891 18.5592 3.66891ZM18.2816 18.306H1.66557V5.34902H18.2816V18.306Z M10.6543 11.1694C10.6543 10.8065 10.3635 10.5108 10.0066 10.5108H9.34567V11.828H9.99339C10.3635 11.828 10.6543 11.5323 10.6543 11.1694ZM11.117 12.7957L11.5268 13.629C11.6722 13.9247 11.5532 14.2742 11.2624 14.4221C11.1831 14.4624 11.0905 14.4893 10.998 14.4893C10.7733 14.4893 10.575 14.3683 10.4825 14.1667L9.99339 13.1586H9.34567V13.8979C9.34567 14.2204 9.08129 14.4893 8.76404 14.4893H8.61864C8.30139 14.4893 8.03701 14.2204 8.03701 13.8979V9.77151C8.03701 9.44893 8.30139 9.18012 8.61864 9.18012H9.90086C10.9187 9.18012 11.8308 9.9328 11.9365 10.9543C12.0159 11.6801 11.6986 12.379 11.117 12.7957ZM15.8625 13.1586H14.2366C14.0516 13.1586 13.9061 13.0108 13.9061 12.8226V9.83872C13.9061 9.47581 13.6153 9.18012 13.2584 9.18012C12.9015 9.18012 12.6107 9.47581 12.6107 9.83872V13.8172C12.6107 14.1801 12.9015 14.4758 13.2584 14.4758H15.8625C16.2194 14.4758 16.5102 14.1801 16.5102 13.8172C16.5102 13.4543 16.2194 13.1586 15.8625 13.1586ZM7.38929 9.77151V12.4866C7.38929 13.5887 6.51685 14.4758 5.43291 14.4758C5.39326 14.4758 5.36682 14.4758 5.32716 14.4758C4.26966 14.4221 3.47654 13.4543 3.47654 12.379V9.77151C3.47654 9.44893 3.74091 9.18012 4.05816 9.18012H4.20357C4.52082 9.18012 4.78519 9.44893 4.78519 9.77151V12.4866C4.78519 12.8495 5.07601 13.1452 5.43291 13.1452C5.78982 13.1452 6.08063 12.8495 6.08063 12.4866V9.77151C6.08063 9.44893 6.34501 9.18012 6.66226 9.18012H6.80767C7.13814 9.18012 7.38929 9.44893 7.38929 9.77151Z";

        string stopLive = "M18.5592 3.66891H13.0734L15.0165 1.41085C15.2941 1.07483 15.2941 0.510311 14.9636 0.228053C14.6332 -0.107969 14.1309 -0.0542053 13.8533 0.281816L10.9187 3.66891H9.0813L6.09385 0.281816C5.81626 -0.0542053 5.26107 -0.107969 4.9306 0.228053C4.60013 0.510311 4.60013 1.07483 4.87773 1.41085L6.82089 3.66891H1.38797C0.608063 3.66891 0 4.28719 0 5.06676V18.642C0 19.3678 0.608063 19.9996 1.38797 19.9996H18.612C19.3919 19.9996 20 19.3813 20 18.5883V5.06676C19.9471 4.28719 19.3258 3.66891 18.5592 3.66891ZM18.2816 18.306H1.66557V5.34902H18.2816V18.306Z M11.8705 14.3683H8.06345C7.73298 14.3683 7.46861 14.0995 7.46861 13.7634V9.89248C7.46861 9.55646 7.73298 9.28764 8.06345 9.28764H11.8705C12.2009 9.28764 12.4653 9.55646 12.4653 9.89248V13.7634C12.4653 14.0995 12.2009 14.3683 11.8705 14.3683Z";

        /// <summary>
        /// Gear-style icon shared by the screenshot and record secondary buttons.
        /// </summary>
        string moreSettingData = "M 7.92933,21.5374C 7.744,21.5374 7.56133,21.488 7.39999,21.396L 3.72933,19.276C 3.22132,18.9814 3.04933,18.332 3.34266,17.824L 3.39999,17.728C 3.83333,16.9733 3.81332,16.0334 3.34,15.2174C 2.852,14.364 2.05066,13.8774 1.17466,13.8774L 1.06133,13.8774C 0.474661,13.8774 0,13.4027 0,12.8173L 0,8.57869C 0,7.99202 0.474661,7.51734 1.06133,7.51734L 1.17466,7.51734C 2.05066,7.51734 2.852,7.03337 3.34399,6.1707C 3.81332,5.36267 3.83333,4.42269 3.39733,3.66667L 3.34266,3.57203C 3.19999,3.32801 3.16133,3.03736 3.23333,2.76534C 3.30666,2.49202 3.48533,2.26001 3.72933,2.12004L 7.39999,3.8147e-006C 7.90666,-0.293331 8.55466,-0.118649 8.84799,0.38802L 8.90532,0.489338C 9.34133,1.24134 10.1587,1.68933 11.096,1.68933L 11.1147,1.68933C 12.0987,1.68933 12.9173,1.24134 13.3507,0.489338L 13.4093,0.389362C 13.7027,-0.117306 14.3493,-0.291988 14.856,3.8147e-006L 18.5293,2.12004C 18.772,2.26136 18.9507,2.49337 19.0227,2.76534C 19.096,3.03736 19.0573,3.3267 18.916,3.57068L 18.8587,3.66667C 18.4227,4.42269 18.4453,5.36267 18.9173,6.18001C 19.4053,7.03337 20.2067,7.51868 21.084,7.51868L 21.1973,7.51868C 21.7827,7.51868 22.2573,7.99337 22.2573,8.58L 22.2573,12.8173C 22.2573,13.4027 21.7827,13.8774 21.1973,13.8774L 21.084,13.8774C 20.2067,13.8774 19.4053,14.364 18.94,15.1774L 18.912,15.2253C 18.4453,16.0334 18.4227,16.9733 18.86,17.7307L 18.916,17.8267C 19.2093,18.3347 19.036,18.9827 18.5293,19.276L 14.8573,21.3973C 14.3493,21.688 13.7027,21.5133 13.4093,21.0067L 13.3507,20.9067C 12.9173,20.1547 12.0987,19.7067 11.16,19.7067L 11.144,19.7067C 10.1587,19.7067 9.34133,20.1547 8.90532,20.9067L 8.84799,21.0094C 8.65866,21.336 8.30799,21.5374 7.92933,21.5374 Z M 11.1253,17.588C 12.5,17.588 13.7627,18.144 14.624,19.0827L 16.6413,17.9174C 16.256,16.6574 16.416,15.292 17.0827,14.156C 17.7667,12.96 18.8853,12.14 20.1387,11.8614L 20.1387,9.53467C 18.852,9.24003 17.7493,8.41736 17.1,7.26937C 16.4093,6.07735 16.2587,4.69869 16.6427,3.47734L 14.6253,2.31202C 13.724,3.28003 12.456,3.82267 11.1333,3.80803C 9.75866,3.80803 8.49466,3.25203 7.632,2.31336L 5.616,3.47868C 6.00133,4.73869 5.84133,6.1027 5.17466,7.24003C 4.49066,8.43604 3.37333,9.25737 2.12,9.53467L 2.12,11.86C 3.40532,12.1547 4.508,12.976 5.15733,14.124C 5.84799,15.3173 6,16.696 5.616,17.9174L 7.632,19.0813C 8.528,18.12 9.784,17.5787 11.0973,17.5867L 11.1253,17.5867M 11.1293,14.9373C 8.78933,14.9347 6.89333,13.0387 6.88933,10.7C 6.892,8.35868 8.78933,6.46135 11.1293,6.4587C 13.4693,6.46135 15.3667,8.35868 15.368,10.7C 15.3653,13.0387 13.468,14.9347 11.1293,14.9373 Z M 11.1293,8.57869C 10.5667,8.57869 10.0267,8.80135 9.62932,9.20003C 9.23199,9.59733 9.008,10.1373 9.008,10.7C 9.01066,11.8693 9.95866,12.816 11.1293,12.816C 12.2987,12.8147 13.2467,11.8693 13.2493,10.7C 13.248,9.52803 12.2987,8.58 11.128,8.58L 11.1293,8.57869 Z ";

        /// <summary>
        /// Time of the last handled sound-transfer click. It starts at 0, so the first click passes
        /// the debounce check whenever the current time exceeds MIN_CLICK_DELAY_TIME.
        /// </summary>
        long lastClickTime = 0;

        #endregion

        #region 中下菜单栏//底部任务

        /// <summary>
        /// Opens or closes the game hotkey drag window. Like the other bar handlers, it first
        /// closes the toolbar overflow so a dropdown does not stay open over the window.
        /// </summary>
        private void keyMappingCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                window.ControlShowGameHotKeyDragWindow();
            }
        }

        /// <summary>
        /// The lock toggle only forwards to the window. The icon changes when the window calls
        /// ChangeKeyLockIconToLock or ChangeKeyLockIconToUnLock.
        /// </summary>
        private void KeyMapLockCommand(object obj)
        {
            if (window != null)
            {
                window.HotkeyLock();
            }
        }

        /// <summary>
        /// Shows the locked icon in a fixed highlight color. Normal, hover and pressed fills are
        /// all set to the same brush, so the icon keeps that color under the mouse. Any exception
        /// is caught and ignored, so callers never see a failure here.
        /// </summary>
        public void ChangeKeyLockIconToLock()
        {
            try
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    keyBut._lockButton.PathDataFillColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#F7A728"));
                    keyBut._lockButton.PathDataFillHoverColor = keyBut._lockButton.PathDataFillColor;
                    keyBut._lockButton.PathDataFillPressColor = keyBut._lockButton.PathDataFillColor;
                    keyBut._lockButton.PathData = (Geometry)_converter.ConvertFromString(lockKeyData);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Re-applies the key-mode rule from construction: the lock area is visible only when the
        /// key mode is 1 and collapsed otherwise, for example after the mode has changed.
        /// </summary>
        public void RefreshLockUIVisible()
        {
            try
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    int? keyMode = window?.MobileSettingValue.getGameKeyMode();
                    if (keyMode != null && keyMode == 1)
                    {
                        keyBut.PART_LockKeyUI.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        keyBut.PART_LockKeyUI.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Mirror of ChangeKeyLockIconToLock. It uses the unlock icon and a different fixed color
        /// on all three fill states.
        /// </summary>
        public void ChangeKeyLockIconToUnLock()
        {
            try
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    keyBut._lockButton.PathDataFillColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF29CD96"));
                    keyBut._lockButton.PathDataFillHoverColor = keyBut._lockButton.PathDataFillColor;
                    keyBut._lockButton.PathDataFillPressColor = keyBut._lockButton.PathDataFillColor;
                    keyBut._lockButton.PathData = (Geometry)_converter.ConvertFromString(unLockKeyData);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Opens the transparency popup with the slider preset to the saved alpha. A second click
        /// while the popup is open does nothing, so the slider is not reset while the user is
        /// dragging it.
        /// </summary>
        private void KeyMapTransCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    if (keyBut._popup.IsOpen)
                        return;
                    // The saved alpha is read when the key exists. Otherwise GAME_ALPHA_DEFAULT is
                    // used, written as text so that both paths go through the same parse.
                    String alphaStr = GameHotkeyConstant.GAME_ALPHA_DEFAULT + "";
                    if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA))
                    {
                        alphaStr = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA);
                    }

                    // The value goes string → int (GAME_ALPHA_DEFAULT as fallback) → string →
                    // double, which turns a stored "75" into 75.0 for the slider. Setting Value
                    // here can raise the slider's ValueChanged trigger.
                    keyBut._keyTransSlider.Value = StringHelper.ParseDouble(StringHelper.ParseInt(alphaStr, GameHotkeyConstant.GAME_ALPHA_DEFAULT) + "");
                    keyBut._popup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Reports the "show hotkeys on device" toggle. The result is false when there is no window
        /// or no key-mapping button.
        /// </summary>
        public bool GetChangeHotKeyShowPlace()
        {
            if (window != null)
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    return keyBut._changeHotKeyShowPlace.IsChecked.Value;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the toggle in code. This does not run its click command, so no install check is
        /// made and nothing is saved.
        /// </summary>
        public void SetChangeHotKeyShowPlace(bool state)
        {
            if (window != null)
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    keyBut._changeHotKeyShowPlace.IsChecked = state;
                }
            }
        }

        /// <summary>
        /// Constructor-time version of the slider preset in KeyMapTransCommand. It runs once, after
        /// the buttons exist, so the slider shows the saved alpha before anyone opens the popup.
        /// </summary>
        private void InitKeyMapTransVal()
        {
            RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
            if (keyBut != null)
            {
                String alphaStr = GameHotkeyConstant.GAME_ALPHA_DEFAULT + "";
                if (GlobalSettingValue.getInstance().isExistKey(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA))
                {
                    alphaStr = GlobalSettingValue.getInstance().getSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA);
                }
                keyBut._keyTransSlider.Value = StringHelper.ParseDouble(StringHelper.ParseInt(alphaStr, GameHotkeyConstant.GAME_ALPHA_DEFAULT) + "");
            }
        }

        /// <summary>
        /// Target of the slider's ValueChanged trigger. It forwards to the window's ConnectMain
        /// without reading the slider value itself.
        /// </summary>
        private void ExecuteKeyMapTransValueChangedCommand(object obj)
        {
            if (window != null)
            {
                window.ConnectMain.Setting_GamekeysAlpha();
            }
        }

        /// <summary>
        /// Applies the slider value as hotkey transparency to one place only. With the
        /// device-display toggle on, the value goes to the device after PermissionsState(1). With
        /// it off, the value goes to the local hotkey window's children. The value is saved in both
        /// cases.
        /// </summary>
        public void KeyMapTransValueChanged()
        {
            if (window != null)
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    // The cast drops the fraction, so a slider at 42.7 applies and saves 42.
                    int transVal = (int)keyBut._keyTransSlider.Value;
                    if (keyBut._changeHotKeyShowPlace.IsChecked.Value)
                    {
                        window.PermissionsState(1);
                        window.ConnectControlManager.ChangeMobileHotKeyAlpha(transVal);
                    }
                    else
                    {
                        //调用显示窗口进行透明度设置
                        window.getGameHotKeyShowWnd().getShowHandler().updateChildrenOpacity(transVal);
                    }

                    // Saving after applying means the stored alpha is the value that was sent,
                    // already truncated to an int.
                    GlobalSettingValue.getInstance().saveSettingValue(GameHotkeyConstant.DIALOG_GAMEHOTKEY_ALPHA, transVal);
                }
            }
        }

        /// <summary>
        /// Opens the mouse popup, or does nothing if it is already open. The actions inside the
        /// popup close it again.
        /// </summary>
        private void MouseSettingCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
                if (mouseBut != null)
                {
                    if (mouseBut._settingPop.IsOpen)
                        return;
                    mouseBut._settingPop.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// true paints the "show on device" icon in a fixed highlight color on all fill states.
        /// false links all three fills back to the theme's MianIconBrush resource, so the icon
        /// follows theme changes again.
        /// </summary>
        public void ChangeMouseShowOnMobileBtnColor(bool isShow)
        {
            RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
            if (mouseBut != null)
            {
                if (isShow)
                {
                    mouseBut._showMouseOnMobileBtn.PathDataFillColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#F7A728"));
                    mouseBut._showMouseOnMobileBtn.PathDataFillHoverColor = mouseBut._showMouseOnMobileBtn.PathDataFillColor;
                    mouseBut._showMouseOnMobileBtn.PathDataFillPressColor = mouseBut._showMouseOnMobileBtn.PathDataFillColor;
                }
                else
                {
                    mouseBut._showMouseOnMobileBtn.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                    mouseBut._showMouseOnMobileBtn.SetResourceReference(PublicButtonsControl.PathDataFillPressColorProperty, "MianIconBrush");
                    mouseBut._showMouseOnMobileBtn.SetResourceReference(PublicButtonsControl.PathDataFillHoverColorProperty, "MianIconBrush");
                }

            }
        }

        /// <summary>
        /// Closes the popup first so it does not stay above the window, then triggers the window's
        /// mouse-lock shortcut.
        /// </summary>
        private void MouseLockInWindowCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
                if (mouseBut != null)
                {
                    if (mouseBut._settingPop.IsOpen)
                        mouseBut._settingPop.IsOpen = false;
                }

                window.ConnectMain.ShortCutLockMouseKey();
            }
        }


        /// <summary>
        /// The device-selection popup opened by MouseSyncInWindowCommand. It is cleared when the
        /// popup closes or is found hidden, so at most one visible instance exists.
        /// </summary>
        private PopupWindowBase selectDevPopup = null;
        /// <summary>
        /// 进入同步状态
        /// </summary>
        /// <param name="obj"></param>
        private void MouseSyncInWindowCommand(object obj)
        {

            // Opens the multi-device selection popup for mouse sync. The work runs through
            // Application.Current.Dispatcher.Invoke, which is synchronous, so the field checks and
            // the popup creation happen on the UI thread.
            if (window != null)
            {
                RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
                if (mouseBut != null)
                {
                    if (mouseBut._settingPop.IsOpen)
                        mouseBut._settingPop.IsOpen = false;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    //选择设备的界面
                    if (selectDevPopup != null && selectDevPopup.IsVisible)
                        return;
                    // A popup that is no longer visible is dropped so a fresh one is built. A
                    // visible one causes an early return instead.
                    if (selectDevPopup != null && !selectDevPopup.IsVisible)
                        selectDevPopup = null;

                    if (selectDevPopup == null)
                    {
                        // The selection view's model gets the page manager and this view model
                        // before Init, so it can reach this class, for example to call
                        // StartTriggerMouseSync.
                        var selectDevView = new DevSelectMultipleView();
                        DevSelectMultipleViewModel viewModel = selectDevView.DataContext as DevSelectMultipleViewModel;
                        viewModel.ConnectPagesManager = window.ConnectMain.ConnectPagesManager;
                        viewModel.DevicesMainWindowViewModel = this;
                        viewModel.Init();
                        // 400 is the popup width argument. Title and button texts are read from
                        // language resources when the popup is created.
                        selectDevPopup = new PopupWindowBase(400, window, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"), selectDevView, PopupType.CustomContent, PopupButtonShowType.ShowClose, CloseType.Close);
                        selectDevPopup.ShowCenterOfOwner();
                        // Clearing the field on close lets the next click build a new popup.
                        selectDevPopup.CloseEventHandler += (sender, e) =>
                        {
                            selectDevPopup = null;
                        };
                    }
                });

            }
        }

        /// <summary>
        /// Toggles mouse sync: STOPPED becomes STARTED, and STARTED or SUSPEND becomes STOPPED.
        /// When checkIsVip fails, sync is forced to STOPPED whatever the current state is.
        /// </summary>
        public void StartTriggerMouseSync()
        {
            // The sync buttons in the hotkey window are reset before any state change, on both the
            // VIP and non-VIP paths.
            window.getGameHotKeyShowWnd().MouseSyncStateController.MouseSyncStateViewModel.ResetMouseSyncBtnsState();
            if (AppCenterConstant.checkIsVip(window))
            {
                switch (window.MouseSync)
                {
                    case Constants.MOUSE_SYNC_STATE.STOPPED:

                        ChangeMouseSyncStatus(Constants.MOUSE_SYNC_STATE.STARTED);
                        break;
                    case Constants.MOUSE_SYNC_STATE.STARTED:
                    case Constants.MOUSE_SYNC_STATE.SUSPEND:

                        ChangeMouseSyncStatus(Constants.MOUSE_SYNC_STATE.STOPPED);
                        break;
                }
            }
            else
            {
                ChangeMouseSyncStatus(Constants.MOUSE_SYNC_STATE.STOPPED);
            }
        }


        /// <summary>
        /// Sets the window's state, recolors the sync button, then starts or stops the sync
        /// handler. SUSPEND also calls StartHandle(true), the same as STARTED.
        /// </summary>
        public void ChangeMouseSyncStatus(Constants.MOUSE_SYNC_STATE state)
        {
            // The state must be stored first because ChangeMouseSyncBtnColor reads
            // window.MouseSync rather than a parameter.
            window.MouseSync = state;
            ChangeMouseSyncBtnColor();
            switch (state)
            {
                case Constants.MOUSE_SYNC_STATE.STOPPED:
                    window.getGameHotKeyShowWnd().MouseSyncStateController.StartHandle(false);
                    break;
                case Constants.MOUSE_SYNC_STATE.STARTED:
                case Constants.MOUSE_SYNC_STATE.SUSPEND:
                    window.getGameHotKeyShowWnd().MouseSyncStateController.StartHandle(true);
                    break;
            }
        }


        /// <summary>
        /// 同步状态改变背景色
        /// </summary>
        private void ChangeMouseSyncBtnColor()
        {
            // The button gets the highlight color when the state's integer value is 0 or the state
            // is SUSPEND. Any other state links the fills back to the theme brush.
            RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
            if (mouseBut != null)
            {
                if ((int)window.MouseSync == 0 || window.MouseSync == Constants.MOUSE_SYNC_STATE.SUSPEND)
                {
                    mouseBut._showMouseSyncBtn.PathDataFillColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#F7A728"));
                    mouseBut._showMouseSyncBtn.PathDataFillHoverColor = mouseBut._showMouseSyncBtn.PathDataFillColor;
                    mouseBut._showMouseSyncBtn.PathDataFillPressColor = mouseBut._showMouseSyncBtn.PathDataFillColor;
                }
                else
                {
                    mouseBut._showMouseSyncBtn.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                    mouseBut._showMouseSyncBtn.SetResourceReference(PublicButtonsControl.PathDataFillPressColorProperty, "MianIconBrush");
                    mouseBut._showMouseSyncBtn.SetResourceReference(PublicButtonsControl.PathDataFillHoverColorProperty, "MianIconBrush");
                }

            }
        }

        /// <summary>
        /// Asks the window to suspend the screen. The icon is switched when the window calls
        /// ChangeScreenIconToStop or ChangeScreenIconToResume.
        /// </summary>
        private void StopScreenCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                window.Suspend();
            }
        }

        /// <summary>
        /// Restores the pause look: the theme-linked fill, a fixed hover and press color, the pause
        /// icon and the pause label.
        /// </summary>
        public void ChangeScreenIconToStop()
        {

            RightBarButtonNormol pauseBut = GetRightBarButtonNormolByName("PAUSE_SCREEN") as RightBarButtonNormol;
            if (pauseBut != null)
            {
                pauseBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                // Hover is set to the same brush as press, so both interactions show one color.
                pauseBut._clickButton.PathDataFillPressColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                pauseBut._clickButton.PathDataFillHoverColor = pauseBut._clickButton.PathDataFillPressColor;
                pauseBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(pauseScrrenData);
                pauseBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.pause");
            }
        }

        /// <summary>
        /// Shows the resume icon and label in a fixed color on all three fill states.
        /// </summary>
        public void ChangeScreenIconToResume()
        {
            RightBarButtonNormol pauseBut = GetRightBarButtonNormolByName("PAUSE_SCREEN") as RightBarButtonNormol;
            if (pauseBut != null)
            {
                pauseBut._clickButton.PathDataFillColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF71CE17"));
                pauseBut._clickButton.PathDataFillHoverColor = pauseBut._clickButton.PathDataFillColor;
                pauseBut._clickButton.PathDataFillPressColor = pauseBut._clickButton.PathDataFillColor;
                pauseBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(resumeScrrenData);
                pauseBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.setting.toolbox.label.6");
            }

        }


        /// <summary>
        /// Toggles full display by passing the opposite of the window's current IsFullDisplay.
        /// </summary>
        private void FullScreenCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                window.ChangeWindowFullDisplay(!window.IsFullDisplay);
            }
        }

        /// <summary>
        /// Requests the best-fit display, passing true for both of the window's flags.
        /// </summary>
        private void BestScreenCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                window.ChangeWindowBestDisplay(true, true);
            }
        }


        /// <summary>
        /// Takes a screenshot of this window through ScreenShotUtil, after closing the overflow so
        /// it does not appear in the capture's surroundings.
        /// </summary>
        private void AptureScreenCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                ScreenShotUtil.doScreenShot(window);
            }
        }

        /// <summary>
        /// Opens the settings window for this device's settings model, centered on screen, then
        /// selects page index 5. Nothing happens when ConnectMain is null.
        /// </summary>
        private void ScreenShotSettingCommand(object obj)
        {
            //显示设置对话框
            if (window != null && window.ConnectMain is not null)
            {
                window.ConnectMain.SettingsManager.ShowSettings(window.DevViewModel, window.DevViewModel.MobileSettingsExModel.MobileSettingsModel, WindowStartupLocation.CenterScreen, window);
                window.ConnectMain.SettingsManager.ChangeSelected(5);
            }
        }

        /// <summary>
        /// The record button first closes the toolbar overflow and then goes through
        /// RecordScreenHandler, which outside callers can also use.
        /// </summary>
        private void RecordScreenCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                RecordScreenHandler();
            }
        }

        /// <summary>
        /// Calls StartRecording. A negative result leaves the button as it is. Otherwise the button
        /// is styled from window.IsRecording as read after the call, not from an assumed toggle.
        /// </summary>
        public void RecordScreenHandler()
        {
            int result = window.StartRecording();
            if (result < 0)
                return;//设置按钮状态
            ChangeRecordScreenState(window.IsRecording);
        }

        /// <summary>
        /// Fills the record popup from saved settings and opens it. A click while the popup is
        /// already open does nothing, so choices are not overwritten mid-edit.
        /// </summary>
        private void RecordScreenMoreSettingCommand(object obj)
        {
            if (window != null)
            {
                // Resets the sampling checkbox's enabled state and the resolution list before the
                // saved values below are applied.
                MarkRecordSamplingItemState();
                RightBarButtonMorePopup subItemBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
                if (subItemBut != null)
                {
                    if (subItemBut._popup.IsOpen)
                        return;
                    // These are the defaults used when the INI values are missing or the read
                    // throws: sound off, mic off, sampling off, frame rate 0, resolution 640, bit
                    // rate 0.
                    int openSpkState = 0;
                    int openMicState = 0;
                    int playSamplingState = 0;//录屏采样开关
                    int recordFrameRate = 0;//录屏采样帧率
                    int recordResolution = 640;//录屏采样分辨率
                    int recordBitRate = 0;//录屏采样比特率
                    try
                    {
                        // Each read passes the current variable as its default. If one read
                        // throws, the catch logs it, and that value and the ones after it keep
                        // their defaults.
                        openSpkState = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "openSpk", openSpkState, window.ClientSettingPath);
                        openMicState = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "openMic", openMicState, window.ClientSettingPath);
                        playSamplingState = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "record_sampling_state", playSamplingState, window.ClientSettingPath);
                        recordFrameRate = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "record_frameRate", recordFrameRate, window.ClientSettingPath);
                        recordResolution = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "record_resolution", recordResolution, window.ClientSettingPath);
                        recordBitRate = IniConfig.IniConfig.ReadIni("CLIENT_SETTINGS", "record_bitRate", recordBitRate, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }

                    // Checkboxes are ticked only for a stored 1. Any other number counts as off.
                    subItemBut._systemSound.IsChecked = openSpkState == 1;
                    subItemBut._micSound.IsChecked = openMicState == 1;
                    // Frame rate, resolution, bit rate and the sampling switch are filled only for
                    // users who pass isVipOne. Everyone else gets a disabled, unticked sampling
                    // switch, and the combo boxes are left as they are.
                    if (TGWebUserHandler.Instance.isVipOne()) {//採樣（仅限VIP）
                        //採樣幀率
                        if (recordFrameRate == 0)
                        {
                            //默认最佳体验
                            subItemBut._frameRate.SelectedIndex = 0;
                        }
                        else
                        {
                            // A stored non-zero frame rate is written as the combo's text. A
                            // stored 0 selects the first entry instead.
                            subItemBut._frameRate.Text = recordFrameRate + "";
                        }
                        //採樣分辨率
                        int resolution = 480;
                        // Reads the cast resolution, 480 by default, which caps the record
                        // resolution.
                        resolution = IniConfig.IniConfig.ReadIni("CAST_SETTINGS", "resolution", resolution, Constants.TG_TEMP_CONFIG_CAST_PATH);
                        if (recordResolution != 0)
                        {
                            //if recordResolution > resolution 录屏恢复默认
                            if (recordResolution > resolution)
                            {
                                // A saved record resolution above the cast resolution is clamped.
                                // For example, cast 720 with saved 1080 shows 720. The clamp only
                                // changes what is shown and is not written back.
                                recordResolution = resolution;
                            }
                            subItemBut._resolution.Text = recordResolution + "";
                        }
                        else
                        {
                            //resolution>480
                            if (resolution > 480)
                            {
                                //默认录屏分辨率
                                recordResolution = 480;
                                // With no saved record resolution (0) and a cast resolution above
                                // 480, 480 is shown. With a cast resolution of 480 or less, the
                                // first list entry is selected.
                                subItemBut._resolution.Text = recordResolution + "";
                            }
                            else
                            {
                                subItemBut._resolution.SelectedIndex = 0;
                            }

                        }


                        //比特率 0=自动 
                        if (recordBitRate == 0)
                        {
                            // Bit rate 0 selects the first entry. Any other stored value is
                            // written as text.
                            subItemBut._bitRate.SelectedIndex = 0;
                        }
                        else
                        {
                            subItemBut._bitRate.Text = recordBitRate + "";
                        }
                        //录制开关
                        subItemBut._sampling.IsEnabled = true;
                        // VIP users get an enabled sampling switch, ticked only when the stored
                        // state is 1.
                        subItemBut._sampling.IsChecked = playSamplingState == 1;
                    }
                    else
                    {
                        subItemBut._sampling.IsEnabled = false;
                        subItemBut._sampling.IsChecked = false;
                    }


                    // The popup opens last, after every field is set, so the user never sees the
                    // controls being filled.
                    subItemBut._popup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Enables the sampling switch only for users who pass isVipOne, then rebuilds the
        /// resolution choices. Any exception is logged, not thrown.
        /// </summary>
        private void MarkRecordSamplingItemState()
        {
            try
            {
                RightBarButtonMorePopup keyBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
                if (keyBut != null)
                {
                    bool isVipOne = TGWebUserHandler.Instance.isVipOne();
                    if (isVipOne)
                    {
                        keyBut._sampling.IsEnabled = true;
                    }
                    else
                    {
                        keyBut._sampling.IsEnabled = false;
                    }
                    InitSamplingResolutionValues(keyBut);
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "MarkRecordSamplingItemState error. " + exp.ToString());
            }
        }

        /// <summary>
        /// Narrows the resolution list according to the cast resolution, then selects the first
        /// entry. Cast 480 removes the first three entries, 640 the first two, 720 the first one,
        /// and any other value calls InitDatum instead.
        /// </summary>
        private void InitSamplingResolutionValues(RightBarButtonMorePopup button)
        {
            int resolution = EvlaZo.Setting.SettingConstans.RESILUTION_480;
            // The cast resolution comes from the temporary cast config, with RESILUTION_480 as the
            // default.
            resolution = IniConfig.IniConfig.ReadIni("CAST_SETTINGS", "resolution", resolution, Constants.TG_TEMP_CONFIG_CAST_PATH);
            switch (resolution)
            {
                case EvlaZo.Setting.SettingConstans.RESILUTION_480:
                    ResolutionComboxValues.RemoveRange(0, 3);
                    break;
                case EvlaZo.Setting.SettingConstans.RESILUTION_640:
                    ResolutionComboxValues.RemoveRange(0, 2);
                    break;
                case EvlaZo.Setting.SettingConstans.RESILUTION_720:
                    ResolutionComboxValues.RemoveRange(0, 1);
                    break;
                default:
                    ResolutionComboxValues.InitDatum();
                    break;
            }
            // Selecting index 0 after narrowing gives a defined starting choice.
            // RecordScreenMoreSettingCommand may replace it with saved text afterwards.
            button._resolution.SelectedIndex = 0;

        }
        /// <summary>
        /// Saves the system-sound checkbox as 1 or 0 in the client INI. A write failure is logged,
        /// and the window's SaveOpenSpkStatus still runs.
        /// </summary>
        private void RecordScreenMoreSettingSystemSoundCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonMorePopup subItemBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
                if (subItemBut != null)
                {
                    // Comparing with "== true" treats both unticked and indeterminate as 0.
                    int openSpkState = subItemBut._systemSound.IsChecked == true ? 1 : 0;
                    try
                    {
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "openSpk", openSpkState, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }
                    window.SaveOpenSpkStatus(subItemBut._systemSound.IsChecked == true);
                }
            }
        }

        /// <summary>
        /// Same as the system-sound handler, for the microphone checkbox: INI key openMic, then
        /// window.SaveOpenMicStatus.
        /// </summary>
        private void RecordScreenMoreSettingMicSoundCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonMorePopup subItemBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
                if (subItemBut != null)
                {
                    int openMicState = subItemBut._micSound.IsChecked == true ? 1 : 0;
                    try
                    {
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "openMic", openMicState, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }
                    window.SaveOpenMicStatus(subItemBut._micSound.IsChecked == true);
                }
            }
        }

        /// <summary>
        /// 录屏采样开关勾选
        /// </summary>
        /// <param name="obj"></param>
        private void RecordScreenMoreSettingSamplingCommand(object obj)
        {
            // Saves the sampling checkbox as 1 or 0 under record_sampling_state. An INI failure is
            // logged, not thrown.
            if (window != null)
            {
                RightBarButtonMorePopup subItemBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
                if (subItemBut != null)
                {
                    int playSamplingState = subItemBut._sampling.IsChecked == true ? 1 : 0;
                    try
                    {
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "record_sampling_state", playSamplingState, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }
                    window.SaveOpenMicStatus(subItemBut._micSound.IsChecked == true);
                }
            }
        }

        /// <summary>
        /// Hooks the record popup's three combo boxes so each saves its choice to the client INI
        /// when its dropdown closes. Each call adds another set of handlers, so calling it twice
        /// would save each value twice.
        /// </summary>
        public void InitScreenRecordSampingEvents()
        {
            RightBarButtonMorePopup keyBut = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
            if (keyBut != null)
            {
                keyBut._frameRate.DropDownClosed += (sender, e) =>
                {
                    try
                    {
                        // Frame rate comes from the selected item's Tag. If nothing is selected,
                        // or the Tag is missing, the resulting exception is caught and logged, and
                        // nothing is written.
                        int frameRate = StringHelper.ParseInt(((sender as System.Windows.Controls.ComboBox).SelectedItem as ComboBoxItem).Tag.ToString());
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "record_frameRate", frameRate, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }

                };

                keyBut._resolution.DropDownClosed += (sender, e) =>
                {
                    try
                    {
                        // Resolution is parsed from the combo's Text with a fallback of 0, so
                        // typed text or a text set by RecordScreenMoreSettingCommand is saved as
                        // well.
                        int resolution = StringHelper.ParseInt(((sender as System.Windows.Controls.ComboBox)).Text, 0);
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "record_resolution", resolution, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }

                };

                keyBut._bitRate.DropDownClosed += (sender, e) =>
                {
                    try
                    {
                        // Bit rate is read from the selected item's Tag, like frame rate, and a
                        // missing selection ends in the catch in the same way.
                        int bitRate = StringHelper.ParseInt(((sender as System.Windows.Controls.ComboBox).SelectedItem as ComboBoxItem).Tag.ToString());
                        IniConfig.IniConfig.WriteIni("CLIENT_SETTINGS", "record_bitRate", bitRate, window.ClientSettingPath);
                    }
                    catch (Exception exp)
                    {
                        Log.UserErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", " " + exp);
                    }
                };
            }

        }

        /// <summary>
        /// 修改录屏按钮的样式
        /// </summary>
        /// <param name="flag">录制开始：true</param>
        public void ChangeRecordScreenState(bool flag)
        {
            // true shows a red stop icon, with a margin that suits the smaller square path, and
            // closes any restart tip. false restores the idle icon, the theme-linked fill and a
            // fixed hover and press color.
            RightBarButtonMorePopup recordButton = GetRightBarButtonNormolByName("SCREEN_RECORD") as RightBarButtonMorePopup;
            if (recordButton != null)
            {
                if (flag)
                {
                    recordButton._clickButton.PathMargin = new Thickness(4.0, 4.0, 3.0, 4.0);
                    recordButton._clickButton.PathDataFillColor = new SolidColorBrush(Colors.Red);
                    recordButton._clickButton.PathDataFillHoverColor = recordButton._clickButton.PathDataFillColor;
                    recordButton._clickButton.PathDataFillPressColor = recordButton._clickButton.PathDataFillColor;
                    recordButton._clickButton.PathData = (Geometry)_converter.ConvertFromString(recordStop);
                    CloseRestartMobileWnd();
                }
                else
                {
                    recordButton._clickButton.PathMargin = new Thickness(0.0, 0.0, 3.0, 0.0);
                    recordButton._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                    recordButton._clickButton.PathDataFillPressColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                    recordButton._clickButton.PathDataFillHoverColor = recordButton._clickButton.PathDataFillPressColor;
                    recordButton._clickButton.PathData = (Geometry)_converter.ConvertFromString(recordNormol);
                }
            }
        }


        /// <summary>
        /// Switches sound transfer. In international mode it calls window.Sound() directly. In
        /// other modes it closes the overflow and handles at most one click per
        /// MIN_CLICK_DELAY_TIME.
        /// </summary>
        private void TransferSoundCommand(object obj)
        {
            if (window is not null)
            {
                if (Constants.International)
                {
                    window.Sound();
                }
                else
                {
                    if (window._rightBarToolBar.IsOverflowOpen)
                        window._rightBarToolBar.IsOverflowOpen = false;
                    // Debounce check. With lastClickTime 10000, a click at 11500 gives 1500, which
                    // is not above 2000, so it is ignored. A click at 12500 gives 2500 and is
                    // handled.
                    long currentClickTime = Constants.getCurrentTimeMillis();
                    //判断快速点击时间
                    if (currentClickTime - lastClickTime > MIN_CLICK_DELAY_TIME)
                    {
                        window.Sound();
                        // Any open buy window is closed once the sound action has run.
                        if (thaBuyWnd != null)
                        {
                            thaBuyWnd.CloseWnd();
                            thaBuyWnd = null;
                        }
                        // When no device is connected the method returns here, before
                        // lastClickTime is updated, so the next click is not debounced against
                        // this one.
                        if (!window.IsDeviceConnected())
                        {
                            return;
                        }

                        // The lock-app tip is considered only when the global IsNeedInstallApk
                        // flag is set.
                        if (GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                        {
                            ShowTHANeedLockAppWndTip();
                        }
                        // Only a click that reaches this line starts a new debounce interval.
                        lastClickTime = currentClickTime;
                    }
                }
            }
        }

        private void ExecuteSoundValChangedCommand(object obj)
        {

        }

        /// <summary>
        /// Opens the volume popup. A failure is caught and logged instead of being thrown.
        /// </summary>
        private void SoundSettingCommand(object obj)
        {
            if (window != null)
            {
                RightBarButtonMoreTwoPopup soundBut = GetRightBarButtonNormolByName("SOUND_SETTING") as RightBarButtonMoreTwoPopup;
                if (soundBut != null)
                {
                    try
                    {
                        soundBut._popup.IsOpen = true;
                    }
                    catch (Exception exp)
                    {
                        Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "init mobile volume err." + exp.Message);
                    }
                }
            }
        }

        private void ExecuteMouseEnterCommand(object obj)
        {
        }

        private void ExecuteMouseLeaveCommand(object obj)
        {
        }

        /// <summary>
        /// Shows the lock-app tip, but only while the window reports sound is playing. Any existing
        /// tip is closed first. A new one is shown unless the per-device setting for this serial
        /// says not to.
        /// </summary>
        private void ShowTHANeedLockAppWndTip()
        {
            if (!window.IsPlaySound())
            {
                return;
            }

            // Dispatcher.Invoke runs the window work synchronously on the window's UI thread, so
            // this method is safe to call from other threads.
            window.Dispatcher.Invoke(() =>
            {
                if (thaNeedLockApp != null)
                {
                    thaNeedLockApp.CloseWnd();
                    thaNeedLockApp = null;
                }
                // getThaLockAppTip returning true for this device serial suppresses the tip. The
                // old tip has already been closed by this point either way.
                if (!GlobalSettingValue.getInstance().getThaLockAppTip(window.DevViewModel.DevModel.DevSerial))
                {
                    thaNeedLockApp = new THA.THANeedLockAppWnd(window, window?.DevViewModel?.DevModel?.DevSerial);
                    thaNeedLockApp.Show();
                }
            });

        }

        /// <summary>
        /// Updates the sound button for a transfer mode and logs the flag. Exceptions are caught
        /// and ignored so the caller is not interrupted.
        /// </summary>
        public void ChangeSendSoundButtonIcon(int flag)
        {
            try
            {
                RightBarButtonMoreTwoPopup soundBut = GetRightBarButtonNormolByName("SOUND_SETTING") as RightBarButtonMoreTwoPopup;
                if (soundBut != null)
                {
                    if (Constants.International)
                    {
                        // In international mode the playing icon is set first, but
                        // ChangeAudioStateBySelect then assigns PathData in every branch, so the
                        // icon shown is the one chosen there.
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundPalying);
                    }
                    Log.UserInfo(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "ChangeAudioStateBySelect falg = " + flag.ToString());
                    ChangeAudioStateBySelect(flag);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Maps the state to a look. 0 to 4 each get their own icon, label, tooltip key and colored
        /// background, with white text and icon. Any other value, such as -1, restores the idle
        /// transfer look.
        /// </summary>
        private void ChangeAudioStateBySelect(int state)
        {
            RightBarButtonMoreTwoPopup soundBut = GetRightBarButtonNormolByName("SOUND_SETTING") as RightBarButtonMoreTwoPopup;
            if (soundBut != null)
            {
                // For example, state 2 shows the soundThc icon, the "tg.sound.transfer.thc" text
                // and a teal-blue background, and the secondary button is painted white to match.
                switch (state)
                {
                    case 0:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundTha);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.sound.transfer.tha");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.sound.transfer.tha");
                        soundBut._showText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        // The secondary button and every click-button fill state reuse the label's
                        // white brush, so text and icons match on the colored background.
                        soundBut._otherSetButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillHoverColor = soundBut._clickButton.PathDataFillColor;
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillColor;
                        soundBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF03B1D8"));
                        break;
                    case 1:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundThb);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.sound.transfer.thb");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.sound.transfer.thb");
                        soundBut._showText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        soundBut._otherSetButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillHoverColor = soundBut._clickButton.PathDataFillColor;
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillColor;
                        soundBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                        break;
                    case 2:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundThc);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.sound.transfer.thc");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.sound.transfer.thc");
                        soundBut._showText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        soundBut._otherSetButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillHoverColor = soundBut._clickButton.PathDataFillColor;
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillColor;
                        soundBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF009FB9"));
                        break;
                    case 3:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundMic);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.sound.transfer.software");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.sound.transfer.software");
                        soundBut._showText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        soundBut._otherSetButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillHoverColor = soundBut._clickButton.PathDataFillColor;
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillColor;
                        soundBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                        break;
                    case 4:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundBluetooth);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.sound.transfer.bluetooth");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.sound.transfer.bluetooth");
                        soundBut._showText.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        soundBut._otherSetButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillColor = soundBut._showText.Foreground;
                        soundBut._clickButton.PathDataFillHoverColor = soundBut._clickButton.PathDataFillColor;
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillColor;
                        soundBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                        break;
                    // The default branch links text, icons and the secondary button back to the
                    // theme brush. It also makes the backgrounds transparent and restores the
                    // fixed hover and press color.
                    default:
                        soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundStop);
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.ToolTipCustomProperty, "tg.button.tip.transfer");
                        soundBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.transfer");
                        soundBut._showText.SetResourceReference(TextBlock.ForegroundProperty, "MianIconBrush");
                        soundBut._otherSetButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                        soundBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                        // btn_Background copies the click button's transparent brush, which
                        // removes the colored mode background left by a previous state.
                        soundBut._clickButton.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000"));
                        soundBut._clickButton.PathDataFillHoverColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                        soundBut._clickButton.PathDataFillPressColor = soundBut._clickButton.PathDataFillHoverColor;
                        soundBut.btn_Background.Background = soundBut._clickButton.Background;
                        break;
                }

            }
        }

        /// <summary>
        /// Swaps only the icon and leaves colors and label alone. Exceptions are ignored.
        /// </summary>
        public void ChangeSoundIconToPlay()
        {
            try
            {
                RightBarButtonMoreTwoPopup soundBut = GetRightBarButtonNormolByName("SOUND_SETTING") as RightBarButtonMoreTwoPopup;
                if (soundBut != null)
                {
                    soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundPalying);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Restores the idle icon only. Colors and text remain whatever ChangeAudioStateBySelect
        /// last set.
        /// </summary>
        public void ChangeSoundIconToClose()
        {
            try
            {
                RightBarButtonMoreTwoPopup soundBut = GetRightBarButtonNormolByName("SOUND_SETTING") as RightBarButtonMoreTwoPopup;
                if (soundBut != null)
                {
                    soundBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(soundStop);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Toggles screen-breath control. It does nothing without the window's view model or when
        /// checkIsVip fails. Otherwise it shows the rest tip, flips IsBreathScreenControl and
        /// applies the change through the settings controller.
        /// </summary>
        private void PowerOffControlCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                if (window.DevViewModel != null)
                {
                    // 判断是否是VIP账号亮灭屏（如果 false 不能操作需要升级Vip）
                    if (!AppCenterConstant.checkIsVip(window))
                    {
                        return;
                    }
                    // The tip is shown before the toggle, and ShowPowerOffControlTip itself shows
                    // it only when a device is connected.
                    ShowPowerOffControlTip();
                    MobileSettingsExModel settingModel = window.DevViewModel.MobileSettingsExModel;
                    settingModel.MobileSettingsModel.IsBreathScreenControl = !settingModel.MobileSettingsModel.IsBreathScreenControl;
                    window.SettingsController.ChangeMobileBreathScreenControl(true);
                    // The button look follows the new flag only while connected. Passing true lets
                    // the "off" path show the restart tip.
                    if (window.IsDeviceConnected())
                    {
                        setScreenBreathState(settingModel.MobileSettingsModel.IsBreathScreenControl,true);
                    }
                }
            }
        }

        /// <summary>
        /// flag true shows the "restore screen" icon and label on a colored background, and closes
        /// any restart tip. false returns to the breath look, and shows the restart tip only when
        /// isRestartTip is true.
        /// </summary>
        public void setScreenBreathState(bool flag,bool isRestartTip)
        {
            RightBarButtonNormol stateBut = GetRightBarButtonNormolByName("BREATH_SCREEN") as RightBarButtonNormol;
            if (stateBut != null)
            {
                // In the true branch, hover and press copy the current fill color, so the icon
                // does not change color under the mouse.
                if (flag)
                {
                    stateBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF6e91f9"));
                    stateBut._clickButton.PathDataFillHoverColor = stateBut._clickButton.PathDataFillColor;
                    stateBut._clickButton.PathDataFillPressColor = stateBut._clickButton.PathDataFillColor;
                    stateBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(screenPoweronData);
                    stateBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.restore.screen");
                    CloseRestartMobileWnd();
                }
                else
                {
                    stateBut.btn_Background.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000"));
                    stateBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                    stateBut._clickButton.PathDataFillHoverColor = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080FF"));
                    stateBut._clickButton.PathDataFillPressColor = stateBut._clickButton.PathDataFillHoverColor;
                    stateBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(screenPoweroffData);
                    stateBut._showText.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.breath.screen");
                    if(isRestartTip){
                        ShowRestartMobileWnd();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any open rest tip with a new one for this device, only while connected. An
        /// exception is logged, not thrown.
        /// </summary>
        private void ShowPowerOffControlTip()
        {
            try
            {
                if (window.IsDeviceConnected())
                {
                    if (RestControlTip != null)
                    {
                        RestControlTip.CloseWnd();
                        RestControlTip = null;
                    }
                    RestControlTip = new ScreenRestControlTip(window, window?.DevViewModel?.DevModel?.DevSerial);
                    RestControlTip.ShowWnd();
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Show PowerOffControlTip exception. " + exp.ToString());
            }
        }

        /// <summary>
        /// Shows one restart tip at a time. Any previous tip is closed first, and nothing is shown
        /// when no device is connected.
        /// </summary>
        private void ShowRestartMobileWnd()
        {
            try
            {
                if (window.IsDeviceConnected())
                {
                    CloseRestartMobileWnd();
                    RestartMobileWnd = new RestartMobileTip(window);
                    RestartMobileWnd.ShowWnd();
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Show RestartMobileWnd exception. " + exp.ToString());
            }
        }

        /// <summary>
        /// Closes and forgets the restart tip if one is open. Recording start and breath-on call it
        /// so the tip does not stay up.
        /// </summary>
        private void CloseRestartMobileWnd(){
            if (RestartMobileWnd != null)
            {
                RestartMobileWnd.CloseWnd();
                RestartMobileWnd = null;
            }
        }

        #endregion

        #region 右侧按钮

        /// <summary>
        /// Forwards to the window to hide or show its border bars, after closing the overflow.
        /// </summary>
        private void HideBorderCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                window.ControlMianWindowBarHideOrShow();
            }
        }

        /// <summary>
        /// Opens the live-stream window through the popup manager.
        /// </summary>
        private void LiveSteamingCommand(object obj)
        {
            if (window != null)
            {
                if (window._rightBarToolBar.IsOverflowOpen)
                    window._rightBarToolBar.IsOverflowOpen = false;
                PopupWndManager.Instance.ShowLiveStramWnd(window);
            }
        }

        /// <summary>
        /// The flag means "show the start look": true gives the start icon with theme-linked fills,
        /// false gives the red stop icon on all fill states. Nothing happens when the live button
        /// is absent.
        /// </summary>
        public void ChangeLiveSteamingBtnStyle(bool flag)
        {
            RightBarButtonNormol liveBut = GetRightBarButtonNormolByName("LIVE_STREAMING") as RightBarButtonNormol;
            if (liveBut == null)
                return;
            if (flag)
            {
                liveBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillColorProperty, "MianIconBrush");
                liveBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillPressColorProperty, "MianIconBrush");
                liveBut._clickButton.SetResourceReference(PublicButtonsControl.PathDataFillHoverColorProperty, "MianIconBrush");
                liveBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(startLive);
            }
            else
            {
                liveBut._clickButton.PathDataFillColor = new SolidColorBrush(Colors.Red);
                liveBut._clickButton.PathDataFillHoverColor = liveBut._clickButton.PathDataFillColor;
                liveBut._clickButton.PathDataFillPressColor = liveBut._clickButton.PathDataFillColor;
                liveBut._clickButton.PathData = (Geometry)_converter.ConvertFromString(stopLive);
            }

        }

        #endregion

        /// <summary>
        /// Opens the lock-key tip only when all three conditions hold: hotkeys are not locked, key
        /// auto mode is on, and local hotkey files exist. An already-open tip is left as it is, and
        /// errors are logged.
        /// </summary>
        public void ShowLockKeyTip()
        {
            try
            {
                if (!window.KeysLock.IsGameHotkeyLocked && window.MobileSettingValue.isOnKeyAutoMode()
                    && window.KeysLock.HaveLocalHotkeyFilesExists())
                {
                    RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                    if (keyBut != null)
                    {
                        if (keyBut._LockKeyTip.IsOpen)
                            return;
                        keyBut._LockKeyTip.IsOpen = true;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "ShowLockKeyTip error. " + exp.ToString());
            }
        }

        /// <summary>
        /// Closes the lock-key tip if it is open. Errors are logged, not thrown.
        /// </summary>
        public void HideLockKeyTip()
        {
            try
            {
                RightBarButtonSpecialForKeySetting keyBut = GetRightBarButtonNormolByName("KEY_MAPPING") as RightBarButtonSpecialForKeySetting;
                if (keyBut != null)
                {
                    if (keyBut._LockKeyTip.IsOpen)
                        keyBut._LockKeyTip.IsOpen = false;
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "Hide LockKeyTip error. " + exp.ToString());
            }
        }


        /// <summary>
        /// Passes a resource key to the mouse button's own tip popup. MouseSettingCommand's toggle
        /// uses it when the device cursor is turned on.
        /// </summary>
        public void ShowMobileMouseTip(string tipStr)
        {
            try
            {
                RightBarButtonPopup mouseBut = GetRightBarButtonNormolByName("MOUSE_SETTING") as RightBarButtonPopup;
                if (mouseBut != null)
                {
                    mouseBut.SetTipPopupTipShow(tipStr);
                }
            }
            catch (Exception exp)
            {
                Log.SystemErr(window?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", "ShowMobileMouseTip error. " + exp.ToString());
            }
        }

        #region 快捷键区域来回切换的布局按钮

        /// <summary>
        /// Backs the open state of the arrange-choice popup. The view opens it through
        /// OpenSelectArrangeCommand, and each arrange handler closes it.
        /// </summary>
        bool _isOpenSelectArrangePopup = false;
        public bool IsOpenSelectArrangePopup
        {
            get
            {
                return _isOpenSelectArrangePopup;
            }
            set
            {
                _isOpenSelectArrangePopup = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Like the other command properties, each read builds a new RelayCommand.
        /// </summary>
        public RelayCommand OpenSelectArrangeCommand => new(ExOpenSelectArrangeCommand);
        public RelayCommand StackedArrangeCommand => new(ExStackedArrangeCommand);
        public RelayCommand SideBySideArrangeCommand => new(ExSideBySideArrangeCommand);

        /// <summary>
        /// 下方布局
        /// </summary>
        void ExSideBySideArrangeCommand(object obj)
        {
            // The choice popup is closed first, so it is already closed when the window is
            // rearranged.
            IsOpenSelectArrangePopup = false;
            if (window._topRightToolBarTray.IsOverflowOpen)
                window._topRightToolBarTray.IsOverflowOpen = false;
            if (window != null && window.ConnectMain is not null)
            {
                // Rearranges the window side by side through ConnectMain, which must be present.
                window.ConnectMain.SideBySideArrangeWnd(window);
            }
        }

        //侧面布局
        void ExStackedArrangeCommand(object obj)
        {
            // Same steps as the side-by-side handler, but calls StackedArrangeWnd.
            IsOpenSelectArrangePopup = false;
            if (window._topRightToolBarTray.IsOverflowOpen)
                window._topRightToolBarTray.IsOverflowOpen = false;
            if (window != null && window.ConnectMain is not null)
            {
                window.ConnectMain.StackedArrangeWnd(window);
            }
        }

        /// <summary>
        /// Only opens the choice popup. The actual layout change happens in the two handlers above.
        /// </summary>
        void ExOpenSelectArrangeCommand(object obj)
        {
            IsOpenSelectArrangePopup = true;
        }

        #endregion
    }
}
