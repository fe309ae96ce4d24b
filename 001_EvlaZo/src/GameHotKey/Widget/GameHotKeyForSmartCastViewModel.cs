/*
 * Drives the settings panel for a smart-casting widget. Inside this class, the view model's
 * *Enable booleans change only through the two refresh methods; the chosen option values live in
 * SmartCastDataModel, which raises its own notifications. Choosing a hand mode runs
 * RefreshHandMode and then RefreshWasdMode. The first sets the tip and four flags and resets
 * WasdControlMode to the default. The second sets the remaining flags for the WASD mode and clears
 * the model value of each option it disables. GlobalSwitchCmd swaps the SmartCastAdjData object,
 * and every command ends by calling setStateChanged on the dialog.
 */
using System.Windows;
using EvlaZo.Helper;
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey.Widget
{
    public class GameHotKeyForSmartCastViewModel : ViewModelBase
    {

        /// <summary>
        /// Starts true, the value RefreshHandMode gives this flag in every hand mode except
        /// SMART_CASTING_NORMOL_CLICK_MODE.
        /// </summary>
        private bool _skillCtlCastEnable = true;
        /// <summary>
        /// 技能控施法
        /// </summary>
        public bool SkillCtlCastEnable
        {
            get => _skillCtlCastEnable;
            set
            {
                _skillCtlCastEnable = value;
                OnPropertyChanged();
            }

        }

        /// <summary>
        /// RefreshHandMode turns this on only for SMART_CASTING_NORMOL_CLICK_MODE, the one mode
        /// where it turns the other three flags off.
        /// </summary>
        private bool _clickCtlWasdEnable = true;
        /// <summary>
        /// 点击控移动
        /// </summary>
        public bool ClickCtlWasdEnable
        {
            get => _clickCtlWasdEnable;
            set { _clickCtlWasdEnable = value; OnPropertyChanged(); }
        }

        private bool _slideToMousePosEnable = true;
        /// <summary>
        /// 滑动放技能到鼠标点定位
        /// </summary>
        public bool SlideToMousePosEnable
        {
            get => _slideToMousePosEnable;
            set { _slideToMousePosEnable = value; OnPropertyChanged(); }
        }

        private bool _wasdCtlSkillEnable = true;

        /// <summary>
        /// WASD控技能
        /// </summary>
        public bool WasdCtlSkillEnable
        {
            get => _wasdCtlSkillEnable;
            set { _wasdCtlSkillEnable = value; OnPropertyChanged(); }

        }

        /// <summary>
        /// This flag and the next three start true, the values RefreshWasdMode gives them for
        /// SMART_CASTING_DEFUALT_MODE.
        /// </summary>
        private bool _skillPauseMoveEnable = true;

        /// <summary>
        /// 使用技能时暂停鼠标移动
        /// </summary>
        public bool SkillPauseMoveEnable
        {
            get => _skillPauseMoveEnable;
            set { _skillPauseMoveEnable = value; OnPropertyChanged(); }
        }

        private bool _skillReverseEnable = true;

        /// <summary>
        /// 技能功能反转
        /// </summary>
        public bool SkillReverseEnable
        {
            get => _skillReverseEnable;
            set { _skillReverseEnable = value; OnPropertyChanged(); }
        }

        private bool _fastModeEnable = true;

        /// <summary>
        /// 快速模式
        /// </summary>
        public bool FastModeEnable
        {
            get => _fastModeEnable;
            set { _fastModeEnable = value; OnPropertyChanged(); }
        }

        private bool _maxRadiusModeEnable = true;

        /// <summary>
        /// 智能追踪最大攻击半径模式
        /// </summary>
        public bool MaxRadiusModeEnable
        {
            get => _maxRadiusModeEnable;
            set { _maxRadiusModeEnable = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Only SMART_CASTING_WASD_CONTROL_SKILL_MODE turns this on; every other WASD mode turns it
        /// off.
        /// </summary>
        private bool _wasdCtlOffsetPanelEnable = false;
        /// <summary>
        /// Wasd控制模式偏移面板
        /// </summary>
        public bool WasdCtlOffsetPanelEnable
        {
            get => _wasdCtlOffsetPanelEnable;
            set { _wasdCtlOffsetPanelEnable = value;  OnPropertyChanged(); }
        }

        /// <summary>
        /// The initial text is the hand-mode tip, which matches the model's starting HandleMode of
        /// SMART_CASTING_HAND_MODE.
        /// </summary>
        private string _handleModeTip = CommonHelper.GetLanguageStr("tg.hotkey.widget.smartcast.tip.for.hand.mode");
        /// <summary>
        /// 施法 - 手感模式 提示
        /// </summary>
        public string HandleModeTip
        {
            get => _handleModeTip;
            set { _handleModeTip = value; OnPropertyChanged(); }
        }

        private SmartCastDataModel _smartCastDataModel = new SmartCastDataModel();

        public SmartCastDataModel SmartCastDataModel
        {
            get => _smartCastDataModel;
            set
            {
                // This raises only SmartCastDataModel. The Enable flags and the tip keep their old
                // values until a refresh method runs against the new model.
                _smartCastDataModel = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// 智能追踪：全局设置默认参数
        /// </summary>
        public SmartCastAdjDataModel DefualtAdjData { get; set; } = new SmartCastAdjDataModel();

        /// <summary>
        /// dlg 引用
        /// </summary>
        public GameHotKeyDragDlg HotKeySetDlg { get; set; }

        /// <summary>
        /// 点击切换单页面的全局设置开关
        /// </summary>
        public RelayCommand GlobalSwitchCmd => new RelayCommand(obj =>
        {
            // Turning global settings on first saves the widget's own SmartCastAdjData in
            // DefualtAdjData, then points the model at the dialog's GlobalSmartCastAdjDataModel.
            // Turning it off puts the saved object back. Saving must come before the assignment,
            // or the widget's own data would be lost.
            if (this.SmartCastDataModel.IsOpenGlobalSettings == true)
            {
                DefualtAdjData = this.SmartCastDataModel.SmartCastAdjData;
                this.SmartCastDataModel.SmartCastAdjData = HotKeySetDlg.GlobalSmartCastAdjDataModel;
            }
            else
            {
                this.SmartCastDataModel.SmartCastAdjData = DefualtAdjData;
            }
            HotKeySetDlg?.setStateChanged();
        });

        /// <summary>
        /// 修改设置状态
        /// </summary>
        public RelayCommand ChangeSaveSateCmd => new RelayCommand(obj =>
        {
            // This only calls setStateChanged; no data changes here.
            HotKeySetDlg?.setStateChanged();
        });

        /// <summary>
        /// 施法 - 手感模式
        /// </summary>
        public RelayCommand SmartCastHandleModeCmd => new RelayCommand(obj =>
        {
            // RefreshHandMode must run first, because it resets WasdControlMode to the default,
            // and RefreshWasdMode then sets the five WASD-related flags for that default.
            RefreshHandMode();
            RefreshWasdMode();
            HotKeySetDlg?.setStateChanged();
        });
        /// <summary>
        /// 手感模式刷新
        /// </summary>
        public void RefreshHandMode()
        {
            // The default label shares the hand-mode branch, so a null or unknown HandleMode is
            // handled like SMART_CASTING_HAND_MODE. Every branch resets WasdControlMode, so
            // picking any hand mode discards the previous WASD mode choice.
            switch (SmartCastDataModel.HandleMode)
            {
                default:
                case "SMART_CASTING_HAND_MODE":
                    // Each branch loads its own localized tip through CommonHelper.GetLanguageStr.
                    HandleModeTip = CommonHelper.GetLanguageStr("tg.hotkey.widget.smartcast.tip.for.hand.mode");
                    SkillCtlCastEnable = true;
                    ClickCtlWasdEnable = false;
                    WasdCtlSkillEnable = true;
                    SlideToMousePosEnable = true;
                    SmartCastDataModel.WasdControlMode = "SMART_CASTING_DEFUALT_MODE";
                    break;
                // This branch differs from the hand-mode branch only in the tip text; all four
                // flags and the WASD reset are the same.
                case "SMART_CASTING_ATUO_MODE":
                    HandleModeTip = CommonHelper.GetLanguageStr("tg.hotkey.widget.smartcast.tip.for.fast.mode");
                    SkillCtlCastEnable = true;
                    ClickCtlWasdEnable = false;                   
                    WasdCtlSkillEnable = true;
                    SlideToMousePosEnable = true;
                    SmartCastDataModel.WasdControlMode = "SMART_CASTING_DEFUALT_MODE";
                    break;
                // Same flags as the hand mode, with a different tip.
                case "SMART_CASTING_CLICK_PRESS_MODE":
                    HandleModeTip = CommonHelper.GetLanguageStr("tg.hotkey.widget.smartcast.tip.for.clickpress.mode");
                    SkillCtlCastEnable = true;
                    ClickCtlWasdEnable = false;                   
                    WasdCtlSkillEnable = true;
                    SlideToMousePosEnable = true;
                    SmartCastDataModel.WasdControlMode = "SMART_CASTING_DEFUALT_MODE";
                    break;
                // The only branch that reverses the four flags: click-to-move is on, while skill
                // control, WASD skill control and slide-to-mouse are off.
                case "SMART_CASTING_NORMOL_CLICK_MODE":
                    HandleModeTip = CommonHelper.GetLanguageStr("tg.hotkey.widget.smartcast.tip.for.normolclick.mode");
                    SkillCtlCastEnable = false;
                    ClickCtlWasdEnable = true;
                    WasdCtlSkillEnable = false;
                    SlideToMousePosEnable = false;
                    SmartCastDataModel.WasdControlMode = "SMART_CASTING_DEFUALT_MODE";
                    break;
            }
        }

        /// <summary>
        /// WASD模式控制器
        /// </summary>
        public RelayCommand SmartCastWasdCtlModeCmd => new RelayCommand(obj =>
        {
            // Unlike SmartCastHandleModeCmd, this keeps the current hand mode and WasdControlMode
            // and only reapplies the WASD flags.
            RefreshWasdMode();
            HotKeySetDlg?.setStateChanged();

        });

        /// <summary>
        /// Wasd B模式刷新
        /// </summary>
        private void RefreshWasdMode()
        {
            // A branch that disables an option also writes false to the matching model value, so a
            // locked option cannot stay switched on. The default branch only re-enables options
            // and leaves the model values as they were. A null or unknown mode is treated as the
            // default.
            switch (SmartCastDataModel.WasdControlMode)
            {
                default:
                case "SMART_CASTING_DEFUALT_MODE":
                    SkillPauseMoveEnable = true;
                    SkillReverseEnable = true;
                    FastModeEnable = true;
                    MaxRadiusModeEnable = true;
                    WasdCtlOffsetPanelEnable = false;
                    break;
                // This mode leaves FastModeEnable, MaxRadiusModeEnable and their model values at
                // whatever the previous mode set.
                case "SMART_CASTING_SKILL_CONTROL_WASD_MODE":
                    SkillPauseMoveEnable = false;
                    SmartCastDataModel.IsSkillUsedPauseMouseMove = false;
                    SkillReverseEnable = false;
                    SmartCastDataModel.IsSkillReverse = false;
                    WasdCtlOffsetPanelEnable = false;
                    break;
                // Disables all four toggles, clears their four model values and keeps the offset
                // panel off.
                case "SMART_CASTING_CLICK_CONTROL_WASD_MODE":
                    SkillPauseMoveEnable = false;
                    SmartCastDataModel.IsSkillUsedPauseMouseMove = false;
                    SkillReverseEnable = false;
                    SmartCastDataModel.IsSkillReverse = false;
                    FastModeEnable = false;
                    SmartCastDataModel.IsFastMode = false;
                    MaxRadiusModeEnable = false;
                    SmartCastDataModel.IsMaxRadiusMode = false;
                    WasdCtlOffsetPanelEnable = false;
                    break;
                // Same as the click-control case, except that WasdCtlOffsetPanelEnable is turned
                // on.
                case "SMART_CASTING_WASD_CONTROL_SKILL_MODE":
                    SkillPauseMoveEnable = false;
                    SmartCastDataModel.IsSkillUsedPauseMouseMove = false;
                    SkillReverseEnable = false;
                    SmartCastDataModel.IsSkillReverse = false;
                    FastModeEnable = false;
                    SmartCastDataModel.IsFastMode = false;
                    MaxRadiusModeEnable = false;
                    SmartCastDataModel.IsMaxRadiusMode = false;
                    WasdCtlOffsetPanelEnable = true;
                    break;
                // FastModeEnable is turned on, so fast mode remains available in this mode.
                case "SMART_CASTING_SLIDE_TO_MOUSE_MODE":
                    // IsFastMode is not written in this case, so it keeps its previous value.
                    FastModeEnable = true;
                    SkillPauseMoveEnable = false;
                    SmartCastDataModel.IsSkillUsedPauseMouseMove = false;
                    SkillReverseEnable = false;
                    SmartCastDataModel.IsSkillReverse = false;
                    MaxRadiusModeEnable = false;
                    SmartCastDataModel.IsMaxRadiusMode = false;
                    WasdCtlOffsetPanelEnable = false;
                    break;
               
               
            }
        }


    }

    /// <summary>
    /// Unlike the other widget data models, this one raises a change notification from every
    /// setter, so controls bound directly to its properties update when the refresh methods write
    /// to it.
    /// </summary>
    public class SmartCastDataModel : ViewModelBase
    {
        /// <summary>
        /// 当前 View 的视图
        /// </summary>
        private Rect _viewRect = Rect.Empty;
        public Rect ViewRect
        {
            // Starts as Rect.Empty, which WPF distinguishes from a zero-size rect at the origin.
            get => _viewRect;
            set
            {
                _viewRect = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 呼出键值
        /// </summary>
        private int _hotKey;
        public int HotKey
        {
            get => _hotKey;
            set
            {
                _hotKey = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 呼出快捷键
        /// </summary>
        private string _hotKeyStr;
        public string HotKeyStr
        {
            get => _hotKeyStr;
            set
            {
                _hotKeyStr = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 施法手感模式 (手感施法模式，快速施法模式，点击施法模式，普通点击模式)
        /// </summary>
        private string _handleMode = "SMART_CASTING_HAND_MODE";

        /// <summary>
        /// RefreshHandMode recognises SMART_CASTING_HAND_MODE, SMART_CASTING_ATUO_MODE,
        /// SMART_CASTING_CLICK_PRESS_MODE and SMART_CASTING_NORMOL_CLICK_MODE, and treats any other
        /// string like the first.
        /// </summary>
        public string HandleMode
        {
            get => _handleMode;
            set { _handleMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// wasd控制器模式
        /// </summary>
        private string _wasdControlMode = "SMART_CASTING_DEFUALT_MODE";
        /// <summary>
        /// RefreshWasdMode recognises the default mode and four other modes; RefreshHandMode writes
        /// the default back here on every hand-mode change.
        /// </summary>
        public string WasdControlMode
        {
            get => _wasdControlMode;
            set { _wasdControlMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 开启全局设置
        /// </summary>
        private bool _isOpenGlobalSettings = false;

        /// <summary>
        /// GlobalSwitchCmd reads this flag to decide which way to swap SmartCastAdjData.
        /// </summary>
        public bool IsOpenGlobalSettings
        {
            get => _isOpenGlobalSettings;
            set { _isOpenGlobalSettings = value; OnPropertyChanged(); }
        }


        /// <summary>
        /// 使用技能时暂停鼠标移动
        /// </summary>
        private bool _isSkillUsedPauseMouseMove = false;

        /// <summary>
        /// RefreshWasdMode forces this value and the next three to false in the modes that disable
        /// their controls.
        /// </summary>
        public bool IsSkillUsedPauseMouseMove
        {
            get => _isSkillUsedPauseMouseMove;
            set { _isSkillUsedPauseMouseMove = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 技能功能反转
        /// </summary>
        private bool _isSkillReverse = false;

        public bool IsSkillReverse
        {
            get => _isSkillReverse;
            set { _isSkillReverse = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 快速控制模式
        /// </summary>
        private bool _isFastMode = false;

        public bool IsFastMode
        {
            get => _isFastMode;
            set { _isFastMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// 最大攻击半径模式
        /// </summary>
        private bool _isMaxRadiusMode = false;

        public bool IsMaxRadiusMode
        {
            get => _isMaxRadiusMode;
            set { _isMaxRadiusMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Wasd左侧摇杆偏移x坐标
        /// </summary>
        private int _wasdLoffX = 0;

        /// <summary>
        /// Nothing in the view model resets the four WASD offsets when modes change, so they keep
        /// their values across mode switches.
        /// </summary>
        public int WasdLoffX
        {
            get => _wasdLoffX;
            set { _wasdLoffX = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Wasd左侧摇杆偏移y坐标
        /// </summary>
        private int _wasdLoffY = 0;

        public int WasdLoffY
        {
            get => _wasdLoffY;
            set { _wasdLoffY = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Wasd右侧摇杆偏移x坐标
        /// </summary>
        private int _wasdRoffX = 0;

        public int WasdRoffX
        {
            get => _wasdRoffX;
            set { _wasdRoffX = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Wasd右侧摇杆偏移y坐标
        /// </summary>
        private int _wasdRoffY = 0;

        public int WasdRoffY
        {
            get => _wasdRoffY;
            set { _wasdRoffY = value; OnPropertyChanged(); }
        }

        private bool _isSyncFlag = false;
        /// <summary>
        /// 独立设置开关
        /// </summary>
        public bool IsSyncFlag
        {
            get => _isSyncFlag;
            set
            {
                _isSyncFlag = value;
                OnPropertyChanged();
            }
        }


        public SmartCastAdjDataModel _smartCastAdjData = new SmartCastAdjDataModel();
        /// <summary>
        /// 智能追踪参数设置
        /// </summary>
        public SmartCastAdjDataModel SmartCastAdjData
        {
            get => _smartCastAdjData;
            set
            {
                // The setter raises only SmartCastAdjData. GlobalSwitchCmd assigns the dialog's
                // global object here while global settings are on, and the saved per-widget object
                // when they are off.
                _smartCastAdjData = value;
                OnPropertyChanged();
            }
        }
    }
}
