/*
 * Backs a per-device mirroring settings panel. Most bound properties read and write straight
 * through to a MobileSettingsModel that RefreshData hands in, while combo-box selections, the
 * bit-rate slider value and Visibility flags live in fields of their own. RefreshData must run
 * before anything else: it stores the DevViewModel, swaps in the model, maps stored numbers back
 * to combo items through UpDateSelect and lays out which controls show through
 * ChangeUIByConnectMode. Most Execute handlers then follow one path: check VIP status and clamp to
 * the free limit with a buy-VIP popup, or else tell the device window's SettingsController to
 * apply the value and save it to the device's config file. Connect and encode mode changes are
 * gated by flags that their setters raise and their handlers clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using EvlaZo.Helper;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using EvlaZo.Pages;
using EvlaZo.Windows;
using EvlaZo.View.PopupView;
using EvlaZo.AppCenter;

namespace EvlaZo.View.SettingView
{
    /// <summary>
    /// Implements IHandleViewModel: InitData links the parent settings view model, and RefreshData
    /// loads one device's settings into this one.
    /// </summary>
    public class MirrorSettingsViewModel : ViewModelBase, IHandleViewModel
    {
        #region 属性

        /// <summary>
        /// Replacing this model raises OnPropertyChanged with no name, so every binding is read
        /// again, the pass-through properties that read from it included.
        /// </summary>
        private MobileSettingsModel _mobileSettingsModel = new MobileSettingsModel();
        public MobileSettingsModel MobileSettingsModel
        {
            get { return _mobileSettingsModel; }
            set
            {
                _mobileSettingsModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Edits go into the model's DeviceName at once, but they are only saved and copied to
        /// DevViewModel.DevName when ReNameCommand runs.
        /// </summary>
        public string DevName
        {
            get { return MobileSettingsModel.DeviceName; }
            set { MobileSettingsModel.DeviceName = value; OnPropertyChanged(); }
        }

        
        /// <summary>
        /// ExecuteIsOpenTcpIpCommand inverts this value again when the device is not connected over
        /// USB.
        /// </summary>
        public bool IsOpenTcpIp
        {
            get { return MobileSettingsModel.IsOpenTcpIp; }
            set { MobileSettingsModel.IsOpenTcpIp = value; OnPropertyChanged(); }
        }

        public bool IsOpenHighFrameRate
        {
            get { return MobileSettingsModel.IsOpenHighFrameRate; }
            set { MobileSettingsModel.IsOpenHighFrameRate = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Bit rate as shown on the slider, in units of 1,000,000 of SelectBitRate. 16 is both the
        /// default and the highest value allowed without VIP, which is 16,000,000.
        /// </summary>
        private int _bitRateDisplay = 16; 
        public int BitRateDisplay {
            get {
                return _bitRateDisplay;
            }
            set {
                _bitRateDisplay = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised by the SelectedEncodeMode setter on a real change and cleared once
        /// ExecuteEncodeModeCommand has applied and saved it, so the command does nothing when the
        /// value did not change.
        /// </summary>
        private bool _changeEncodeFlag = false;
        /// <summary>
        /// Raised by the SelectedConnectMode setter on a real change and cleared by
        /// ExecuteConnectModeCommand after it applies and saves.
        /// </summary>
        private bool _changeConModeFlag = false;

        /// <summary>
        /// Assigning the current value again does nothing. A new value marks the change for
        /// ExecuteConnectModeCommand and recomputes control visibility at once, before the command
        /// applies the value to the device.
        /// </summary>
        public int SelectedConnectMode
        {
            get { return MobileSettingsModel.SelectedConnectMode; }
            set { 
                if (MobileSettingsModel.SelectedConnectMode != value)
                {  
                    _changeConModeFlag = true;
                    MobileSettingsModel.SelectedConnectMode = value;
                    OnPropertyChanged();
                    ChangeUIByConnectMode();
                }
            }
        }

        /// <summary>
        /// Uses the same change guard as SelectedConnectMode. ChangeUIByConnectMode can itself
        /// assign 1 here, which re-enters this setter and raises _changeEncodeFlag without any user
        /// action.
        /// </summary>
        public int SelectedEncodeMode
        {
            get { return MobileSettingsModel.SelectedEncodeMode; }
            set { 
                    if (MobileSettingsModel.SelectedEncodeMode != value)
                    {
                        _changeEncodeFlag = true;
                        MobileSettingsModel.SelectedEncodeMode = value;
                        OnPropertyChanged();
                        ChangeUIByConnectMode();
                    }
                }
        }

        public int SelectedDecodeMode
        {
            get { return MobileSettingsModel.SelectedDecodeMode; }
            set { MobileSettingsModel.SelectedDecodeMode = value; OnPropertyChanged(); }
        }

        public int SelectedShotMode
        {
            get { return MobileSettingsModel.SelectedShotMode; }
            set { MobileSettingsModel.SelectedShotMode = value; OnPropertyChanged(); }
        }

        public int SelectedMotionQualityMode
        {
            get { return MobileSettingsModel.SelectedMotionQualityMode; }
            set { MobileSettingsModel.SelectedMotionQualityMode = value; OnPropertyChanged(); }
        }

        public int SelectedQualityMode
        {
            get { return MobileSettingsModel.SelectedQualityMode; }
            set { MobileSettingsModel.SelectedQualityMode = value; OnPropertyChanged(); }
        }

        public int SelectedResolutionMode
        {
            get { return MobileSettingsModel.SelectedResolutionMode; }
            set { MobileSettingsModel.SelectedResolutionMode = value; OnPropertyChanged(); }
        }

        public int SelectedPriorityMode
        {
            get { return MobileSettingsModel.SelectedPriorityMode; }
            set { MobileSettingsModel.SelectedPriorityMode = value; OnPropertyChanged(); }
        }

        public int SelectedRenderMode
        {
            get { return MobileSettingsModel.SelectedRenderMode; }
            set { MobileSettingsModel.SelectedRenderMode = value; OnPropertyChanged(); }
        }

        public int BrightnessVal
        {
            get { return MobileSettingsModel.BrightnessVal; }
            set { MobileSettingsModel.BrightnessVal = value; OnPropertyChanged(); }
        }

        public int SaturationVal
        {
            get { return MobileSettingsModel.SaturationVal; }
            set { MobileSettingsModel.SaturationVal = value; OnPropertyChanged(); }
        }

        public int ContrastVal
        {
            get { return MobileSettingsModel.ContrastVal; }
            set { MobileSettingsModel.ContrastVal = value; OnPropertyChanged(); }
        }

        public int SelectFps
        {
            get { return MobileSettingsModel.SelectFps; }
            set { MobileSettingsModel.SelectFps = value; OnPropertyChanged(); }
        }

        public int SelectBitRate
        {
            get { return MobileSettingsModel.SelectBitRate; }
            set { MobileSettingsModel.SelectBitRate = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Unlike the other pass-throughs, reads and writes GlobalConfigHelper's settings rather
        /// than the per-device model, so it is unaffected when RefreshData swaps the model, and it
        /// is saved with SaveInGlobalFile.
        /// </summary>
        public string SelectAdbMode
        {
            get { return GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode; }
            set { GlobalConfigHelper.Instance.SettingsModel.SelectAdbMode = value; OnPropertyChanged(); }
        }

        public bool IsSuppostNative
        {
            get { return MobileSettingsModel.IsSuppostNative; }
            set { MobileSettingsModel.IsSuppostNative = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Keys are SelectFps values as strings, which ExecuteFrameRateSelectedCommand parses with
        /// Convert.ToInt32. Entries above 60 and the "-1" entry are marked VIP, matching the check
        /// in that handler.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _frameRateCombboxList = new ObservableCollection<ComboBoxInfoModel>()
        {
            new ComboBoxInfoModel(){Key = "10",Text = "10",VIP = false },

            new ComboBoxInfoModel(){Key = "20",Text = "20",VIP = false },

            new ComboBoxInfoModel(){Key = "30",Text = "30",VIP = false },

            new ComboBoxInfoModel(){Key = "40",Text = "40",VIP = false },
           
            new ComboBoxInfoModel(){Key = "50",Text = "50",VIP = false },

            new ComboBoxInfoModel(){Key = "60",Text = "60",VIP = false },

            new ComboBoxInfoModel(){Key = "70",Text = "70[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "80",Text = "80[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "90",Text = "90[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "100",Text = "100[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "110",Text = "110[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "120",Text = "120[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "-1",Text =CommonHelper.GetLanguageStr("tg.game.settings.screen.params.set.fps.nolimit"),VIP = true },
        };

        /// <summary>
        /// Each Key is stored as-is in SelectAdbMode, and UpDateSelect looks the stored value up in
        /// this list, so a key must stay equal to what earlier saves wrote.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _adbCombboxList = new ObservableCollection<ComboBoxInfoModel>
        {
            new ComboBoxInfoModel(){Key = "auto",Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.auto"),VIP = false },

            new ComboBoxInfoModel(){Key = "./adb/adb-1-0-41-platform-29-0-6.exe",Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.highspeed"),VIP = false },

            new ComboBoxInfoModel(){Key = "./adb/adb-1-0-40-platform-28-0-2.exe",Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.normalspeed"),VIP = false },

            new ComboBoxInfoModel(){Key = "./adb/adb-1-0-32-platform-23-0-1.exe",Text = CommonHelper.GetLanguageStr("tg.setting.main.adb.mode.lowspeed"),VIP = false },
        };

        /// <summary>
        /// Keys are compared with SelectedResolutionMode as strings; values above 640 need VIP.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _resolutionCombboxList = new ObservableCollection<ComboBoxInfoModel>
        {
            new ComboBoxInfoModel(){Key = "480",Text = $"480P",VIP = false },

            new ComboBoxInfoModel(){Key = "640",Text = $"640P",VIP = false },

            new ComboBoxInfoModel(){Key = "720",Text = $"720P[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = "1080",Text = $"1080P[VIP]",VIP = true },
        };

        /// <summary>
        /// Keys 35 to 95 are the SelectedQualityMode values; without VIP the handler holds the
        /// value to 65 or below.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _qualityCombboxList = new ObservableCollection<ComboBoxInfoModel>()
        {
            new ComboBoxInfoModel(){Key = 35.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.1"),VIP = false },

            new ComboBoxInfoModel(){Key = 50.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.2"),VIP = false },

            new ComboBoxInfoModel(){Key = 65.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.3"),VIP = false },

            new ComboBoxInfoModel(){Key = 80.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.4") + "[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = 85.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.5") + "[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = 90.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.6") + "[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = 95.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.quility.7") + "[VIP]",VIP = true },
        };

        /// <summary>
        /// Without VIP the handler holds the value to key 30. It checks the numeric value, not the
        /// VIP flag on the item.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _motionQualityCombboxList = new ObservableCollection<ComboBoxInfoModel>()
        {
            new ComboBoxInfoModel(){Key = 30.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.mo.quility.low"),VIP = true },

            new ComboBoxInfoModel(){Key = 45.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.mo.quility.mid") + "[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = 60.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.mo.quility.high") + "[VIP]",VIP = true },

            new ComboBoxInfoModel(){Key = 75.ToString(),Text = CommonHelper.GetLanguageStr("tg.dev.wnd.setting.screen.mo.quility.maxhigh") + "[VIP]",VIP = true },
        };

        /// <summary>
        /// Selected combo items are kept apart from the numeric Selected* values. UpDateSelect
        /// fills the items from the numbers, and the Execute handlers read the numbers back from
        /// the item Key.
        /// </summary>
        private ComboBoxInfoModel _frameRateCombboxItem;

        public ComboBoxInfoModel FrameRateCombboxItem
        {
            get { return _frameRateCombboxItem; }
            set { _frameRateCombboxItem = value; OnPropertyChanged(); }
        }
        private ComboBoxInfoModel _adbCombboxItem;

        public ComboBoxInfoModel AdbCombboxItem
        {
            get { return _adbCombboxItem; }
            set { _adbCombboxItem = value; OnPropertyChanged(); }
        }


        private ComboBoxInfoModel _resolutionCombboxItem;

        public ComboBoxInfoModel ResolutionCombboxItem
        {
            get { return _resolutionCombboxItem; }
            set { _resolutionCombboxItem = value; OnPropertyChanged(); }
        }

        private ComboBoxInfoModel _qualityCombboxItem;

        public ComboBoxInfoModel QualityCombboxItem
        {
            get { return _qualityCombboxItem; }
            set { _qualityCombboxItem = value; OnPropertyChanged(); }
        }

        private ComboBoxInfoModel _motionQualityCombboxItem;

        public ComboBoxInfoModel MotionQualityCombboxItem
        {
            get { return _motionQualityCombboxItem; }
            set { _motionQualityCombboxItem = value; OnPropertyChanged(); }
        }
        public ObservableCollection<ComboBoxInfoModel> FrameRateCombboxList
        {
            get { return _frameRateCombboxList; }
            set { _frameRateCombboxList = value; OnPropertyChanged(); }
        }
        public ObservableCollection<ComboBoxInfoModel> AdbCombboxList
        {
            get { return _adbCombboxList; }
            set { _adbCombboxList = value; OnPropertyChanged(); }
        }
        public ObservableCollection<ComboBoxInfoModel> ResolutionCombboxList
        {
            get { return _resolutionCombboxList; }
            set { _resolutionCombboxList = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ComboBoxInfoModel> QualityCombboxList
        {
            get { return _qualityCombboxList; }
            set { _qualityCombboxList = value; OnPropertyChanged(); }
        }

        public ObservableCollection<ComboBoxInfoModel> MotionQualityCombboxList {
            get {
                return _motionQualityCombboxList;
            }
            set {
                _motionQualityCombboxList = value;
                OnPropertyChanged();
            }
        }

        #region 界面显示元素

        private Visibility _highFrameRateVisible = Visibility.Collapsed;
        public Visibility HighFrameRateVisible {
            get {
                return _highFrameRateVisible;
            }
            set {
                _highFrameRateVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initial visibilities match the layout ChangeUIByConnectMode picks for connect mode 1
        /// with an encode mode other than 3: quality hidden; frame rate, bit rate, priority and
        /// fixed quality shown; shot mode hidden; high encode shown.
        /// </summary>
        private Visibility _qualityVisible = Visibility.Collapsed;
        public Visibility QualityVisible {
            get {
                return _qualityVisible;
            }
            set {
                _qualityVisible = value;
                OnPropertyChanged();
            }
        }

        private Visibility _frameRateVisible = Visibility.Visible;
        public Visibility FrameRateVisible {
            get {
                return _frameRateVisible;
            }
            set {
                _frameRateVisible = value;
                OnPropertyChanged();
            }
        }

        private Visibility _bitRateVisible = Visibility.Visible;
        public Visibility BitRateVisible {
            get {
                return _bitRateVisible;
            }
            set {
                _bitRateVisible = value;
                OnPropertyChanged();
            }
        }

        private Visibility _priorityVisible = Visibility.Visible;
        public Visibility PriorityVisible {
            get {
                return _priorityVisible;
            }
            set {
                _priorityVisible = value;
                OnPropertyChanged();
            }
        }

        private Visibility _qulityFixedVisible = Visibility.Visible;
        public Visibility QulityFixedVisible {
            get {
                return _qulityFixedVisible;
            }
            set {
                _qulityFixedVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shown for connect mode 0 or any mode not listed, and in those cases
        /// HighEncodeModeVisible is hidden instead.
        /// </summary>
        private Visibility _shotModeVisible = Visibility.Collapsed;
        public Visibility ShotModeVisible
        {
            get {
                return _shotModeVisible;
            }
            set {
                _shotModeVisible = value;
                OnPropertyChanged();
            }
        }

        private Visibility _highEncodeModeVisible = Visibility.Visible;
        public Visibility HighEncodeModeVisible {
            get {
                return _highEncodeModeVisible;
            }
            set {
                _highEncodeModeVisible = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #endregion


        #region 数据
        /// <summary>
        /// Set by RefreshData and may be null. Apply calls go through ?. and SaveInDeviceFile skips
        /// saving without it, but the VIP popups read DevViewModel.ConnectManagerWnd to find their
        /// owner window.
        /// </summary>
        public Pages.DevViewModel DevViewModel { get; set; }

        public SettingsMainViewModel SettingsMainViewModel { get; set; }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand around the matching Execute
        /// method.
        /// </summary>
        public RelayCommand ReNameCommand => new RelayCommand(ExecuteReNameCommand);

        public RelayCommand IsOpenTcpIpCommand => new RelayCommand(ExecuteIsOpenTcpIpCommand);

        public RelayCommand FrameRateSelectedCommand => new RelayCommand(ExecuteFrameRateSelectedCommand);
        
        public RelayCommand AdbSelectedCommand => new RelayCommand(ExecuteAdbSelectedCommand);

        public RelayCommand ResetCommand => new RelayCommand(ExecuteResetCommand);

        public RelayCommand ConnectModeCommand => new RelayCommand(ExecuteConnectModeCommand); 

        public RelayCommand EncodeModeCommand => new RelayCommand(ExecuteEncodeModeCommand);

        public RelayCommand ScreenShotModeCommand => new RelayCommand(ExecuteScreenShotModeCommand);

        public RelayCommand MotionQualityModeCommand => new RelayCommand(ExecuteMotionQualityModeCommand);

        public RelayCommand QualityModeCommand => new RelayCommand(ExecuteQualityModeCommand);

        public RelayCommand ResolutionModeCommand => new RelayCommand(ExecuteResolutionModeCommand);

        public RelayCommand PriorityModeCommand => new RelayCommand(ExecutePriorityModeCommand);

        public RelayCommand RenderModeCommand => new RelayCommand(ExecuteRenderModeCommand);

        public RelayCommand DecodeModeCommand => new RelayCommand(ExecuteDecodeModeCommand);

        public RelayCommand BrightnessChangedCommand => new RelayCommand(ExecuteBrightnessChangedCommand);

        public RelayCommand SaturationChangedCommand => new RelayCommand(ExecuteSaturationChangedCommand);

        public RelayCommand ContrastChangedCommand => new RelayCommand(ExecuteContrastChangedCommand);

        /// <summary>
        /// Runs while the slider moves. A non-VIP value over 16 is pushed back to 16 with a popup.
        /// Either way SelectBitRate becomes the display value times 1,000,000, so 12 gives
        /// 12,000,000. Nothing is applied or saved here; BitRateDragCompletedChange does that.
        /// </summary>
        public RelayCommand BitRateValueChangedCmd => new RelayCommand((obj) =>
        {
            if (!TGWebUserHandler.Instance.isVipOne() && BitRateDisplay > 16)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                BitRateDisplay = 16;
            }
            SelectBitRate = BitRateDisplay * 1000000;
        });

        /// <summary>
        /// Called when the drag ends. It repeats the VIP clamp, then saves SelectBitRate to the
        /// device file and asks the device window to apply it, whether or not a clamp happened.
        /// </summary>
        public void BitRateDragCompletedChange() {
            if (!TGWebUserHandler.Instance.isVipOne() && BitRateDisplay > 16)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                BitRateDisplay = 16;
                SelectBitRate = BitRateDisplay * 1000000;
            }
            SaveInDeviceFile(nameof(SelectBitRate), SelectBitRate);
            DevViewModel?.DevMainWnd?.SettingsController.ChangeBitRate();
        }

        #endregion

        #region 逻辑

        /// <summary>
        /// Without VIP, shows the popup and resets contrast to 0 on screen only, with no apply or
        /// save. With VIP, applies through ChangeCastRGB, the same call the brightness and
        /// saturation handlers use, and then saves.
        /// </summary>
        private void ExecuteContrastChangedCommand(object obj)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                ContrastVal = 0;
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeCastRGB();

                SaveInDeviceFile(nameof(ContrastVal), ContrastVal);
            }
        }

        /// <summary>
        /// Same gate as the contrast handler, applied to saturation.
        /// </summary>
        private void ExecuteSaturationChangedCommand(object obj)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SaturationVal = 0;
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeCastRGB();

                SaveInDeviceFile(nameof(SaturationVal), SaturationVal);
            }
        }

        /// <summary>
        /// Same gate as the contrast handler, applied to brightness.
        /// </summary>
        private void ExecuteBrightnessChangedCommand(object obj)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                BrightnessVal = 0;
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeCastRGB();

                SaveInDeviceFile(nameof(BrightnessVal), BrightnessVal);
            }
        }

        /// <summary>
        /// Applies first, then saves. The decode, render, priority and screen-shot handlers have no
        /// VIP gate.
        /// </summary>
        private void ExecuteDecodeModeCommand(object obj)
        {
            DevViewModel?.DevMainWnd?.SettingsController.ChangeDecodeMode();

            SaveInDeviceFile(nameof(SelectedDecodeMode), SelectedDecodeMode);
        }

        private void ExecuteRenderModeCommand(object obj)
        {
            DevViewModel?.DevMainWnd?.SettingsController.ChangeRenderMode();

            SaveInDeviceFile(nameof(SelectedRenderMode), SelectedRenderMode);
        }

        private void ExecutePriorityModeCommand(object obj)
        {
            DevViewModel?.DevMainWnd?.SettingsController.ChangeBitRateMode();

            SaveInDeviceFile(nameof(SelectedPriorityMode), SelectedPriorityMode);
        }

        /// <summary>
        /// The number is taken from the selected item before the check. A non-VIP pick of 720 sets
        /// 720 for a moment, then falls back to 640 and reselects the 640 item, and nothing is
        /// applied or saved in that case.
        /// </summary>
        private void ExecuteResolutionModeCommand(object obj)
        {
            SelectedResolutionMode = Convert.ToInt32(ResolutionCombboxItem.Key);

            if (!TGWebUserHandler.Instance.isVipOne() && SelectedResolutionMode > 640)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SelectedResolutionMode = 640;
                ResolutionCombboxItem = GetItemByKey(SelectedResolutionMode.ToString(), ResolutionCombboxList);
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeResolutionMode();

                SaveInDeviceFile(nameof(SelectedResolutionMode), SelectedResolutionMode);
            }
        }

        /// <summary>
        /// Same pattern with a limit of 65: a non-VIP pick of key 80 restores 65 and its item.
        /// </summary>
        private void ExecuteQualityModeCommand(object obj)
        {
            SelectedQualityMode = Convert.ToInt32(QualityCombboxItem.Key);

            if (!TGWebUserHandler.Instance.isVipOne() && SelectedQualityMode > 65)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SelectedQualityMode = 65;
                QualityCombboxItem = GetItemByKey(SelectedQualityMode.ToString(), QualityCombboxList);
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeQualityMode();

                SaveInDeviceFile(nameof(SelectedQualityMode), SelectedQualityMode);
            }
        }

        /// <summary>
        /// The limit is 30, the lowest entry, so without VIP only that item stays selected.
        /// </summary>
        private void ExecuteMotionQualityModeCommand(object obj)
        {
            SelectedMotionQualityMode = Convert.ToInt32(MotionQualityCombboxItem.Key);

            if (!TGWebUserHandler.Instance.isVipOne() && SelectedMotionQualityMode > 30)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SelectedMotionQualityMode = 30;
                MotionQualityCombboxItem = GetItemByKey(SelectedMotionQualityMode.ToString(), MotionQualityCombboxList);
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeMotionQualityMode();

                SaveInDeviceFile(nameof(SelectedMotionQualityMode), SelectedMotionQualityMode);
            }
        }

        private void ExecuteScreenShotModeCommand(object obj)
        {
            DevViewModel?.DevMainWnd?.SettingsController.ChangeMobileShotMode();

            SaveInDeviceFile(nameof(SelectedShotMode), SelectedShotMode);
        }

        /// <summary>
        /// Encode modes above 1 need VIP. The fallback assignment of 1 goes through the setter,
        /// which reruns ChangeUIByConnectMode and raises _changeEncodeFlag. The flag stays set for
        /// the next run, because this branch neither applies nor saves.
        /// </summary>
        private void ExecuteEncodeModeCommand(object obj)
        {
            if (!TGWebUserHandler.Instance.isVipOne() && SelectedEncodeMode > 1)
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SelectedEncodeMode = 1;
            }
            else
            {
                // Returns without applying when the setter saw no change, for example when the
                // same item is chosen again.
                if (!_changeEncodeFlag) return;

                DevViewModel?.DevMainWnd?.SettingsController.ChangeMobileEncodeMode();

                SaveInDeviceFile(nameof(SelectedEncodeMode), SelectedEncodeMode);
                _changeEncodeFlag = false;
            }
        }

        private void ExecuteConnectModeCommand(object obj)
        {
            // Skips applying when the mode did not change. The flag is cleared only after the
            // apply and save calls.
            if (!_changeConModeFlag) return;

            DevViewModel?.DevMainWnd?.SettingsController.ChangeMobileConnectMode();

            SaveInDeviceFile(nameof(SelectedConnectMode), SelectedConnectMode);
            _changeConModeFlag = false;
        }

        /// <summary>
        /// Without VIP, zeroes all three values on screen only. With VIP, restores 0, 6 and 6,
        /// applies them once through ChangeCastRGB, then saves each one to the device file.
        /// </summary>
        private void ExecuteResetCommand(object obj)
        {
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                BrightnessVal = 0;
                SaturationVal = 0;
                ContrastVal = 0;
            }
            else
            {
                BrightnessVal = 0;
                SaturationVal = 6;
                ContrastVal = 6;

                DevViewModel?.DevMainWnd?.SettingsController.ChangeCastRGB();

                SaveInDeviceFile(nameof(BrightnessVal), BrightnessVal);
                SaveInDeviceFile(nameof(SaturationVal), SaturationVal);
                SaveInDeviceFile(nameof(ContrastVal), ContrastVal);
            }
        }

        /// <summary>
        /// Stores the chosen key in the global settings and shows an OK-only prompt. The popup's
        /// result is not read, and the key is then written to the global config file rather than
        /// the device file.
        /// </summary>
        private void ExecuteAdbSelectedCommand(object obj)
        {
            SelectAdbMode = AdbCombboxItem.Key;
            new PopupWindowBase(350, DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd,CommonHelper.GetLanguageStr("tg.prompt"),CommonHelper.GetLanguageStr("tg.input.dialog.konw"), CommonHelper.GetLanguageStr("tg.app.btn.cancel"), new List<LinkMsg>()
            {
                new LinkMsg()
                {
                    Type = LinkMsgType.Str,
                    Message = CommonHelper.GetLanguageStr("tg.device.setting.adb.switch.tip")
                }
            }, PopupType.Normal, PopupButtonShowType.ShowOk, CloseType.Close).ShowCenterOfOwner(false);

            SaveInGlobalFile(nameof(SelectAdbMode), SelectAdbMode);
        }

        /// <summary>
        /// Fps -1 is the no-limit entry and counts as VIP-only, as does anything above 60; a
        /// non-VIP choice falls back to 60 and its item. Otherwise the device window applies the
        /// fps, RemindMsgController.CheckFPSSetting runs, and the value is saved.
        /// </summary>
        private void ExecuteFrameRateSelectedCommand(object obj)
        {
            SelectFps = Convert.ToInt32(FrameRateCombboxItem.Key);

            if (!TGWebUserHandler.Instance.isVipOne() && (SelectFps > 60 || SelectFps == -1))
            {
                PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                SelectFps = 60;
                FrameRateCombboxItem = GetItemByKey("60", FrameRateCombboxList);
            }
            else
            {
                DevViewModel?.DevMainWnd?.SettingsController.ChangeFPS();
                DevViewModel?.DevMainWnd?.RemindMsgController.CheckFPSSetting();

                SaveInDeviceFile(nameof(SelectFps), SelectFps);
            }
        }

        /// <summary>
        /// Only USB-connected devices may change this. For other connections a popup is shown and
        /// IsOpenTcpIp is inverted before returning. For USB, the tip window receives this view
        /// model as well as the owner window.
        /// </summary>
        private void ExecuteIsOpenTcpIpCommand(object obj)
        {
            if (DevViewModel.DevModel.DevConnectTypesEnum != Connect.Enum.DevicesConnectTypesEnum.USB)
            {
                PopupWndManager.Instance.ShowOnlyUsbSetWnd(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                IsOpenTcpIp = !IsOpenTcpIp;
                return;
            }

            PopupWndManager.Instance.ShowTcpipTipWnd(this, DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
        }

        private void ExecuteReNameCommand(object obj)
        {
            // nameof(MobileSettingsModel.DeviceName) saves under the key DeviceName, not DevName.
            SaveInDeviceFile(nameof(MobileSettingsModel.DeviceName), DevName);
            DevViewModel.DevName = DevName;
        }

        /// <summary>
        /// Both selections drive the layout. Connect mode 1 hides shot mode and shows high encode;
        /// there, encode 3 shows only quality, and any other encode mode shows frame rate, bit
        /// rate, priority and fixed quality. Any other connect mode shows shot mode, hides high
        /// encode, and allows only encode mode 1.
        /// </summary>
        public void ChangeUIByConnectMode()
        {
            switch (SelectedConnectMode)
            {
                case 1:
                    ShotModeVisible = Visibility.Collapsed;
                    HighEncodeModeVisible = Visibility.Visible;
                    switch (SelectedEncodeMode)
                    {
                        case 3:
                            QualityVisible = Visibility.Visible;
                            FrameRateVisible = Visibility.Collapsed;
                            BitRateVisible = Visibility.Collapsed;
                            PriorityVisible = Visibility.Collapsed;
                            QulityFixedVisible = Visibility.Collapsed;
                            break;
                        case 1:
                        default:
                            QualityVisible = Visibility.Collapsed;
                            FrameRateVisible = Visibility.Visible;
                            BitRateVisible = Visibility.Visible;
                            PriorityVisible = Visibility.Visible;
                            QulityFixedVisible = Visibility.Visible;
                            break;
                    }
                    break;
                case 0:
                default:
                    ShotModeVisible = Visibility.Visible;
                    HighEncodeModeVisible = Visibility.Collapsed;
                    switch (SelectedEncodeMode)
                    {
                        case 1:
                            QualityVisible = Visibility.Visible;
                            FrameRateVisible = Visibility.Collapsed;
                            BitRateVisible = Visibility.Collapsed;
                            PriorityVisible = Visibility.Collapsed;
                            QulityFixedVisible = Visibility.Collapsed;
                            break;
                        case 3:
                        default:
                            // Forcing encode mode 1 re-enters this method through the setter,
                            // which then takes the case 1 branch above. For example, connect 0
                            // with encode 3 ends with quality shown and frame rate hidden. When
                            // encode is already 1 the setter returns early, so the call does not
                            // repeat.
                            SelectedEncodeMode = 1;
                            break;
                    }
                    break;
            }
        }

        private ComboBoxInfoModel GetItemByKey(string key, ObservableCollection<ComboBoxInfoModel> list)
        {
            // An empty list or key gives null. A key missing from a non-empty list makes First
            // throw InvalidOperationException, so stored values must match a list key.
            if (list == null || list.Count < 1) return null;
            if (string.IsNullOrEmpty(key)) return null;
            return list.First(x => x.Key.Equals(key));
        }

        private void SaveInDeviceFile(string parName, object parVal)
        {
            // Without a DevViewModel nothing is saved. The config name is read with ?., so a null
            // MobileSettingsExModel passes a null name on.
            if (DevViewModel != null)
            {
                DevicesConfigHelper.Instance.SaveByAttribute(DevViewModel.MobileSettingsExModel?.DevConfigName, parName, parVal);
            }
        }

        private void SaveInGlobalFile(string parName, object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }

        /// <summary>
        /// Maps stored numbers to combo items by string key and derives the slider value with
        /// integer division, so SelectBitRate 12,500,000 shows as 12.
        /// </summary>
        public void UpDateSelect()
        {
            FrameRateCombboxItem = GetItemByKey(SelectFps.ToString(), FrameRateCombboxList);
            AdbCombboxItem = GetItemByKey(SelectAdbMode, AdbCombboxList);
            ResolutionCombboxItem = GetItemByKey(SelectedResolutionMode.ToString(), ResolutionCombboxList);
            QualityCombboxItem = GetItemByKey(SelectedQualityMode.ToString(), QualityCombboxList);
            MotionQualityCombboxItem = GetItemByKey(SelectedMotionQualityMode.ToString(), MotionQualityCombboxList);
            BitRateDisplay = SelectBitRate / 1000000;
        }
        #endregion

        #region IHandleViewModel成员
		/// <summary>
		/// Only links the parent; device data arrives later through RefreshData.
		/// </summary>
		public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
            this.SettingsMainViewModel = settingsMainViewModel;
        }

        /// <summary>
        /// The model must be replaced before UpDateSelect reads from it. Layout comes last, from
        /// the loaded connect and encode modes, and it may itself change the encode mode to 1.
        /// </summary>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, Pages.DevViewModel devViewModel = null)
        {
            DevViewModel = devViewModel;
            MobileSettingsModel = mobileSettingsModel;
            UpDateSelect();
            ChangeUIByConnectMode();
        }
        #endregion
    }
}
