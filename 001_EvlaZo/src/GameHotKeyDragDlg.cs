using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace EvlaZo
{
    public partial class GameHotKeyDragDlg : Window
    {
        private DevicesMainWindow DevicesMainWindow;
        private EvlaZo.GameHotKey.Widget.KeysList.KeyPopShow errorTip;
        private EvlaZo.GameHotKey.GameHotkeysDeleteAllTip deleteAllTip;
        private Point m_MousePoint;
        private string OfficialHelpUrl;
        private EvlaZo.GameHotKey.CustomCenter.ImportKeySuccessWnd importKeySuccessWnd;
        private EvlaZo.GameHotKey.GameSmartKeyNotVipTip smartKeyNotVipTip;
        private EvlaZo.GameHotKey.GameSmartKeyVipTip smartKeyVipTip;
        private EvlaZo.GameHotKey.Widget.KeysList.KeyPopShow closeToSaveTip;
        private Thickness m_hotKeySetPanelMargin;
        private HashSet<string> sysShortcuts;
        public List<ValueTuple<FrameworkElement, string>> _userGuideData;
        private EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget m_macroWidget;
        private Point panelStartMousePos;
        private Point panelEndMousePos;
        private Point dragElementMousePos;
        private EvlaZo.GameHotKey.Model.CurrentAppObject currentAppObject;
        private Dictionary<string, List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>> storageImgs;
        private string savedFileName;
        private EvlaZo.GameHotKey.GameHotkeyValue savedFileObject;
        private ConcurrentDictionary<string, object> storageFileHotkeys;
        private Dictionary<string, object> optionalSets;
        private Rect rect;
        private Point pointStart;
        private Point pointEnd;

        internal GameHotKeyDragDlg move;
        internal Grid HotKeyDragGrid;
        internal Rectangle PART_Mask;
        internal Grid _panelBackgroundColor;
        internal EvlaZo.GameHotKey.DrawingCanvas HotKeySetPanel;
        internal Grid PART_SmartCastHotKeyRange;
        internal Ellipse PART_SmartCastRestrictedArea;
        internal Path PART_HorLine;
        internal Path PART_VerLine;
        internal Grid PART_DirectionPressRange;
        internal Grid PART_AimAnchor;
        internal Grid PART_AppandEllipse;
        internal Canvas PART_WalkRanger;
        internal Ellipse PART_WalkRanger_DEF;
        internal Ellipse PART_WalkRanger_CTR;
        internal Ellipse PART_WalkRanger_SET;
        internal Canvas PART_TargetRandomRange;
        internal Rectangle PART_TAR_UP;
        internal Rectangle PART_TAR_DOWN;
        internal Rectangle PART_TAR_LEFT;
        internal Rectangle PART_TAR_RIGHT;
        internal Rectangle PART_TAR_CENTER;
        internal Canvas PART_DirectionMoveRange;
        internal Rectangle PART_DMR_LT;
        internal Rectangle PART_DMR_T;
        internal Rectangle PART_DMR_RT;
        internal Rectangle PART_DMR_L;
        internal Rectangle PART_DMR_R;
        internal Rectangle PART_DMR_LB;
        internal Rectangle PART_DMR_B;
        internal Rectangle PART_DMR_RB;
        internal Grid PART_SmartCastSkillRange;
        internal Canvas MarcoSetPanel;
        internal Grid c_MacroLocationRedFlag;
        internal Image locationFlag;
        internal Line line;
        internal Border startDrag;
        internal Border endDrag;
        internal Grid _gridControl;
        internal UniformGrid _uniformGridControl;
        internal TextBox _custom_Grid_Column_Input;
        internal TextBox _custom_Grid_Row_Input;
        internal TextBlock _custom_Grid_Column_Selected;
        internal TextBlock _custom_Grid_Row_Selected;
        internal Grid _colorControlGrid;
        internal Image _screenShot;
        internal Image _screenShotMask;
        internal Canvas _magnifierCanvas;
        internal Rectangle _rectangleLeft;
        internal Rectangle _rectangleTop;
        internal Rectangle _rectangleRight;
        internal Rectangle _rectangleBottom;
        internal Grid _cutRectSetPanel;
        internal Button _cutRectSet_ResetArea;
        internal Button _cutRectSet_CancelArea;
        internal Button _cutRectSet_SaveArea;
        internal StackPanel _magnifier;
        internal Path _magnifierPath;
        internal Border PART_CurColor;
        internal TextBlock _magnifierARGBTb;
        internal Grid c_setPanelTopBar;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl PART_TopSettingBtn;
        internal Grid c_HotKeyDragPanel;
        internal TranslateTransform c_HideDragPanel;
        internal Grid _CenterGrid;
        internal EvlaZo.PublicComponents.PublicExpander _setKeyExp;
        internal TextBlock officialHelpLabel;
        internal System.Windows.Documents.Hyperlink officialHelp;
        internal Grid _setKeyExpGrid;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl DIRECTION;
        internal Border WASD_V;
        internal TextBlock directionStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl AIM;
        internal Border AIM_V;
        internal TextBlock targetStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl FIRE;
        internal Border FIRE_V;
        internal TextBlock fireStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl SLIDE_ATTACK;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl SLIDE;
        internal Border SLIDE_V;
        internal TextBlock direSlideStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl SLIDE_PERSPECTIVEL;
        internal TextBlock viewSlideStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl VIRAIM;
        internal TextBlock virTargetStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl MACRO;
        internal TextBlock macroStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl CONTINUOUS_CLICK;
        internal TextBlock conClickStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl VIEWING_ANGLE;
        internal TextBlock viewingAngleStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl RIGHT_MOUSE_CLICK_MOVE;
        internal TextBlock mouseWalkStr;
        internal StackPanel PART_SmartCastSet;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl SMART_CASTING;
        internal TextBlock smartKeyStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl CANCEL_SMART_CASTING;
        internal TextBlock cancleSmartCastStr;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl MOUSE_INCREMENTAL;
        internal TextBlock mouseIncremental;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl PINCH_ZOOM;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl ROULETTE_SELECTION;
        internal TextBlock smartSwitchChk;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl PART_AiSet;
        internal Grid shareAdvGrid;
        internal EvlaZo.PublicComponents.PublicExpander downKeyExp;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _keyBuildToolsBtn;
        internal Grid _downKeyExpGrid;
        internal Grid PART_HotKeyList_Panel;
        internal Grid _adbSetExpGrid;
        internal CheckBox HOTKEY_JITTER_RANDOM;
        internal CheckBox HOTKEY_SLIDE_RANDOM;
        internal CheckBox AIM_GUN_PRESS_LR_RANDOM;
        internal Slider GAME_CONTROL_RANDOM_THRESHOLD;
        internal TextBlock c_SolutionText;
        internal TextBlock c_TwoPointText;
        internal TextBlock c_TwoPointTextRemark;
        internal CheckBox SPECIAL_DEVICE_STUCK_POINT;
        internal TextBlock c_TouchModeText;
        internal TextBlock c_TouchModeTextRemark;
        internal CheckBox AIM_STATIC_RESETAIM;
        internal TextBlock c_GameSetText;
        internal TextBlock c_M_IsLockedText;
        internal CheckBox MOUSEAIM_CUT_IN_OUT_M;
        internal TextBlock c_TAB_IslockedText;
        internal CheckBox MOUSEAIM_CUT_IN_OUT_TAB;
        internal TextBlock c_GeneralText;
        internal TextBlock c_AimReset_DirecText;
        internal TextBlock c_AimReset_DirecTextRemark;
        internal CheckBox MOUSEAIM_DPAD_RESET;
        internal TextBlock c_OneOrThreeFingerModeText;
        internal TextBlock c_OneOrThreeFingerModeTextRemark;
        internal CheckBox SINGLE_POINT_FIREAIM;
        internal TextBlock c_AimReset_DefText;
        internal TextBlock c_AimReset_DefTextRemark;
        internal CheckBox MOUSEAIM_KEYBOARD_RESET;
        internal TextBlock c_SaveTipText;
        internal Grid _magrinSettingGrid;
        internal ComboBox _keyMapTypes;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _vipKeyAdd;
        internal Slider _hotKeyMarginSlider;
        internal ListBox _hotKeyList;
        internal Grid _bottomBtns;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl SaveBtn;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl ClearBtn;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl BackBtn;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl CloseBtn;
        internal Grid _expandBtnGrid;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl c_ExpandBtn;
        internal Grid c_MarcoEditPanel;
        internal TranslateTransform c_HideOrShowEditPanel;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl c_MacroExpandBtn;
        internal ICSharpCode.AvalonEdit.TextEditor macroAvalonEdit;
        internal TextBlock c_ShowLocation;
        internal ComboBox c_SimpleImageSeek_ImageName_Combobox;
        internal TextBox _simpleImageSeek_Sim;
        internal Border _targetColor;
        internal TextBox _simpleFindColor_Points;
        internal TextBox _ocrRectX;
        internal TextBox _ocrRectY;
        internal TextBox _ocrRectW;
        internal TextBox _ocrRectH;
        internal TextBox c_click_X;
        internal TextBox c_click_Y;
        internal TextBox c_delay_time;
        internal TextBox c_loop_time;
        internal TextBox c_longpress_X;
        internal TextBox c_longpress_Y;
        internal TextBox c_longpress_time;
        internal TextBox c_slide_start_X;
        internal TextBox c_slide_start_Y;
        internal TextBox c_slide_end_X;
        internal TextBox c_slide_end_Y;
        internal TextBox c_slide_delay_delay;
        internal TextBox c_slide_point_num;
        internal TextBox c_PressDown_X;
        internal TextBox c_PressDown_Y;
        internal TextBox c_PressKey_Name;
        internal TextBox DirectionResetInput;
        internal TextBox c_DirecRun_Name;
        internal TextBox c_DirecWalk_Name;
        internal TextBox c_Aim_Adjust_X;
        internal TextBox c_Aim_Adjust_Y;
        internal TextBox c_Aim_Adjust_time;
        internal TextBox c_Aim_Dy_Adjust_X;
        internal TextBox c_Aim_Dy_Adjust_Y;
        internal TextBox c_Aim_Dy_Adjust_time;
        internal TextBox _inputTipShowContent;
        internal TextBox _inputTipShowContentCountdown;
        internal EvlaZo.PublicComponents.PublicExpander _findImageMacroUI;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl c_ImageSeek_Tool_Btn;
        internal ComboBox c_ImageSeek_ImageName_Combobox;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _viewFileBtn;
        internal ComboBox c_ImageSeek_Handle_Combobox;
        internal TextBox c_ImageSeek_Offset_X;
        internal TextBox c_ImageSeek_Offset_Y;
        internal TextBox _imageSeek_Sim;
        internal CheckBox c_ImageSeek_Control_Combobox;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl c_MarctSaveBtn;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl c_MarcoCloseBtn;
        internal EvlaZo.Helper.PopupEx PART_topSetting;
        internal System.Windows.Documents.Run _mobileResolutionTxt;
        internal Slider PART_ZoomHotkey;
        internal EvlaZo.Helper.PopupEx _keysAdaptSetPopup;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _keysAdaptSetBtn;
        internal EvlaZo.Helper.PopupEx _spacingPopup;
        internal Button _subSpacingBtn_Top;
        internal TextBox _subSpacingText_Top;
        internal Button _subSpacingBtn_Left;
        internal TextBox _subSpacingText_Left;
        internal TextBox _addSpacingText_Right;
        internal Button _addSpacingBtn_Right;
        internal TextBox _addSpacingText_Bottom;
        internal Button _subSpacingBtn_Bottom;
        internal TextBlock _spacingValText;
        internal Slider _spacingValSlider;
        internal Grid _cutImageMaskGrid;
        internal TextBlock _titleText;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _closeBtn;
        internal Grid _saveImageGrid;
        internal TextBlock _nameText;
        internal TextBox _nameTextBox;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _okBtn;
        internal Grid _savaImageSameNameGrid;
        internal TextBlock _tipText;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _tipOkBtn;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _tipCancelBtn;
        internal Grid _saveImageEmptyGrid;
        internal TextBlock _nameEmpytText;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _emptyOkBtn;
        internal Grid _saveSuccusEndGrid;
        internal TextBlock _nameSuccusText;
        internal EvlaZo.ViewModel.Public.PublicButtonsControl _succusOkBtn;

        /// <summary>
        /// Marks the whole process as system-DPI aware, not just this window. Windows created
        /// before the call keep their old scaling, so it has to run before this window's handle
        /// exists. The caller ignores the returned success flag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool SetProcessDPIAware();

        /// <summary>
        /// Read-only views of the smart-casting range fields declared below; they cannot be set
        /// from outside.
        /// </summary>
        public int SmartCastingRangeMaxVal => _smartCastingRangeMaxVal;

        public int SmartCastingRangeMinVal => _smartCastingRangeMinVal;

        public int SmartCastingRanger => _smartCastingRanger;

        public EvlaZo.GameHotKey.View.GameHotKeySelectView GameHotKeySelectView { get; set; }

        public EvlaZo.GameHotKey.GameHotKeySelectViewModel GameHotKeySelectVM { get; set; }

        public EvlaZo.GameHotKey.Manager.GameHotKeyCachePoolManager GameHotKeyCachePools { get; set; }

        public EvlaZo.View.PopupView.Contoller.UserGuideController UserGuideController { get; set; }

        public EvlaZo.GameHotKey.Widget.SmartCastAdjDataModel GlobalSmartCastAdjDataModel { get; set; }

        private string m_DragName = null;
        private EvlaZo.GameHotKey.GameHotKeyDragAdorner m_DragAdorner = null;
        private System.Windows.Documents.AdornerLayer m_AdornerLayer = null;
        private bool m_isDragIn = false;
        private bool m_isPress = false;
        private bool m_isDragMove = false;
        /// <summary>
        /// HoldEnd keeps the animated property at its final value after the 300 ms run, so a later
        /// direct assignment to that property shows no effect until the animation is removed or
        /// replaced. This one instance is reused, so changing its From or To affects the next run
        /// that uses it.
        /// </summary>
        private DoubleAnimation _animaforTrans = new DoubleAnimation() { Duration = TimeSpan.FromSeconds(0.3), FillBehavior = FillBehavior.HoldEnd };
        private bool m_isNeedDragMove = true;
        private bool m_isLocationChange = false;
        private Point moveOrigin = new Point(0d, 0d);
        private bool isDragIcon = false;
        private bool isOpenSmartFunc = EvlaZo.Common.GameHotkeyConstant.OPEN_SMART_FUNC_DEFAULT;
        private string importKeysOpenFloder = EvlaZo.Common.Constants.MYDOCUMENTS_PATH;
        private bool isNeedTriggerSmartCheckBox = false;
        /// <summary>
        /// Field initializers run before the constructor body. These resource lookups, the language
        /// strings and the icon bitmaps below are therefore all evaluated before the DPI call and
        /// InitializeComponent. FindResource throws if a key is missing, and that fails the whole
        /// construction.
        /// </summary>
        private Geometry m_ShowIcon = (Geometry)Application.Current.FindResource("TG_FOLD_LEFT_SVG");
        private Geometry m_HideIcon = (Geometry)Application.Current.FindResource("TG_FOLD_RIGHT_SVG");
        private EvlaZo.GameHotKey.Macro.MacroTools.ImageSeekCutAreaWidget _imageSeekCutAreaWidget = null;
        /// <summary>
        /// Alpha 125 of 255 makes this black about 49% opaque. The green below, at alpha 60, is
        /// about 24% opaque.
        /// </summary>
        private Brush __cutRectSet_AddArea_BlackColor = new SolidColorBrush(Color.FromArgb(125, 0, 0, 0));
        private Brush __cutRectSet_AddArea_GreenColor = new SolidColorBrush(Color.FromArgb(60, 0, 255, 46));
        private int _smartCastingRangeMaxVal = 500;
        private int _smartCastingRangeMinVal = 150;
        /// <summary>
        /// 350 is the span between the maximum (500) and minimum (150) set just above, spread over
        /// the scale range given by the two constants. Integer division drops any remainder. The
        /// literal does not follow those two fields, so changing either one means changing this 350
        /// as well.
        /// </summary>
        private int _smartCastingRanger = 350 / (EvlaZo.Common.GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MAX - EvlaZo.Common.GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MIN);
        private string _hotkeyRandomSetTipFlag = string.Empty;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyUI GAME_HOT_KEY_ONE_KEY_DEFUALT = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseMiddleUI GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseRightUI GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseLeftUI GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT = null;

        public IntPtr Handle { get; set; } = IntPtr.Zero;

        private string TipForNameRepeated = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.1");
        private string TipForNameSuccess = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.2");
        private string TipForNameFailed = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.3");
        private string TipForUploadSuccess = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.4");
        private string TipForUploadFailed = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.5");
        private string TipForDeleteSuccess = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.6");
        private string TipForDeleteFailed = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.setting.all.tip.7");
        private string TipForNetworkUnavailable = EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.about.new.year.error.network.is.no.connection");
        private SolidColorBrush _showColors = new SolidColorBrush();
        /// <summary>
        /// 3 is the Win32 MA_NOACTIVATE value, the WM_MOUSEACTIVATE reply that leaves a window
        /// inactive when it is clicked.
        /// </summary>
        private IntPtr MA_NOACTIVATE = new IntPtr(3);
        private List<Expander> _expList = new List<Expander>();
        private GridLength _gridLengthStar = new GridLength(1d, GridUnitType.Star);
        private GridLength _gridLengthAuto = new GridLength(1d, GridUnitType.Auto);

        private bool HotKeyPanelExpand { get; set; } = true;

        public bool MarcoPanelExpand { get; set; } = true;

        private bool isSelectedSinglePointRow = false;
        private bool isSelectedTwoPointRow = false;
        private bool isSelectedRowForFindImage = false;
        private int m_resolutionWidth = 1920;
        private int m_resolutionHeight = 1080;
        private int m_resolutionSavedWidth = 1920;
        private int m_resolutionSavedHeight = 1080;
        /// <summary>
        /// Starting at 1 rather than 0 keeps any division by these sizes finite before real sizes
        /// are assigned.
        /// </summary>
        private int m_panelRealWidth = 1;
        private int m_panelRealHeight = 1;
        private int m_panelSavedWidth = 1;
        private int m_panelSavedHeight = 1;
        private bool isStartDrag = false;
        private bool isEndDrag = false;
        /// <summary>
        /// 960 x 540 is exactly half of the 1920 x 1080 default above.
        /// </summary>
        private int screenResolutionW = 960;
        private int screenResolutionH = 540;
        public int INTERVAL = 3;
        private double widgetScale = 1d;
        private Hashtable inputTextMap = null;
        private bool isStateChanged = false;
        private bool isNeedForceClose = false;
        private int storageFilePanelW = 0;
        private int storageFilePanelH = 0;
        private bool isReadSystemConfigForAimMode = false;
        private bool isNeedNew = false;
        private bool isVipUse = false;
        private string scriptId = "";
        private string scriptDescription = "";
        private string scriptImage = "";
        private string newScriptDescription = "";
        private string scriptExplain = "";
        private bool isOfficialKey = false;
        private bool isPrivateKey = false;
        private EvlaZo.GameHotKey.Widget.KeysList.KeyPopShow keysavaTip = null;
        private bool m_isConflictContainsKey = false;
        public BitmapImage LocHover = EvlaZo.Common.ImageHelper.BitmapToBitmapImage(EvlaZo.Properties.Resources.icon_key_locate_hover);
        public BitmapImage LocNormal = EvlaZo.Common.ImageHelper.BitmapToBitmapImage(EvlaZo.Properties.Resources.icon_key_locate);
        private Point m_startPoint = default(Point);
        private StringBuilder _TempSlidePointsStr = new StringBuilder();
        private int m_startTime = 0;

        public List<Point> TempLinePoints { get; set; } = new List<Point>();

        private bool _SlideRangelFlag = false;
        private Point _check_Pos = default(Point);
        private double _check_len_x = 0d;
        private double _check_len_y = 0d;
        private int adjust_offset_add_x = 0;
        private int adjust_offset_sub_x = 0;
        private int adjust_offset_add_y = 0;
        private int adjust_offset_sub_y = 0;
        /// <summary>
        /// Accepts 1 to 12 characters drawn from the CJK ideograph range U+4E00 to U+9FA5, ASCII
        /// letters, digits and underscore.
        /// </summary>
        private string _matchStr = "^[一-龥_a-zA-Z0-9_]{1,12}";
        private object _addHotKeyLock = new object();

        private float CoeMarginSize { get; set; } = 1f;

        private float CoeMarginMobileSize { get; set; } = 2f;

        private EvlaZo.GameHotKey.SmartCastings.ColorARGB mColorARGB = null;
        private bool isMouseLeftDown = false;
        private bool isMouseRightDown = false;
        private bool isMouseLeftDownMove = false;
        private StringBuilder ColorARGB = new StringBuilder("255,240,248,255");

        private OpenCvSharp.Mat ScreenShotInfo { get; set; } = null;

        private float _accumulatedX = 0f;
        private float _accumulatedY = 0f;
        private bool _isDragMagnifier = false;

        public GameHotKeyDragDlg(DevicesMainWindow control)
        {
            // SetProcessDPIAware exists in user32 only from Windows Vista (major version 6) on.
            // Calling it on an older system would throw EntryPointNotFoundException, hence the
            // version guard.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                SetProcessDPIAware();
            }
            this.DevicesMainWindow = control;
            // WPF throws InvalidOperationException when Owner is set to a window that has never
            // been shown, so ownership is taken only while the main window is visible. With a null
            // or hidden control the dialog has no owner.
            if (this.DevicesMainWindow != null && this.DevicesMainWindow.IsVisible)
            {
                Owner = this.DevicesMainWindow;
            }
            // This assigns every named element field of this class. Nothing above may touch those
            // fields, and everything below relies on them being set.
            InitializeComponent();
            EvlaZo.Windows.Compatible.CompatibleOS.CheckWindowCompatibleOSSetting(this);
            GameHotKeyCachePools = new EvlaZo.GameHotKey.Manager.GameHotKeyCachePoolManager(this);
            GameHotKeySelectView = new EvlaZo.GameHotKey.View.GameHotKeySelectView();
            // The view model comes from the view's own DataContext. The "as" cast yields null when
            // that is not a GameHotKeySelectViewModel, so this property can be null.
            GameHotKeySelectVM = GameHotKeySelectView.DataContext as EvlaZo.GameHotKey.GameHotKeySelectViewModel;
            PART_HotKeyList_Panel.Children.Add(GameHotKeySelectView);
            _imageSeekCutAreaWidget = new EvlaZo.GameHotKey.Macro.MacroTools.ImageSeekCutAreaWidget(this);
            if (MarcoSetPanel != null)
            {
                _magnifierCanvas.Children.Add(_imageSeekCutAreaWidget);
            }
            m_hotKeySetPanelMargin = default(Thickness);
            InitHotKeySetPanel();
            FreeHotKeyVipCheckRefresh();
            GAME_HOT_KEY_ONE_KEY_DEFUALT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseMiddleUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseRightUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseLeftUI();
            ShowDebugTools();
            // Lets this WPF window take keyboard input while the message loop running it belongs
            // to Windows Forms. Without it, typing into its text boxes and the macro editor can
            // fail.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            UserGuideController = new EvlaZo.View.PopupView.Contoller.UserGuideController(this);
            GlobalSmartCastAdjDataModel = new EvlaZo.GameHotKey.Widget.SmartCastAdjDataModel();
            // Both borders share one brush instance, so setting _showColors.Color repaints the
            // target swatch and the magnifier swatch together.
            _targetColor.Background = _showColors;
            PART_CurColor.Background = _showColors;
        }

        /// <summary>
        /// Runs once the Win32 window exists, after the constructor has finished.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            // Handle stays IntPtr.Zero until this point, because the window handle exists only
            // once the source is initialized. Code that reads Handle during construction gets
            // zero.
            Handle = hwndSource.Handle;
        }
    }
}
