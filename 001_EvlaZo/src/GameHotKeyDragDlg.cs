/*
 * Sets up the hot key editing window. The constructor makes the process DPI aware, attaches the
 * window to its main window, builds the XAML tree, creates the helper objects and one-key widgets,
 * and shares one colour brush between two colour previews. OnSourceInitialized then stores the
 * native window handle once WPF has created it. Most fields hold drag, macro, smart-cast and
 * resolution state with starting defaults, and the lock object, cache and dictionaries are shared
 * by code that works on this window.
 */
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
        /// <summary>
        /// A ConcurrentDictionary, so several threads can read and write it without taking
        /// _addHotKeyLock.
        /// </summary>
        private ConcurrentDictionary<string, object> storageFileHotkeys;
        private Dictionary<string, object> optionalSets;
        private Rect rect;
        private Point pointStart;
        private Point pointEnd;

        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool SetProcessDPIAware();

        /// <summary>
        /// Read-only views of the smart-cast range fields, which only this class can change.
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
        /// A 0.3 second animation with FillBehavior.HoldEnd, so the animated property keeps its
        /// final value after the animation ends instead of going back.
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
        /// Field initializers run before the constructor, so Application.Current must already be
        /// set. FindResource throws if either geometry key is missing from the application
        /// resources.
        /// </summary>
        private Geometry m_ShowIcon = (Geometry)Application.Current.FindResource("TG_FOLD_LEFT_SVG");
        private Geometry m_HideIcon = (Geometry)Application.Current.FindResource("TG_FOLD_RIGHT_SVG");
        private EvlaZo.GameHotKey.Macro.MacroTools.ImageSeekCutAreaWidget _imageSeekCutAreaWidget = null;
        /// <summary>
        /// Alpha 125 of 255 draws a half-transparent black; the green brush below uses alpha 60, so
        /// it is fainter.
        /// </summary>
        private Brush __cutRectSet_AddArea_BlackColor = new SolidColorBrush(Color.FromArgb(125, 0, 0, 0));
        private Brush __cutRectSet_AddArea_GreenColor = new SolidColorBrush(Color.FromArgb(60, 0, 255, 46));
        private int _smartCastingRangeMaxVal = 500;
        private int _smartCastingRangeMinVal = 150;
        /// <summary>
        /// Integer division: 350 is the gap between the 500 maximum and the 150 minimum. It is
        /// divided by the width of the scale, and any remainder is dropped.
        /// </summary>
        private int _smartCastingRanger = 350 / (EvlaZo.Common.GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MAX - EvlaZo.Common.GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_MIN);
        private string _hotkeyRandomSetTipFlag = string.Empty;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyUI GAME_HOT_KEY_ONE_KEY_DEFUALT = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseMiddleUI GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseRightUI GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT = null;
        private EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseLeftUI GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT = null;

        /// <summary>
        /// Stays IntPtr.Zero until OnSourceInitialized runs, so code that runs earlier cannot use
        /// it as a real window handle.
        /// </summary>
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
        /// Holds 3, the Win32 MA_NOACTIVATE code.
        /// </summary>
        private IntPtr MA_NOACTIVATE = new IntPtr(3);
        private List<Expander> _expList = new List<Expander>();
        /// <summary>
        /// Cached lengths: 1* takes the space that is left, and Auto sizes to the content (the 1 is
        /// ignored for Auto).
        /// </summary>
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
        private int m_panelRealWidth = 1;
        private int m_panelRealHeight = 1;
        private int m_panelSavedWidth = 1;
        private int m_panelSavedHeight = 1;
        private bool isStartDrag = false;
        private bool isEndDrag = false;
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
        /// Allows 1 to 12 characters from the CJK range, underscore, ASCII letters and digits. Only
        /// the start is anchored, so IsMatch on "abc-def" succeeds on its "abc" prefix.
        /// </summary>
        private string _matchStr = "^[一-龥_a-zA-Z0-9_]{1,12}";
        /// <summary>
        /// The lock object that hot key additions synchronise on.
        /// </summary>
        private object _addHotKeyLock = new object();

        private float CoeMarginSize { get; set; } = 1f;

        private float CoeMarginMobileSize { get; set; } = 2f;

        private EvlaZo.GameHotKey.SmartCastings.ColorARGB mColorARGB = null;
        private bool isMouseLeftDown = false;
        private bool isMouseRightDown = false;
        private bool isMouseLeftDownMove = false;
        /// <summary>
        /// Starts as four comma-separated numbers, in the same text form as the mColorARGB field's
        /// name.
        /// </summary>
        private StringBuilder ColorARGB = new StringBuilder("255,240,248,255");

        private OpenCvSharp.Mat ScreenShotInfo { get; set; } = null;

        private float _accumulatedX = 0f;
        private float _accumulatedY = 0f;
        private bool _isDragMagnifier = false;

        public GameHotKeyDragDlg(DevicesMainWindow control)
        {
            // SetProcessDPIAware exists from Windows Vista (major version 6) onward. On older
            // systems the P/Invoke would throw EntryPointNotFoundException, so the call is
            // guarded.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                SetProcessDPIAware();
            }
            this.DevicesMainWindow = control;
            // WPF throws InvalidOperationException if Owner is set to a window that has never been
            // shown. The visibility check avoids that, and a hidden or null main window leaves
            // this dialog with no owner.
            if (this.DevicesMainWindow != null && this.DevicesMainWindow.IsVisible)
            {
                Owner = this.DevicesMainWindow;
            }
            // Must come before the following steps, because they use named XAML elements such as
            // PART_HotKeyList_Panel, _magnifierCanvas and _targetColor.
            InitializeComponent();
            EvlaZo.Windows.Compatible.CompatibleOS.CheckWindowCompatibleOSSetting(this);
            GameHotKeyCachePools = new EvlaZo.GameHotKey.Manager.GameHotKeyCachePoolManager(this);
            GameHotKeySelectView = new EvlaZo.GameHotKey.View.GameHotKeySelectView();
            // The view model comes from the view's DataContext through "as", so it is null if that
            // DataContext is of another type.
            GameHotKeySelectVM = GameHotKeySelectView.DataContext as EvlaZo.GameHotKey.GameHotKeySelectViewModel;
            PART_HotKeyList_Panel.Children.Add(GameHotKeySelectView);
            _imageSeekCutAreaWidget = new EvlaZo.GameHotKey.Macro.MacroTools.ImageSeekCutAreaWidget(this);
            // The image-seek widget goes into the magnifier canvas only when the MarcoSetPanel
            // element exists.
            if (MarcoSetPanel != null)
            {
                _magnifierCanvas.Children.Add(_imageSeekCutAreaWidget);
            }
            m_hotKeySetPanelMargin = default(Thickness);
            // Sets m_hotKeySetPanelMargin to an all-zero Thickness before the set panel is
            // initialised.
            InitHotKeySetPanel();
            FreeHotKeyVipCheckRefresh();
            GAME_HOT_KEY_ONE_KEY_DEFUALT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseMiddleUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseRightUI();
            GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT = new EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForOneKeyMouseLeftUI();
            ShowDebugTools();
            // Lets this WPF window get normal keyboard input when it is opened without a modal
            // loop from a Windows Forms message loop.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            UserGuideController = new EvlaZo.View.PopupView.Contoller.UserGuideController(this);
            GlobalSmartCastAdjDataModel = new EvlaZo.GameHotKey.Widget.SmartCastAdjDataModel();
            // Both elements share the same brush instance, so changing _showColors.Color updates
            // both previews together.
            _targetColor.Background = _showColors;
            PART_CurColor.Background = _showColors;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // By OnSourceInitialized the HwndSource exists, so FromVisual returns it and Handle
            // gets the real window handle.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            Handle = hwndSource.Handle;
        }
    }
}
