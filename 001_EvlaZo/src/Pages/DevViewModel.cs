/*
 * View model behind one device entry in the connection manager: it exposes bindable status text,
 * brushes, icon geometry and button visibilities, and routes button commands to the owning
 * ConnectManagerWindow and to the device's DevicesMainWindow. RefreshDevStatus is the single place
 * that maps a connection status to the whole set of visibilities, so the view shows one consistent
 * state at a time. StartConnect picks the USB or WIFI path by connect type; each path checks
 * login, VIP and count limits, then reuses or creates a device window registered in the shared
 * device cache under the device serial and queues initialisation tasks on it. Connection problems
 * are stored in ConIssueModel by ChangeConnectIssueStatus, turned into a status by
 * RefreshConnectStatusByIssue and displayed by ShowConnectIssueStatus. DevModel and
 * ConnectManagerWnd must be assigned before StartConnect or most commands run, because they are
 * dereferenced without null checks.
 */
using System;
using Jint;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Connect;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.Helper;
using EvlaZo.Model;
using EvlaZo.View;
using EvlaZo.ViewModel;
using Window = System.Windows.Window;
using Jint.Native.Function;
using System.Windows.Threading;
using System.Windows;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using OpenCvSharp;
using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;
using CefSharp;
using EvlaZo.Pages.ConncetPages;
using ConnectPagesEnum = EvlaZo.Pages.ConncetPages.ConnectPagesEnum;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView.Model;
using EvlaZo.Windows;

namespace EvlaZo.Pages
{
    /// <summary>
    ///     Represents the view model for the development view.
    /// </summary>
    public class DevViewModel : ViewModelBase
    {

        #region 参数

        /// <summary>
        /// Display number of the entry; starts at "1" until the owner assigns one.
        /// </summary>
        private string _devNum = "1";
        /// <summary>
        /// Resolved from application resources at construction, so the object must be created while
        /// Application.Current exists; FindResource throws if the key is missing, and the cast
        /// yields null if the resource is not a Brush.
        /// </summary>
        private Brush _devStatusBg = Application.Current.FindResource("ConnectReadyBackground") as Brush;
        /// <summary>
        /// Initial label and brushes match the Scaning case of RefreshDevStatus, so a new entry
        /// looks like it is still scanning before any status is applied.
        /// </summary>
        private string _devStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.scaning");
        private string _devReName;
        private Brush _devStatusLableBg = Application.Current.FindResource("ConnectLoadingText") as Brush;
        /// <summary>
        /// Re-entry guard for CheckPingIPConnect: cleared while a ping is running and set again
        /// when it finishes, so a second call made during the ping returns false at once.
        /// </summary>
        private bool _devBtnEnable = true;

        #region Btn

        /// <summary>
        /// All buttons start collapsed and only the loading indicator is visible, the same set of
        /// values that RefreshDevStatus applies for Scaning.
        /// </summary>
        private Visibility _devBtnCodeNum = Visibility.Collapsed;
        private Visibility _devBtnConnect = Visibility.Collapsed;
        private Visibility _devBtnDisConnect = Visibility.Collapsed;
        private Visibility _devBtnCheckIssue = Visibility.Collapsed;
        private Visibility _devBtnRetry = Visibility.Collapsed;
        private Visibility _devBtnClose = Visibility.Collapsed;
        private Visibility _devBtnSetting = Visibility.Collapsed;
        private Visibility _devBtnRename = Visibility.Collapsed;
        private Visibility _devLoading = Visibility.Visible;
        private Visibility _devSyncCheckBox = Visibility.Collapsed;
        private Visibility _devRenameTb = Visibility.Collapsed;
        private Visibility _devBtnClickJump = Visibility.Collapsed;

        #endregion Btn

        /// <summary>
        ///     The device name for the mobile device.
        /// </summary>
        public string DevName
        {
            // The name is not stored in this class; it is read through MobileSettingsExModel, so
            // assigning a new MobileSettingsExModel changes what this returns without raising a
            // change for DevName.
            get
            {
                return MobileSettingsExModel.MobileSettingsModel.DeviceName;
            }

            set
            {
                // Writes into the settings model first, so the ConnectTypeWithName call below
                // already returns the new value.
                MobileSettingsExModel.MobileSettingsModel.DeviceName = value;
                OnPropertyChanged();
                // Pushes the new name to the open device window if there is one;
                // ConnectTypeWithName also refreshes DevConnectMode and DevIconToolTip as a side
                // effect.
                DevMainWnd?.UpdateDeviceName(ConnectTypeWithName());
            }
        }

        /// <summary>
        /// Bound display number; the setter always raises a change, even when the value is
        /// unchanged.
        /// </summary>
        public string DevNum
        {
            get => _devNum;
            set
            {
                _devNum = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the background color for the device status.
        /// </summary>
        public Brush DevStatusBg
        {
            get => _devStatusBg;
            set
            {
                _devStatusBg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Sets or gets the text of the device status.
        /// </summary>
        public string DevStatusLable
        {
            get => _devStatusLable;
            set
            {
                _devStatusLable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Gets or sets the brush used for the background color of the device status label.
        /// </summary>
        public Brush DevStatusLableBg
        {
            get => _devStatusLableBg;
            set
            {
                _devStatusLableBg = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The visibility properties below are each bound to one button or element of the entry;
        /// RefreshDevStatus and Loading set them together so the view never shows a mixed state.
        /// </summary>
        public Visibility DevBtnCodeNum
        {
            get => _devBtnCodeNum;
            set
            {
                _devBtnCodeNum = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnConnect
        {
            get => _devBtnConnect;
            set
            {
                _devBtnConnect = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnDisConnect
        {
            get => _devBtnDisConnect;
            set
            {
                _devBtnDisConnect = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnCheckIssue
        {
            get => _devBtnCheckIssue;
            set
            {
                _devBtnCheckIssue = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnRetry
        {
            get => _devBtnRetry;
            set
            {
                _devBtnRetry = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnClose
        {
            get => _devBtnClose;
            set
            {
                _devBtnClose = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnSetting
        {
            get => _devBtnSetting;
            set
            {
                _devBtnSetting = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevBtnRename
        {
            get => _devBtnRename;
            set
            {
                _devBtnRename = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevLoading
        {
            get => _devLoading;
            set
            {
                _devLoading = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevSyncCheckBox
        {
            get => _devSyncCheckBox;
            set
            {
                _devSyncCheckBox = value;
                OnPropertyChanged();
            }
        }

        public Visibility DevRenameTb
        {
            get => _devRenameTb;
            set
            {
                _devRenameTb = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visible only in the Susscused state; the bound button runs ExecuteJumpWndCommand to
        /// bring the device window forward.
        /// </summary>
        public Visibility DevBtnClickJump
        {
            get => _devBtnClickJump;
            set
            {
                _devBtnClickJump = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Icon geometry for the connect type, taken from application resources by
        /// ConnectTypeWithName and RefreshDevIcon.
        /// </summary>
        public Geometry DevConnectMode
        {
            get => _devConnectMode;
            set
            {
                _devConnectMode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Localised tooltip matching DevConnectMode; both are always set together.
        /// </summary>
        public string DevIconToolTip
        {
            get => _devIconToolTip;
            set
            {
                _devIconToolTip = value;
                OnPropertyChanged();
            }
        }

        public bool DevSyncIsOpen
        {
            get => _devSyncIsOpen;
            set
            {
                _devSyncIsOpen = value;
                OnPropertyChanged();
            }
        }
        #endregion 参数

        #region Value

        private Geometry _devConnectMode;
        private string _devIconToolTip;
        private bool _devSyncIsOpen;

        /// <summary>
        /// Created eagerly so DevName can read MobileSettingsModel without a null check from the
        /// first binding onwards.
        /// </summary>
        private MobileSettingsExModel _mobileSettingsExModel = new MobileSettingsExModel();

        /// <summary>
        /// The setter raises a change only for this property, not for DevName, which reads through
        /// it.
        /// </summary>
        public MobileSettingsExModel MobileSettingsExModel
        {
            get => _mobileSettingsExModel;
            set
            {
                _mobileSettingsExModel = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Model

#pragma warning disable CS0108 // 成员隐藏继承的成员；缺少 new 关键字

        /// <summary>
        ///     The main window of the device.
        /// </summary>
        public DevicesMainWindow DevMainWnd
        {
            // Null until StartConnectUSB or StartConnectWIFI takes a window from the device cache
            // or creates one; the commands check it for null before using it.
            get; set;
        }

        /// <summary>
        ///     The connection manager window that owns this device view.
        /// </summary>
        public ConnectManagerWindow ConnectManagerWnd
        {
            // Supplies devicesManager, SettingsManager and ConnectPagesManager; those calls do not
            // check it for null, so it has to be assigned before connect, retry, setting, remove
            // or issue commands run.
            get; set;
        }
        #endregion

        #region 事件

        /// <summary>
        /// The device this entry represents; its DevSerial is the value under which the device
        /// window is registered in the cache, and its DevConnectTypesEnum picks the connection path
        /// and icon.
        /// </summary>
        public DevicesModel DevModel { get; set; }

        /// <summary>
        /// Each getter returns a new RelayCommand wrapping the handler, so every read of the
        /// property produces a separate command object.
        /// </summary>
        public RelayCommand BtnClick_ShowCodeNum => new RelayCommand(ExecuteShowCodeNumCommand);

        public RelayCommand BtnClick_Connect => new RelayCommand(ExecuteConnectCommand);

        public RelayCommand BtnClick_DisConnect => new RelayCommand(ExecuteDisConnectCommand);

        public RelayCommand BtnClick_CheckIssue => new RelayCommand(ExecuteCheckIssueCommand);

        public RelayCommand BtnClick_RetryConnect => new RelayCommand(ExecuteRetryConnectCommand);

        public RelayCommand BtnClick_Remove => new RelayCommand(ExecuteRemoveCommand);

        public RelayCommand BtnClick_Setting => new RelayCommand(ExecuteSettingCommand);

        public RelayCommand BtnClick_JumpWnd => new RelayCommand(ExecuteJumpWndCommand);
        #endregion

        #region 事件

        /// <summary>
        ///     Shows and activates the device window.
        /// </summary>
        private void ExecuteJumpWndCommand(object obj)
        {
            // Shows the window if hidden and restores it if minimised before Activate, so
            // activation acts on a visible, normal-sized window; with no window nothing happens.
            if(DevMainWnd!=null)
            {
                if (!DevMainWnd.IsVisible)
                    DevMainWnd.Show();
                if (DevMainWnd.WindowState == WindowState.Minimized)
                    DevMainWnd.WindowState = WindowState.Normal;
            }
            DevMainWnd?.Activate();
        }

        /// <summary>
        ///     /// Retry the connection if the connection attempt fails.
        /// </summary>
        private void ExecuteRetryConnectCommand(object obj)
        {
            // Delegates entirely to the devices manager; this view model's status is not changed
            // here and is updated only when something calls RefreshDevStatus.
            ConnectManagerWnd.devicesManager.ReTry();
        }

        /// <summary>
        ///     Executes the command to change the window settings for the device.
        /// </summary>
        private void ExecuteSettingCommand(object obj)
        {
            // Passes this view model and its settings model, so changes made in the settings
            // dialog land in the same MobileSettingsModel that DevName reads; ConnectManagerWnd is
            // passed as the owner.
            ConnectManagerWnd.SettingsManager.ShowSettings(this, MobileSettingsExModel.MobileSettingsModel, WindowStartupLocation.CenterScreen, ConnectManagerWnd);
        }

        private void ExecuteShowCodeNumCommand(object obj)
        {
            if (DevMainWnd != null)
            {
            }
        }

        /// <summary>
        ///     Connects the mobile device.
        /// </summary>
        private void ExecuteConnectCommand(object obj)
        {
            // Same entry point that other code uses, so the login, VIP and connection-count checks
            // apply to the button too.
            StartConnect();
        }

        /// <summary>
        ///     /// This method disconnects the device and closes the DevMainWnd if it is open.
        /// </summary>
        /// <param Name="obj">The parameter for the method, this can be null if not applicable.</param>
        private void ExecuteDisConnectCommand(object obj)
        {
            // Does nothing when no device window is attached to this entry.
            if (DevMainWnd != null)
            {
                // Runs on the device window's dispatcher because the window and the bound
                // properties belong to the UI thread.
                DevMainWnd.Dispatcher.Invoke(new Action(() =>
                {
                    // Switches the entry to its loading look first, so no button can be pressed
                    // while the window closes.
                    Loading();
                    // The flag is set before Close, so it is already true while the window handles
                    // its closing.
                    DevMainWnd.IsCloseWnd = true;
                    DevMainWnd?.Close();
                }));
            }
        }

        /// <summary>
        ///     Shows the connectIssue when the device has a issue during connection.
        /// </summary>
        private void ExecuteCheckIssueCommand(object obj)
        {
            // Passes isShow true; for the WebPopup case this value is forwarded to
            // OpenConnectHelpWnd, while a TipPopup message is shown the same way either way.
            ShowConnectIssueStatus(isShow: true);
        }

        /// <summary>
        ///     Asks for confirmation and hides the device view.
        /// </summary>
        private void ExecuteRemoveCommand(object obj)
        {

            // Confirmation dialog with OK and Cancel; the text is a fixed localised message rather
            // than device-specific text.
            var popup = new PopupWindowBase(350, ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
                new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = CommonHelper.GetLanguageStr("tg.connect.popup.tip.close.dev.view") } }, PopupType.Normal, PopupButtonShowType.ShowOk | PopupButtonShowType.ShowCancel);
            // Only OK hides the entry; Cancel or closing the popup leaves the device view in
            // place.
            popup.OkEventHandler += (sender, e) =>
            {
                // Hides by serial, so DevModel must still be set when the user confirms.
                ConnectManagerWnd.ConnectPagesManager.HideDevView(DevModel.DevSerial);
            };
            popup.ShowCenterOfOwner();
        }
        #endregion

        #region 字符串
        /// <summary>
        ///     /// Initiates a connection to a device.
        /// </summary>
        public void StartConnect()
        {
            // Wireless and network types (WIFI, WIFI_CAST, ETH, WIFI_TCPIP) go to the WIFI path;
            // USB, USB_SHARE, NONE and any other value go to the USB path.
            switch (DevModel.DevConnectTypesEnum)
            {
                case DevicesConnectTypesEnum.WIFI:
                case DevicesConnectTypesEnum.WIFI_CAST:
                case DevicesConnectTypesEnum.ETH:
                case DevicesConnectTypesEnum.WIFI_TCPIP:
                    StartConnectWIFI();
                    break;
                default:
                    StartConnectUSB();
                    break;
            }
        }

        /// <summary>
        /// Gate order: login, VIP limit, global maximum, then window reuse or creation; the first
        /// check that fails shows its popup and stops, leaving the status unchanged.
        /// </summary>
        public void StartConnectUSB()
        {
            if (!CheckLoginAccount())
                return;
            // The cache maps each DevicesMainWindow to the serial it serves; an entry whose serial
            // is an empty string marks a window that is free to be reused.
            var deviceCache = ConnectManagerWnd.devicesManager.DeviceCache;
            // Without VIP only one entry may exist; Count includes free windows, so even one
            // cached window with an empty serial makes a second connect show the buy-VIP tip.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                if (deviceCache.Count > 0)
                {
                    PopupWndManager.Instance.ShowBuyVipTip(ConnectManagerWnd);
                    return;
                }
            }
            // Checked against the shared cache, so with as many entries as MaxConnectNumber
            // already present, every further device is refused, free windows included.
            if (deviceCache.Count >= ConnectManagerWindow.MaxConnectNumber)
            {
                PopupWndManager.Instance.ShowMaxConncetWnd(ConnectManagerWnd);
                return;
            }
            // If this serial is already in the cache the device is treated as connected or
            // connecting and nothing happens, so a double click does not open a second window.
            if (!deviceCache.ContainsValue(DevModel.DevSerial))
            {
                // Status changes to Connecting before the window lookup, so the entry shows the
                // loading state while the window is found or created.
                RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Connecting);
                if (deviceCache.ContainsValue(string.Empty))
                {

                    // Hands a free window to this device by replacing its empty serial; the lookup
                    // below then finds that window by this serial.
                    deviceCache.Replace(string.Empty, DevModel.DevSerial);
                    Log.UserInfo(DevModel.DevSerial, this.GetType().Name, "", $"Replace serial id window multiplexing...");
                }
                DevMainWnd = deviceCache.GetKeyByValue(DevModel.DevSerial);
                // No window found for this serial: try a free window once more, otherwise build a
                // new one.
                if (DevMainWnd == null)
                {
                    if (deviceCache.ContainsValue(string.Empty))
                    {
                        deviceCache.Replace(string.Empty, DevModel.DevSerial);
                        DevMainWnd = deviceCache.GetKeyByValue(DevModel.DevSerial);
                    }
                    else
                    {
                        // A WPF window has to be created on the UI thread; Dispatcher.Invoke is
                        // synchronous, so DevMainWnd is set and registered before the code below
                        // reads it.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            DevMainWnd = new DevicesMainWindow(ConnectManagerWnd, this);
                            DevMainWnd.Activate();
                            deviceCache.Add(DevMainWnd, DevModel.DevSerial);
                        }));
                    }

                }
                // Initialisation is queued only when the window is not already connected to a
                // device; a reused window that still holds a connection gets no new tasks.
                if (!DevMainWnd.IsConnectDev)
                {
                    DevMainWnd.Dispatcher.Invoke(new Action(() =>
                    {
                        if (!DevMainWnd.IsVisible)
                        {
                            DevMainWnd.Show();
                        }
                        // The three tasks are queued in order: icon key, then display name
                        // (ConnectTypeWithName also updates this entry's icon and tooltip), then
                        // device initialisation with DevModel on the display-update handler.
                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.UpdateDispTaskHandlerType,
                                 (int)TaskEnum.UpdateDispTask.UpdateDispTask_ShowDevIcon, ConnectTypeIcon());

                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.UpdateDispTaskHandlerType,
                            (int)TaskEnum.UpdateDispTask.UpdateDispTask_UpdateDeviceName, ConnectTypeWithName());
                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.UpdateDispTaskHandlerType,
            (int)TaskEnum.UpdateDispTask.UpdateDispTask_InitDevices, DevModel);
                    }));
                }
            }
        }

        /// <summary>
        ///     本地功能检测是否有登录账号：如果没登录，弹窗提示
        /// </summary>
        /// <returns></returns>
        private bool CheckLoginAccount()
        {
            // Setting value 1 requires a logged-in account and shows the login popup otherwise; 0,
            // 2 and any other value allow the connection.
            switch (GlobalConfigHelper.Instance.SettingsModel.IsShowConnectLoginTip)
            {
                case 1:
                    if (String.IsNullOrEmpty(TGWebUserHandler.Instance.getAccount()))
                    {
                        PopupWndManager.Instance.ShowLoginAccountWnd(ConnectManagerWnd);
                        return false;
                    }
                    break;
                case 2:
                    break;
                case 0:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Same gates and window reuse as StartConnectUSB; the differences are the right-bar icon
        /// update for some types and queuing initialisation on the WiFi connect handler instead of
        /// the display handler.
        /// </summary>
        public void StartConnectWIFI()
        {
            if (!CheckLoginAccount())
                return;
            // Same cache as the USB path, so the VIP and maximum limits count USB and wireless
            // devices together.
            var deviceCache = ConnectManagerWnd.devicesManager.DeviceCache;
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                if (!TGWebUserHandler.Instance.isVipOne())
                {
                    if (deviceCache.Count > 0)
                    {
                        PopupWndManager.Instance.ShowBuyVipTip(ConnectManagerWnd);
                        return;
                    }
                }
            }
            if (deviceCache.Count >= ConnectManagerWindow.MaxConnectNumber)
            {
                PopupWndManager.Instance.ShowMaxConncetWnd(ConnectManagerWnd);
                return;
            }
            if (!deviceCache.ContainsValue(DevModel.DevSerial))
            {
                RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Connecting);
                if (deviceCache.ContainsValue(string.Empty))
                {

                    deviceCache.Replace(string.Empty, DevModel.DevSerial);
                    Log.UserInfo(DevModel.DevSerial, this.GetType().Name, "", $"Replace serial id window multiplexing...");
                }
                DevMainWnd = deviceCache.GetKeyByValue(DevModel.DevSerial);
                if (DevMainWnd == null)
                {
                    if (deviceCache.ContainsValue(string.Empty))
                    {
                        deviceCache.Replace(string.Empty, DevModel.DevSerial);
                        DevMainWnd = deviceCache.GetKeyByValue(DevModel.DevSerial);
                    }
                    else
                    {

                        // Created synchronously on the UI thread; here the window is added to the
                        // cache before it is activated.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                       {
                           DevMainWnd = new DevicesMainWindow(ConnectManagerWnd, this);
                           deviceCache.Add(DevMainWnd, DevModel.DevSerial);
                           DevMainWnd.Activate();
                       }));
                    }

                }
                if (!DevMainWnd.IsConnectDev)
                {
                    DevMainWnd.Dispatcher.Invoke(new Action(() =>
                    {
                        // The right-bar icon update happens only when the window was hidden and
                        // gets shown here, not for a window that was already visible.
                        if (!DevMainWnd.IsVisible)
                        {
                            DevMainWnd.Show();
                            switch (DevModel.DevConnectTypesEnum)
                            {
                                case DevicesConnectTypesEnum.NONE:
                                case DevicesConnectTypesEnum.WIFI:
                                case DevicesConnectTypesEnum.USB:
                                case DevicesConnectTypesEnum.ETH:
                                default:
                                    break;
                                // WIFI_CAST and USB_SHARE are the only types that change the
                                // right-bar icons; every other value falls into the empty default
                                // branch.
                                case DevicesConnectTypesEnum.WIFI_CAST:
                                case DevicesConnectTypesEnum.USB_SHARE:
                                    ConnectManagerWnd.SettingsManager.ChangeRightBarIconStatus(DevMainWnd);
                                    break;
                            }

                        }

                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.UpdateDispTaskHandlerType,
            (int)TaskEnum.UpdateDispTask.UpdateDispTask_ShowDevIcon, ConnectTypeIcon());

                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.UpdateDispTaskHandlerType, (int)TaskEnum.UpdateDispTask.UpdateDispTask_UpdateDeviceName, ConnectTypeWithName());

                        // Device initialisation goes to the WiFi connect handler with the same
                        // DevModel, after the icon and name tasks queued above.
                        DevMainWnd.MessageHandler.EnqueueTask((int)MessageType.WifiConnectTaskHandlerType, (int)TaskEnum.WifiConnectTask.WifiConnectTask_InitDevices, DevModel);
                    }));
                }

            }
        }

        /// <summary>
        ///     This method returns a connection type to name a device.
        /// </summary>
        /// <returns>The Name of the device.</returns>
        public string ConnectTypeWithName()
        {
            // Besides returning DevName, this sets DevConnectMode and DevIconToolTip for the
            // connect type; NONE and unknown values leave both as they were. The mapping matches
            // RefreshDevIcon, so a change in one needs the same change in the other.
            switch (DevModel.DevConnectTypesEnum)
            {
                case DevicesConnectTypesEnum.WIFI:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.wifi");
                    }
                    break;

                case DevicesConnectTypesEnum.USB:
                    {
                        DevConnectMode = Application.Current.FindResource("USB") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.usb");
                    }
                    break;

                case DevicesConnectTypesEnum.WIFI_CAST:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFIFast") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.wifi.fast");
                    }
                    break;

                case DevicesConnectTypesEnum.USB_SHARE:
                    {
                        DevConnectMode = Application.Current.FindResource("USBShare") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.usb.share");
                    }
                    break;

                case DevicesConnectTypesEnum.ETH:
                    {
                        DevConnectMode = Application.Current.FindResource("HDMI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.hdmi");
                    }
                    break;
                // WIFI_TCPIP reuses the WIFI geometry and differs only in its tooltip.
                case DevicesConnectTypesEnum.WIFI_TCPIP:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.tcpip");
                    }
                    break;
                default:
                    break;
            }
            return DevName;
        }

        /// <summary>
        ///     Returns the connection type icon for the device.
        /// </summary>
        /// <returns>String representing the connection type icon.</returns>
        public string ConnectTypeIcon()
        {
            // Returns the resource key of the icon geometry for the device window, the same keys
            // ConnectTypeWithName looks up, e.g. ETH gives "HDMI" and WIFI_TCPIP gives "WIFI".
            switch (DevModel.DevConnectTypesEnum)
            {
                case DevicesConnectTypesEnum.WIFI:
                case DevicesConnectTypesEnum.WIFI_TCPIP:
                    {
                        return "WIFI";
                    }
                   
                case DevicesConnectTypesEnum.USB:
                    {
                        return "USB";
                    }
                   
                case DevicesConnectTypesEnum.WIFI_CAST:
                    {
                        return "WIFIFast";
                    }
                   
                case DevicesConnectTypesEnum.USB_SHARE:
                    {
                        return "USBShare";
                    }
                   
                case DevicesConnectTypesEnum.ETH:
                    {
                        return "HDMI";
                    }
                    
                // NONE and any unlisted type give an empty key.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        ///     Sets the properties of the window to 'Loading' and collapses all buttons.
        /// </summary>
        public void Loading()
        {
            // Changes only visibilities: the status label, brushes, sync checkbox and rename box
            // keep their values, so the previous status text stays shown next to the spinner.
            DevLoading = Visibility.Visible;
            DevBtnCheckIssue = Visibility.Collapsed;
            DevBtnDisConnect = Visibility.Collapsed;
            DevBtnConnect = Visibility.Collapsed;
            DevBtnCodeNum = Visibility.Collapsed;
            DevBtnSetting = Visibility.Collapsed;
            DevBtnRename = Visibility.Collapsed;
            DevBtnClose = Visibility.Collapsed;
            DevBtnRetry = Visibility.Collapsed;
            DevBtnClickJump = Visibility.Collapsed;
        }

        /// <summary>
        ///     A setting method to control the display of the device status on the screen.
        /// </summary>
        public void RefreshDevStatus(ConnectPagesEnum.DevConnectStatus status)
        {
            // Each case sets the status brushes, label and every button visibility together:
            // Scaning and Connecting show only the spinner, Reading shows Connect with
            // Setting/Rename/Close, Susscused adds Disconnect, CodeNum and ClickJump, Failed shows
            // CheckIssue and Retry, and Warning shows CheckIssue and Connect.
            switch (status)
            {
                case ConnectPagesEnum.DevConnectStatus.Scaning:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectReadyBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.scaning");
                        DevStatusLableBg = Application.Current.FindResource("ConnectLoadingText") as Brush;
                        DevLoading = Visibility.Visible;
                        DevBtnCheckIssue = Visibility.Collapsed;
                        DevBtnDisConnect = Visibility.Collapsed;
                        DevBtnConnect = Visibility.Collapsed;
                        DevBtnCodeNum = Visibility.Collapsed;
                        DevBtnSetting = Visibility.Collapsed;
                        DevBtnRename = Visibility.Collapsed;
                        DevBtnClose = Visibility.Collapsed;
                        DevBtnRetry = Visibility.Collapsed;
                        DevBtnClickJump = Visibility.Collapsed;
                    }
                    break;

                // Reading and Warning share the "can be connected" label; they differ in their
                // brushes and in whether CheckIssue is visible.
                case ConnectPagesEnum.DevConnectStatus.Reading:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectReadyBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.canbe.connect");
                        DevStatusLableBg = Application.Current.FindResource("ConnectReadyText") as Brush;
                        DevLoading = Visibility.Collapsed;
                        DevBtnCheckIssue = Visibility.Collapsed;
                        DevBtnRetry = Visibility.Collapsed;
                        DevBtnDisConnect = Visibility.Collapsed;
                        DevBtnConnect = Visibility.Visible;
                        DevBtnCodeNum = Visibility.Collapsed;
                        DevBtnSetting = Visibility.Visible;
                        DevBtnRename = Visibility.Visible;
                        DevBtnClose = Visibility.Visible;
                        DevBtnClickJump = Visibility.Collapsed;
                    }
                    break;

                case ConnectPagesEnum.DevConnectStatus.Connecting:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectReadyBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.connecting");
                        DevStatusLableBg = Application.Current.FindResource("ConnectReadyText") as Brush;
                        DevLoading = Visibility.Visible;
                        DevBtnCheckIssue = Visibility.Collapsed;
                        DevBtnRetry = Visibility.Collapsed;
                        DevBtnDisConnect = Visibility.Collapsed;
                        DevBtnConnect = Visibility.Collapsed;
                        DevBtnCodeNum = Visibility.Collapsed;
                        DevBtnSetting = Visibility.Collapsed;
                        DevBtnRename = Visibility.Collapsed;
                        DevBtnClose = Visibility.Collapsed;
                        DevBtnClickJump = Visibility.Collapsed;
                    }
                    break;

                case ConnectPagesEnum.DevConnectStatus.Susscused:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectSuccessedBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.has.connect");
                        DevStatusLableBg = Application.Current.FindResource("ConnectSuccessedText") as Brush;
                        DevLoading = Visibility.Collapsed;
                        DevBtnCheckIssue = Visibility.Collapsed;
                        DevBtnRetry = Visibility.Collapsed;
                        DevBtnDisConnect = Visibility.Visible;
                        DevBtnConnect = Visibility.Collapsed;
                        DevBtnCodeNum = Visibility.Visible;
                        DevBtnSetting = Visibility.Visible;
                        DevBtnRename = Visibility.Visible;
                        DevBtnClose = Visibility.Visible;
                        DevBtnClickJump = Visibility.Visible;
                    }
                    break;

                case ConnectPagesEnum.DevConnectStatus.Failed:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectFailedBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.no.connect");
                        DevStatusLableBg = Application.Current.FindResource("ConnectFailedText") as Brush;
                        DevLoading = Visibility.Collapsed;
                        DevBtnCheckIssue = Visibility.Visible;
                        DevBtnRetry = Visibility.Visible;
                        DevBtnDisConnect = Visibility.Collapsed;
                        DevBtnConnect = Visibility.Collapsed;
                        DevBtnCodeNum = Visibility.Collapsed;
                        DevBtnSetting = Visibility.Visible;
                        DevBtnRename = Visibility.Visible;
                        DevBtnClose = Visibility.Visible;
                        DevBtnClickJump = Visibility.Collapsed;
                    }
                    break;

                case ConnectPagesEnum.DevConnectStatus.Warning:
                    {
                        DevStatusBg = Application.Current.FindResource("ConnectWarningBackground") as Brush;
                        DevStatusLable = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.canbe.connect");
                        DevStatusLableBg = Application.Current.FindResource("ConnectWarningText") as Brush;
                        DevLoading = Visibility.Collapsed;
                        DevBtnCheckIssue = Visibility.Visible;
                        DevBtnRetry = Visibility.Collapsed;
                        DevBtnDisConnect = Visibility.Collapsed;
                        DevBtnConnect = Visibility.Visible;
                        DevBtnCodeNum = Visibility.Collapsed;
                        DevBtnSetting = Visibility.Visible;
                        DevBtnRename = Visibility.Visible;
                        DevBtnClose = Visibility.Visible;
                        DevBtnClickJump = Visibility.Collapsed;
                    }
                    break;

                // An unlisted status changes nothing here, but the icon below is still refreshed.
                default:
                    break;
            }
            // Runs after every status change, so the icon and tooltip follow a connect type that
            // changed since the last refresh.
            RefreshDevIcon();
        }

        /// <summary>
        ///     Updates the icon font and tooltip of the device connection mode based on the type of the device`s connect.
        /// </summary>
        private void RefreshDevIcon()
        {
            // The null-conditional lets this run before DevModel is assigned; a null model or NONE
            // leaves the icon and tooltip as they were.
            switch (DevModel?.DevConnectTypesEnum)
            {
                case DevicesConnectTypesEnum.WIFI:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.wifi");
                    }
                    break;

                case DevicesConnectTypesEnum.WIFI_TCPIP:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.tcpip");
                    }
                    break;

                case DevicesConnectTypesEnum.USB:
                    {
                        DevConnectMode = Application.Current.FindResource("USB") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.usb");
                    }
                    break;

                case DevicesConnectTypesEnum.WIFI_CAST:
                    {
                        DevConnectMode = Application.Current.FindResource("WIFIFast") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.wifi.fast");
                    }
                    break;

                case DevicesConnectTypesEnum.USB_SHARE:
                    {
                        DevConnectMode = Application.Current.FindResource("USBShare") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.usb.share");
                    }
                    break;

                case DevicesConnectTypesEnum.ETH:
                    {
                        DevConnectMode = Application.Current.FindResource("HDMI") as Geometry;
                        DevIconToolTip = CommonHelper.GetLanguageStr("tg.connect.manager.wnd.connect.list.hdmi");
                    }
                    break;
            }
        }

        /// <summary>
        /// Initialised non-null, but the setter is public, which is why the methods below check it
        /// for null.
        /// </summary>
        public ConnectIssueModel ConIssueModel { get; set; } = new ConnectIssueModel();

        /// <summary>
        ///     修改连接问题状态
        /// </summary>
        /// <param Name="connectErrTypeEnum"></param>
        /// <param Name="error"></param>
        public void ChangeConnectIssueStatus(ConnectErrTypeEnum connectErrTypeEnum, Object error)
        {
            // A null ConIssueModel makes this a no-op.
            if (ConIssueModel != null)
            {
                ConIssueModel.ConnectIssueType = connectErrTypeEnum;
                switch (connectErrTypeEnum)
                {
                    case ConnectErrTypeEnum.TipPopup:
                        // Only the field for the chosen kind is written, so after TipPopup an
                        // older web code stays in place; only None or an unknown kind clears both
                        // fields. error must not be null here, since ToString is called on it.
                        ConIssueModel.TipTxtConnectIssue = error.ToString();
                        break;
                    case ConnectErrTypeEnum.WebPopup:
                        // The error is turned into text and then parsed with ConvertToInt, so both
                        // a number and its string form arrive as the same code.
                        ConIssueModel.WebCodeConnectIssue = error.ToString().ConvertToInt();
                        break;
                    case ConnectErrTypeEnum.None:
                    default:
                        ConIssueModel.TipTxtConnectIssue = string.Empty;
                        ConIssueModel.WebCodeConnectIssue = null;
                        break;
                }
            }
        }

        /// <summary>
        ///     连接问题刷新连接状态
        /// </summary>
        public void RefreshConnectStatusByIssue()
        {
            // Maps the stored issue to an idle status: either issue kind gives Warning and no
            // issue gives Reading, so the Connect button is visible in both outcomes.
            if (ConIssueModel != null)
            {
                switch (ConIssueModel.ConnectIssueType)
                {
                    case ConnectErrTypeEnum.TipPopup:
                        RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Warning);
                        break;
                    case ConnectErrTypeEnum.WebPopup:
                        RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Warning);
                        break;
                    case ConnectErrTypeEnum.None:
                    default:
                        RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Reading);
                        break;
                }
            }
        }

        /// <summary>
        ///     展示连接状态信息
        /// </summary>
        /// <param Name="isShow">是否显示问题，如果是，不管结果成功或失败，都会弹窗，否则只有是不是正常Mode连接成功会展示</param>
        public void ShowConnectIssueStatus(bool isShow = false)
        {
            // Does nothing when no issue is stored; each issue kind has its own way of being
            // shown.
            if (ConIssueModel != null)
            {
                switch (ConIssueModel.ConnectIssueType)
                {
                    case ConnectErrTypeEnum.None:
                        break;
                    case ConnectErrTypeEnum.TipPopup:
                        {
                            // The popup is built on the application dispatcher, so this method can
                            // be called from a worker thread.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {

                                // Close-only popup whose text is the TipTxtConnectIssue stored
                                // earlier by ChangeConnectIssueStatus.
                                var popup = new PopupWindowBase(350, ConnectManagerWnd, CommonHelper.GetLanguageStr("tg.prompt"), CommonHelper.GetLanguageStr("OK"), CommonHelper.GetLanguageStr("Cancel"),
            new List<LinkMsg>() { new LinkMsg() { Type = LinkMsgType.Str, Message = ConIssueModel.TipTxtConnectIssue } }, PopupType.Normal, PopupButtonShowType.ShowClose);
                                popup.ShowCenterOfOwner();
                            }));
                        }
                        break;
                    case ConnectErrTypeEnum.WebPopup:
                        // WebCodeConnectIssue is nullable and .Value throws if it holds no value,
                        // so this case relies on ChangeConnectIssueStatus having stored a code for
                        // WebPopup; DevVid is passed as null when DevModel is null.
                        ConnectManagerWnd.ConnectPagesManager.OpenConnectHelpWnd(ConIssueModel.WebCodeConnectIssue.Value, DevModel?.DevVid, isShow);

                        break;
                }
            }
        }

        #endregion

        #region private

        /// <summary>
        ///     Check if the IP address can be pinged to establish a connection.
        /// </summary>
        /// <returns>Boolean value indicating whether the IP address is pingable.</returns>
        private async Task<bool> CheckPingIPConnect()
        {
            // The status is set to Connecting before the re-entry guard is checked.
            RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Connecting);
            if (!_devBtnEnable)
                return false;
            _devBtnEnable = false;
            // Loopback is only the starting value; every branch of the switch replaces it with an
            // address from the device model.
            var ipAdress = "127.0.0.1";
            switch (DevModel.DevConnectTypesEnum)
            {
                // NONE, USB and unknown types use the USB info address; all wireless types and
                // USB_SHARE use the WiFi info address.
                case DevicesConnectTypesEnum.NONE:
                case DevicesConnectTypesEnum.USB:
                    ipAdress = DevModel.DevUsbInfoModel.IpAddress;
                    break;
                case DevicesConnectTypesEnum.WIFI:
                case DevicesConnectTypesEnum.WIFI_CAST:
                case DevicesConnectTypesEnum.USB_SHARE:
                case DevicesConnectTypesEnum.ETH:
                case DevicesConnectTypesEnum.WIFI_TCPIP:
                    ipAdress = DevModel.DevWifiInfoModel.IpAddress;
                    break;
                default:
                    ipAdress = DevModel.DevUsbInfoModel.IpAddress;
                    break;

            }
            // The ping runs on a worker thread so the UI thread is not blocked; the code after the
            // await continues on the captured context.
            var result = await Task<bool>.Factory.StartNew(() =>
            {
                return NetHelper.Ping(ipAdress, 2);
            });

            // The guard is released after the ping finishes, whatever its result.
            _devBtnEnable = true;
            if (!result)
            {
                // On failure the network error popup appears, the entry changes to Warning and a
                // tip is stored, so CheckIssue can show it later.
                PopupWndManager.Instance.ShowConnectNetErrWnd(ConnectManagerWnd);
                RefreshDevStatus(ConnectPagesEnum.DevConnectStatus.Warning);
                if (ipAdress.Equals("127.0.0.1"))
                {
                    ChangeConnectIssueStatus(ConnectErrTypeEnum.TipPopup, CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.ip.not.connect.usb.tip"));
                    return true;
                }
                else
                    ChangeConnectIssueStatus(ConnectErrTypeEnum.TipPopup, CommonHelper.GetLanguageStr("tg.connect.popup.tip.connect.ip.not.connect.tip"));
                // A failed ping to any other address returns false with the general tip.
                return false;
            }
            // On success the status stays at Connecting; moving on to another status is left to
            // the caller.
            return true;
        }

        #endregion
    }
}
