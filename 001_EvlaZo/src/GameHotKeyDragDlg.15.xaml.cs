using ICSharpCode.AvalonEdit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using EvlaZo.Helper;
using EvlaZo.PublicComponents;
using EvlaZo.ViewModel.Public;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg 的界面布局
    /// </summary>
    public partial class GameHotKeyDragDlg : Window
    {
        /// <summary>
        /// Holds the window itself; InitializeComponent sets it to this, so handlers wired through
        /// it attach to the same window instance.
        /// </summary>
        internal GameHotKeyDragDlg move;

        //热键区域层
        internal Grid HotKeyDragGrid = new Grid();
        /// <summary>
        /// All fields are created when the object is constructed, so every element exists before
        /// InitializeComponent arranges them; none comes from markup, and the tree below is built
        /// only in code.
        /// </summary>
        internal Rectangle PART_Mask = new Rectangle();
        internal Grid _panelBackgroundColor = new Grid();
        /// <summary>
        /// Hotkey drawing surface; added first to _panelBackgroundColor, so the range overlays
        /// added after it render above it in the same grid.
        /// </summary>
        internal GameHotKey.DrawingCanvas HotKeySetPanel = new GameHotKey.DrawingCanvas();
        internal Grid PART_SmartCastHotKeyRange = new Grid();
        internal Ellipse PART_SmartCastRestrictedArea = new Ellipse();
        internal Path PART_HorLine = new Path();
        internal Path PART_VerLine = new Path();
        internal Grid PART_DirectionPressRange = new Grid();
        internal Grid PART_AimAnchor = new Grid();
        internal Grid PART_AppandEllipse = new Grid();
        /// <summary>
        /// Walk range canvas; its three ellipses are added in DEF, CTR, SET order, so SET draws on
        /// top when they overlap.
        /// </summary>
        internal Canvas PART_WalkRanger = new Canvas();
        internal Ellipse PART_WalkRanger_DEF = new Ellipse();
        internal Ellipse PART_WalkRanger_CTR = new Ellipse();
        internal Ellipse PART_WalkRanger_SET = new Ellipse();
        /// <summary>
        /// Target random range canvas holding four edge rectangles and a centre rectangle, with the
        /// centre added last so it draws above the edges.
        /// </summary>
        internal Canvas PART_TargetRandomRange = new Canvas();
        internal Rectangle PART_TAR_UP = new Rectangle();
        internal Rectangle PART_TAR_DOWN = new Rectangle();
        internal Rectangle PART_TAR_LEFT = new Rectangle();
        internal Rectangle PART_TAR_RIGHT = new Rectangle();
        internal Rectangle PART_TAR_CENTER = new Rectangle();
        /// <summary>
        /// Direction move range canvas with eight rectangles, one per compass cell, added row by
        /// row from top-left to bottom-right.
        /// </summary>
        internal Canvas PART_DirectionMoveRange = new Canvas();
        internal Rectangle PART_DMR_LT = new Rectangle();
        internal Rectangle PART_DMR_T = new Rectangle();
        internal Rectangle PART_DMR_RT = new Rectangle();
        internal Rectangle PART_DMR_L = new Rectangle();
        internal Rectangle PART_DMR_R = new Rectangle();
        internal Rectangle PART_DMR_LB = new Rectangle();
        internal Rectangle PART_DMR_B = new Rectangle();
        internal Rectangle PART_DMR_RB = new Rectangle();
        internal Grid PART_SmartCastSkillRange = new Grid();

        //宏设置层
        internal Canvas MarcoSetPanel = new Canvas();
        /// <summary>
        /// Draggable location marker; it gets its own mouse-down, move and up handlers, separate
        /// from the canvas handlers below it.
        /// </summary>
        internal Grid c_MacroLocationRedFlag = new Grid();
        internal Image locationFlag = new Image();
        internal Line line = new Line();
        /// <summary>
        /// Start and end handles of the drag line; each has its own down, move and up handlers, so
        /// either end can be moved on its own.
        /// </summary>
        internal Border startDrag = new Border();
        internal Border endDrag = new Border();
        internal Grid _gridControl = new Grid();
        /// <summary>
        /// Custom grid picker; InitializeComponent fills it with 17 clickable rectangles, all
        /// sharing one left-button handler.
        /// </summary>
        internal UniformGrid _uniformGridControl = new UniformGrid();
        internal TextBox _custom_Grid_Column_Input = new TextBox();
        internal TextBox _custom_Grid_Row_Input = new TextBox();
        internal TextBlock _custom_Grid_Column_Selected = new TextBlock();
        internal TextBlock _custom_Grid_Row_Selected = new TextBlock();

        //取色/截图层
        internal Grid _colorControlGrid = new Grid();
        /// <summary>
        /// Screenshot and mask image sit under the magnifier canvas, which is added after them in
        /// the same grid and so receives mouse input first where they overlap.
        /// </summary>
        internal Image _screenShot = new Image();
        internal Image _screenShotMask = new Image();
        /// <summary>
        /// Colour-pick and cut-area canvas; mouse move and key up are wired as preview (tunnelling)
        /// events, so this canvas sees them before its child rectangles do.
        /// </summary>
        internal Canvas _magnifierCanvas = new Canvas();
        /// <summary>
        /// These four rectangles are the only children of the magnifier canvas, added left, top,
        /// right, bottom.
        /// </summary>
        internal Rectangle _rectangleLeft = new Rectangle();
        internal Rectangle _rectangleTop = new Rectangle();
        internal Rectangle _rectangleRight = new Rectangle();
        internal Rectangle _rectangleBottom = new Rectangle();
        internal Grid _cutRectSetPanel = new Grid();
        internal Button _cutRectSet_ResetArea = new Button();
        internal Button _cutRectSet_CancelArea = new Button();
        internal Button _cutRectSet_SaveArea = new Button();
        internal StackPanel _magnifier = new StackPanel();
        internal Path _magnifierPath = new Path();
        internal Border PART_CurColor = new Border();
        internal TextBlock _magnifierARGBTb = new TextBlock();

        //顶部栏
        internal Grid c_setPanelTopBar = new Grid();
        internal PublicButtonsControl PART_TopSettingBtn = new PublicButtonsControl();

        //按键设置面板
        internal Grid c_HotKeyDragPanel = new Grid();
        /// <summary>
        /// Translate transform used as the key panel's RenderTransform; shifting it moves the panel
        /// without changing layout.
        /// </summary>
        internal TranslateTransform c_HideDragPanel = new TranslateTransform();
        internal Grid _CenterGrid = new Grid();
        internal PublicExpander _setKeyExp = new PublicExpander();
        internal TextBlock officialHelpLabel = new TextBlock();
        internal Hyperlink officialHelp = new Hyperlink();
        internal Grid _setKeyExpGrid = new Grid();
        internal PublicButtonsControl DIRECTION = new PublicButtonsControl();
        internal Border WASD_V = new Border();
        internal TextBlock directionStr = new TextBlock();
        internal PublicButtonsControl AIM = new PublicButtonsControl();
        internal Border AIM_V = new Border();
        internal TextBlock targetStr = new TextBlock();
        internal PublicButtonsControl FIRE = new PublicButtonsControl();
        internal Border FIRE_V = new Border();
        internal TextBlock fireStr = new TextBlock();
        internal PublicButtonsControl SLIDE_ATTACK = new PublicButtonsControl();
        internal PublicButtonsControl SLIDE = new PublicButtonsControl();
        internal Border SLIDE_V = new Border();
        internal TextBlock direSlideStr = new TextBlock();
        internal PublicButtonsControl SLIDE_PERSPECTIVEL = new PublicButtonsControl();
        internal TextBlock viewSlideStr = new TextBlock();
        internal PublicButtonsControl VIRAIM = new PublicButtonsControl();
        internal TextBlock virTargetStr = new TextBlock();
        internal PublicButtonsControl MACRO = new PublicButtonsControl();
        internal TextBlock macroStr = new TextBlock();
        internal PublicButtonsControl CONTINUOUS_CLICK = new PublicButtonsControl();
        internal TextBlock conClickStr = new TextBlock();
        internal PublicButtonsControl VIEWING_ANGLE = new PublicButtonsControl();
        internal TextBlock viewingAngleStr = new TextBlock();
        internal PublicButtonsControl RIGHT_MOUSE_CLICK_MOVE = new PublicButtonsControl();
        internal TextBlock mouseWalkStr = new TextBlock();
        /// <summary>
        /// Smart cast group: six controls nested in one StackPanel, which sits in the key button
        /// wrap panel as a single item.
        /// </summary>
        internal StackPanel PART_SmartCastSet = new StackPanel();
        internal PublicButtonsControl SMART_CASTING = new PublicButtonsControl();
        internal TextBlock smartKeyStr = new TextBlock();
        internal PublicButtonsControl CANCEL_SMART_CASTING = new PublicButtonsControl();
        internal TextBlock cancleSmartCastStr = new TextBlock();
        internal PublicButtonsControl MOUSE_INCREMENTAL = new PublicButtonsControl();
        internal TextBlock mouseIncremental = new TextBlock();
        internal PublicButtonsControl PINCH_ZOOM = new PublicButtonsControl();
        internal PublicButtonsControl ROULETTE_SELECTION = new PublicButtonsControl();
        internal TextBlock smartSwitchChk = new TextBlock();
        internal PublicButtonsControl PART_AiSet = new PublicButtonsControl();
        internal Grid shareAdvGrid = new Grid();
        internal PublicExpander downKeyExp = new PublicExpander();
        internal PublicButtonsControl _keyBuildToolsBtn = new PublicButtonsControl();
        internal Grid _downKeyExpGrid = new Grid();
        internal Grid PART_HotKeyList_Panel = new Grid();

        //高级设置
        internal Grid _adbSetExpGrid = new Grid();
        /// <summary>
        /// Every advanced checkbox shares AdvanceCheckBox_Click, so that handler must tell the
        /// boxes apart by sender.
        /// </summary>
        internal CheckBox HOTKEY_JITTER_RANDOM = new CheckBox();
        internal CheckBox HOTKEY_SLIDE_RANDOM = new CheckBox();
        internal CheckBox AIM_GUN_PRESS_LR_RANDOM = new CheckBox();
        /// <summary>
        /// Threshold slider; it handles ValueChanged and MouseWheel, unlike the checkboxes around
        /// it.
        /// </summary>
        internal Slider GAME_CONTROL_RANDOM_THRESHOLD = new Slider();
        internal TextBlock c_SolutionText = new TextBlock();
        internal TextBlock c_TwoPointText = new TextBlock();
        internal TextBlock c_TwoPointTextRemark = new TextBlock();
        internal CheckBox SPECIAL_DEVICE_STUCK_POINT = new CheckBox();
        internal TextBlock c_TouchModeText = new TextBlock();
        internal TextBlock c_TouchModeTextRemark = new TextBlock();
        internal CheckBox AIM_STATIC_RESETAIM = new CheckBox();
        internal TextBlock c_GameSetText = new TextBlock();
        internal TextBlock c_M_IsLockedText = new TextBlock();
        internal CheckBox MOUSEAIM_CUT_IN_OUT_M = new CheckBox();
        internal TextBlock c_TAB_IslockedText = new TextBlock();
        internal CheckBox MOUSEAIM_CUT_IN_OUT_TAB = new CheckBox();
        internal TextBlock c_GeneralText = new TextBlock();
        internal TextBlock c_AimReset_DirecText = new TextBlock();
        internal TextBlock c_AimReset_DirecTextRemark = new TextBlock();
        internal CheckBox MOUSEAIM_DPAD_RESET = new CheckBox();
        internal TextBlock c_OneOrThreeFingerModeText = new TextBlock();
        internal TextBlock c_OneOrThreeFingerModeTextRemark = new TextBlock();
        internal CheckBox SINGLE_POINT_FIREAIM = new CheckBox();
        internal TextBlock c_AimReset_DefText = new TextBlock();
        internal TextBlock c_AimReset_DefTextRemark = new TextBlock();
        internal CheckBox MOUSEAIM_KEYBOARD_RESET = new CheckBox();
        internal TextBlock c_SaveTipText = new TextBlock();

        //键位边距设置
        internal Grid _magrinSettingGrid = new Grid();
        internal ComboBox _keyMapTypes = new ComboBox();
        internal PublicButtonsControl _vipKeyAdd = new PublicButtonsControl();
        /// <summary>
        /// Margin slider; like the zoom slider, it handles both ValueChanged and MouseWheel.
        /// </summary>
        internal Slider _hotKeyMarginSlider = new Slider();
        internal ListBox _hotKeyList = new ListBox();

        //底部按钮
        internal Grid _bottomBtns = new Grid();
        internal PublicButtonsControl SaveBtn = new PublicButtonsControl();
        internal PublicButtonsControl ClearBtn = new PublicButtonsControl();
        internal PublicButtonsControl BackBtn = new PublicButtonsControl();
        internal PublicButtonsControl CloseBtn = new PublicButtonsControl();
        internal Grid _expandBtnGrid = new Grid();
        internal PublicButtonsControl c_ExpandBtn = new PublicButtonsControl();

        //宏编辑面板
        internal Grid c_MarcoEditPanel = new Grid();
        /// <summary>
        /// Translate transform set as the macro edit panel's RenderTransform; moving it slides the
        /// panel in or out of view.
        /// </summary>
        internal TranslateTransform c_HideOrShowEditPanel = new TranslateTransform();
        internal PublicButtonsControl c_MacroExpandBtn = new PublicButtonsControl();
        /// <summary>
        /// AvalonEdit editor for the macro text; PreviewMouseUp is hooked so mouse-up is seen even
        /// where the editor handles the click itself.
        /// </summary>
        internal TextEditor macroAvalonEdit = new TextEditor();
        internal TextBlock c_ShowLocation = new TextBlock();
        internal ComboBox c_SimpleImageSeek_ImageName_Combobox = new ComboBox();
        /// <summary>
        /// Both similarity boxes use Input_Sim_PreviewTextInput instead of the shared numeric
        /// filter that most other inputs get.
        /// </summary>
        internal TextBox _simpleImageSeek_Sim = new TextBox();
        internal Border _targetColor = new Border();
        internal TextBox _simpleFindColor_Points = new TextBox();
        internal TextBox _ocrRectX = new TextBox();
        internal TextBox _ocrRectY = new TextBox();
        internal TextBox _ocrRectW = new TextBox();
        internal TextBox _ocrRectH = new TextBox();
        /// <summary>
        /// Point and long-press-time inputs also handle GotFocus with
        /// MacroTextBoxShowPointDragIocn_GotFocus; the delay, loop and slide-count inputs do not.
        /// </summary>
        internal TextBox c_click_X = new TextBox();
        internal TextBox c_click_Y = new TextBox();
        internal TextBox c_delay_time = new TextBox();
        internal TextBox c_loop_time = new TextBox();
        internal TextBox c_longpress_X = new TextBox();
        internal TextBox c_longpress_Y = new TextBox();
        internal TextBox c_longpress_time = new TextBox();
        internal TextBox c_slide_start_X = new TextBox();
        internal TextBox c_slide_start_Y = new TextBox();
        internal TextBox c_slide_end_X = new TextBox();
        internal TextBox c_slide_end_Y = new TextBox();
        internal TextBox c_slide_delay_delay = new TextBox();
        internal TextBox c_slide_point_num = new TextBox();
        internal TextBox c_PressDown_X = new TextBox();
        internal TextBox c_PressDown_Y = new TextBox();
        /// <summary>
        /// Key name is the one edit-panel text box given no PreviewTextInput filter.
        /// </summary>
        internal TextBox c_PressKey_Name = new TextBox();
        internal TextBox DirectionResetInput = new TextBox();
        internal TextBox c_DirecRun_Name = new TextBox();
        internal TextBox c_DirecWalk_Name = new TextBox();
        internal TextBox c_Aim_Adjust_X = new TextBox();
        internal TextBox c_Aim_Adjust_Y = new TextBox();
        internal TextBox c_Aim_Adjust_time = new TextBox();
        internal TextBox c_Aim_Dy_Adjust_X = new TextBox();
        internal TextBox c_Aim_Dy_Adjust_Y = new TextBox();
        internal TextBox c_Aim_Dy_Adjust_time = new TextBox();
        /// <summary>
        /// Tip content text box has no input filter; only its countdown box is filtered.
        /// </summary>
        internal TextBox _inputTipShowContent = new TextBox();
        internal TextBox _inputTipShowContentCountdown = new TextBox();
        internal PublicExpander _findImageMacroUI = new PublicExpander();
        internal PublicButtonsControl c_ImageSeek_Tool_Btn = new PublicButtonsControl();
        internal ComboBox c_ImageSeek_ImageName_Combobox = new ComboBox();
        internal PublicButtonsControl _viewFileBtn = new PublicButtonsControl();
        internal ComboBox c_ImageSeek_Handle_Combobox = new ComboBox();
        internal TextBox c_ImageSeek_Offset_X = new TextBox();
        internal TextBox c_ImageSeek_Offset_Y = new TextBox();
        internal TextBox _imageSeek_Sim = new TextBox();
        internal CheckBox c_ImageSeek_Control_Combobox = new CheckBox();
        internal PublicButtonsControl c_MarctSaveBtn = new PublicButtonsControl();
        internal PublicButtonsControl c_MarcoCloseBtn = new PublicButtonsControl();

        //弹出设置
        internal PopupEx PART_topSetting = new PopupEx();
        internal Run _mobileResolutionTxt = new Run();
        internal Slider PART_ZoomHotkey = new Slider();
        internal PopupEx _keysAdaptSetPopup = new PopupEx();
        internal PublicButtonsControl _keysAdaptSetBtn = new PublicButtonsControl();
        internal PopupEx _spacingPopup = new PopupEx();
        /// <summary>
        /// Top and left spacing buttons use SubSpacingBtn_Click; right and bottom use
        /// AddSpacingBtn_Click, even though the bottom field is named _subSpacingBtn_Bottom.
        /// </summary>
        internal Button _subSpacingBtn_Top = new Button();
        internal TextBox _subSpacingText_Top = new TextBox();
        internal Button _subSpacingBtn_Left = new Button();
        internal TextBox _subSpacingText_Left = new TextBox();
        internal TextBox _addSpacingText_Right = new TextBox();
        internal Button _addSpacingBtn_Right = new Button();
        internal TextBox _addSpacingText_Bottom = new TextBox();
        internal Button _subSpacingBtn_Bottom = new Button();
        internal TextBlock _spacingValText = new TextBlock();
        internal Slider _spacingValSlider = new Slider();

        //截图保存层
        internal Grid _cutImageMaskGrid = new Grid();
        internal TextBlock _titleText = new TextBlock();
        internal PublicButtonsControl _closeBtn = new PublicButtonsControl();
        internal Grid _saveImageGrid = new Grid();
        internal TextBlock _nameText = new TextBlock();
        /// <summary>
        /// The name box filters keys, typed text and pasted text, so all three ways of entering
        /// characters pass through a handler.
        /// </summary>
        internal TextBox _nameTextBox = new TextBox();
        internal PublicButtonsControl _okBtn = new PublicButtonsControl();
        internal Grid _savaImageSameNameGrid = new Grid();
        internal TextBlock _tipText = new TextBlock();
        internal PublicButtonsControl _tipOkBtn = new PublicButtonsControl();
        internal PublicButtonsControl _tipCancelBtn = new PublicButtonsControl();
        internal Grid _saveImageEmptyGrid = new Grid();
        internal TextBlock _nameEmpytText = new TextBlock();
        internal PublicButtonsControl _emptyOkBtn = new PublicButtonsControl();
        internal Grid _saveSuccusEndGrid = new Grid();
        internal TextBlock _nameSuccusText = new TextBlock();
        internal PublicButtonsControl _succusOkBtn = new PublicButtonsControl();

        /// <summary>
        /// 构建界面并绑定事件
        /// </summary>
        public void InitializeComponent()
        {
            move = this;
            move.Loaded += Window_Loaded;
            move.Unloaded += Window_Unloaded;
            move.Closing += Window_Closing;
            move.KeyDown += Window_KeyDown;
            move.LocationChanged += Window_LocationChanged;

            Content = HotKeyDragGrid;
            AddChildren(HotKeyDragGrid, PART_Mask, _panelBackgroundColor, MarcoSetPanel, _colorControlGrid,
                c_setPanelTopBar, c_HotKeyDragPanel, c_MarcoEditPanel, PART_topSetting, _keysAdaptSetPopup,
                _spacingPopup, _cutImageMaskGrid);

            //热键区域层
            AddChildren(_panelBackgroundColor, HotKeySetPanel, PART_SmartCastHotKeyRange, PART_HorLine, PART_VerLine,
                PART_DirectionPressRange, PART_AimAnchor, PART_AppandEllipse, PART_WalkRanger,
                PART_TargetRandomRange, PART_DirectionMoveRange, PART_SmartCastSkillRange);
            AddChildren(PART_SmartCastHotKeyRange, PART_SmartCastRestrictedArea);
            AddChildren(PART_WalkRanger, PART_WalkRanger_DEF, PART_WalkRanger_CTR, PART_WalkRanger_SET);
            AddChildren(PART_TargetRandomRange, PART_TAR_UP, PART_TAR_DOWN, PART_TAR_LEFT, PART_TAR_RIGHT, PART_TAR_CENTER);
            AddChildren(PART_DirectionMoveRange, PART_DMR_LT, PART_DMR_T, PART_DMR_RT, PART_DMR_L,
                PART_DMR_R, PART_DMR_LB, PART_DMR_B, PART_DMR_RB);

            //宏设置层
            MarcoSetPanel.MouseDown += MarcoSetPanel_MouseDown;
            MarcoSetPanel.MouseMove += MarcoSetPanel_MouseMove;
            AddChildren(MarcoSetPanel, c_MacroLocationRedFlag, line, startDrag, endDrag, _gridControl, _uniformGridControl);

            c_MacroLocationRedFlag.MouseDown += c_MacroLocationRedFlag_MouseDown;
            c_MacroLocationRedFlag.MouseMove += c_MacroLocationRedFlag_MouseMove;
            c_MacroLocationRedFlag.MouseUp += c_MacroLocationRedFlag_MouseUp;
            AddChildren(c_MacroLocationRedFlag, locationFlag);

            locationFlag.MouseEnter += LocationFlag_MouseEnter;
            locationFlag.MouseLeave += LocationFlag_MouseLeave;

            startDrag.MouseDown += StratDragPos_MouseDown;
            startDrag.MouseMove += StratDragPos_MouseMove;
            startDrag.MouseUp += StratDragPos_MouseUp;

            endDrag.MouseDown += EndDragPos_MouseDown;
            endDrag.MouseMove += EndDragPos_MouseMove;
            endDrag.MouseUp += EndDragPos_MouseUp;

            //自定义网格选择
            for (int i = 0; i < 17; i++)
            {
                var gridCell = new Rectangle();
                gridCell.MouseLeftButtonDown += Rectangle_MouseLeftButtonDown;
                _uniformGridControl.Children.Add(gridCell);
            }

            _custom_Grid_Column_Input.PreviewKeyDown += Input_PreviewKeyDown;
            _custom_Grid_Column_Input.PreviewKeyUp += Input_PreviewKeyUp;
            _custom_Grid_Column_Input.PreviewTextInput += Input_PreviewTextInput;
            _custom_Grid_Row_Input.PreviewKeyDown += Input_PreviewKeyDown;
            _custom_Grid_Row_Input.PreviewKeyUp += Input_PreviewKeyUp;
            _custom_Grid_Row_Input.PreviewTextInput += Input_PreviewTextInput;
            AddChildren(_gridControl, _custom_Grid_Column_Input, _custom_Grid_Row_Input,
                _custom_Grid_Column_Selected, _custom_Grid_Row_Selected);

            //取色/截图层
            AddChildren(_colorControlGrid, _screenShot, _screenShotMask, _magnifierCanvas, _cutRectSetPanel, _magnifier);

            _magnifierCanvas.MouseDown += MagnifierCanvas_MouseDown;
            _magnifierCanvas.MouseUp += MagnifierCanvas_MouseUp;
            _magnifierCanvas.PreviewMouseMove += MagnifierCanvas_MouseMove;
            _magnifierCanvas.PreviewKeyUp += MagnifierCanvas_KeyUp;
            _magnifierCanvas.MouseEnter += MagnifierCanvas_MouseEnter;
            AddChildren(_magnifierCanvas, _rectangleLeft, _rectangleTop, _rectangleRight, _rectangleBottom);

            _cutRectSet_ResetArea.Click += _cutRectSet_ResetArea_Click;
            _cutRectSet_CancelArea.Click += _cutRectSet_CancelArea_Click;
            _cutRectSet_SaveArea.Click += _cutRectSet_SaveArea_Click;
            AddChildren(_cutRectSetPanel, _cutRectSet_ResetArea, _cutRectSet_CancelArea, _cutRectSet_SaveArea);

            AddChildren(_magnifier, _magnifierPath, PART_CurColor, _magnifierARGBTb);

            //顶部栏
            c_setPanelTopBar.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            AddChildren(c_setPanelTopBar, PART_TopSettingBtn);

            //按键设置面板
            c_HotKeyDragPanel.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            c_HotKeyDragPanel.RenderTransform = c_HideDragPanel;
            AddChildren(c_HotKeyDragPanel, _CenterGrid, _bottomBtns, _expandBtnGrid);
            AddChildren(_CenterGrid, _setKeyExp, shareAdvGrid, downKeyExp, _adbSetExpGrid, _magrinSettingGrid);

            officialHelp.Click += OfficialHelpLink_Click;
            officialHelpLabel.Inlines.Add(officialHelp);

            var setKeyPanel = new StackPanel();
            AddChildren(setKeyPanel, officialHelpLabel, _setKeyExpGrid);
            _setKeyExp.Content = setKeyPanel;

            _setKeyExpGrid.MouseLeftButtonDown += KeyGrid_MouseDown;
            var keyButtonsPanel = new WrapPanel();
            AddChildren(keyButtonsPanel, DIRECTION, WASD_V, directionStr, AIM, AIM_V, targetStr, FIRE, FIRE_V, fireStr,
                SLIDE_ATTACK, SLIDE, SLIDE_V, direSlideStr, SLIDE_PERSPECTIVEL, viewSlideStr, VIRAIM, virTargetStr,
                MACRO, macroStr, CONTINUOUS_CLICK, conClickStr, VIEWING_ANGLE, viewingAngleStr,
                RIGHT_MOUSE_CLICK_MOVE, mouseWalkStr, PART_SmartCastSet, PINCH_ZOOM, ROULETTE_SELECTION,
                smartSwitchChk, PART_AiSet);
            AddChildren(_setKeyExpGrid, keyButtonsPanel);
            AddChildren(PART_SmartCastSet, SMART_CASTING, smartKeyStr, CANCEL_SMART_CASTING, cancleSmartCastStr,
                MOUSE_INCREMENTAL, mouseIncremental);

            var downKeyPanel = new StackPanel();
            AddChildren(downKeyPanel, _keyBuildToolsBtn, _downKeyExpGrid);
            downKeyExp.Content = downKeyPanel;
            AddChildren(_downKeyExpGrid, PART_HotKeyList_Panel);

            //高级设置
            var advanceTitleGrid = new Grid();
            advanceTitleGrid.MouseLeftButtonDown += Window_MouseLeftButtonDown;

            HOTKEY_JITTER_RANDOM.Click += AdvanceCheckBox_Click;
            HOTKEY_SLIDE_RANDOM.Click += AdvanceCheckBox_Click;
            AIM_GUN_PRESS_LR_RANDOM.Click += AdvanceCheckBox_Click;
            GAME_CONTROL_RANDOM_THRESHOLD.ValueChanged += Advance_ValueChanged;
            GAME_CONTROL_RANDOM_THRESHOLD.MouseWheel += Advance_MouseWheel;
            SPECIAL_DEVICE_STUCK_POINT.Click += AdvanceCheckBox_Click;
            AIM_STATIC_RESETAIM.Click += AdvanceCheckBox_Click;
            MOUSEAIM_CUT_IN_OUT_M.Click += AdvanceCheckBox_Click;
            MOUSEAIM_CUT_IN_OUT_TAB.Click += AdvanceCheckBox_Click;
            MOUSEAIM_DPAD_RESET.Click += AdvanceCheckBox_Click;
            SINGLE_POINT_FIREAIM.Click += AdvanceCheckBox_Click;
            MOUSEAIM_KEYBOARD_RESET.Click += AdvanceCheckBox_Click;

            var advancePanel = new StackPanel();
            AddChildren(advancePanel, advanceTitleGrid, HOTKEY_JITTER_RANDOM, HOTKEY_SLIDE_RANDOM, AIM_GUN_PRESS_LR_RANDOM,
                GAME_CONTROL_RANDOM_THRESHOLD, c_SolutionText, c_TwoPointText, c_TwoPointTextRemark,
                SPECIAL_DEVICE_STUCK_POINT, c_TouchModeText, c_TouchModeTextRemark, AIM_STATIC_RESETAIM,
                c_GameSetText, c_M_IsLockedText, MOUSEAIM_CUT_IN_OUT_M, c_TAB_IslockedText, MOUSEAIM_CUT_IN_OUT_TAB,
                c_GeneralText, c_AimReset_DirecText, c_AimReset_DirecTextRemark, MOUSEAIM_DPAD_RESET,
                c_OneOrThreeFingerModeText, c_OneOrThreeFingerModeTextRemark, SINGLE_POINT_FIREAIM,
                c_AimReset_DefText, c_AimReset_DefTextRemark, MOUSEAIM_KEYBOARD_RESET, c_SaveTipText);
            AddChildren(_adbSetExpGrid, advancePanel);

            //键位边距设置
            var userHelpVideo = new Hyperlink();
            userHelpVideo.Click += UserHelpVideo_Click;
            var userHelpText = new TextBlock();
            userHelpText.Inlines.Add(userHelpVideo);

            _hotKeyMarginSlider.ValueChanged += _hotKeyMarginSlider_ValueChanged;
            _hotKeyMarginSlider.MouseWheel += _hotKeyMarginSlider_MouseWheel;

            var marginPanel = new StackPanel();
            AddChildren(marginPanel, userHelpText, _keyMapTypes, _vipKeyAdd, _hotKeyMarginSlider, _hotKeyList);
            AddChildren(_magrinSettingGrid, marginPanel);

            //底部按钮
            AddChildren(_bottomBtns, SaveBtn, ClearBtn, BackBtn, CloseBtn);
            AddChildren(_expandBtnGrid, c_ExpandBtn);

            //宏编辑面板
            c_MarcoEditPanel.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            c_MarcoEditPanel.RenderTransform = c_HideOrShowEditPanel;

            var macroHelpLink = new Hyperlink();
            macroHelpLink.Click += MarcoPanel_HelpLink_Click;
            var macroHelpText = new TextBlock();
            macroHelpText.Inlines.Add(macroHelpLink);

            macroAvalonEdit.PreviewMouseUp += MacroTextBox_PreviewMouseUp;
            _simpleImageSeek_Sim.PreviewTextInput += Input_Sim_PreviewTextInput;

            var macroEditPanel = new StackPanel();
            AddChildren(macroEditPanel, macroHelpText, macroAvalonEdit, c_ShowLocation,
                c_SimpleImageSeek_ImageName_Combobox, _simpleImageSeek_Sim, _targetColor, _simpleFindColor_Points);

            for (int i = 0; i < 4; i++)
            {
                var numberInput = new TextBox();
                numberInput.PreviewTextInput += Input_PreviewTextInput;
                macroEditPanel.Children.Add(numberInput);
            }

            foreach (var numberInput in new[] { _ocrRectX, _ocrRectY, _ocrRectW, _ocrRectH, c_click_X, c_click_Y,
                c_delay_time, c_loop_time, c_longpress_X, c_longpress_Y, c_longpress_time, c_slide_start_X,
                c_slide_start_Y, c_slide_end_X, c_slide_end_Y, c_slide_delay_delay, c_slide_point_num,
                c_PressDown_X, c_PressDown_Y, DirectionResetInput, c_DirecRun_Name, c_DirecWalk_Name,
                c_Aim_Adjust_X, c_Aim_Adjust_Y, c_Aim_Adjust_time, c_Aim_Dy_Adjust_X, c_Aim_Dy_Adjust_Y,
                c_Aim_Dy_Adjust_time, _inputTipShowContentCountdown, c_ImageSeek_Offset_X, c_ImageSeek_Offset_Y })
            {
                numberInput.PreviewTextInput += Input_PreviewTextInput;
            }

            foreach (var pointInput in new[] { c_click_X, c_click_Y, c_longpress_X, c_longpress_Y, c_longpress_time,
                c_slide_start_X, c_slide_start_Y, c_slide_end_X, c_slide_end_Y, c_PressDown_X, c_PressDown_Y })
            {
                pointInput.GotFocus += MacroTextBoxShowPointDragIocn_GotFocus;
            }

            AddChildren(macroEditPanel, _ocrRectX, _ocrRectY, _ocrRectW, _ocrRectH, c_click_X, c_click_Y,
                c_delay_time, c_loop_time, c_longpress_X, c_longpress_Y, c_longpress_time, c_slide_start_X,
                c_slide_start_Y, c_slide_end_X, c_slide_end_Y, c_slide_delay_delay, c_slide_point_num,
                c_PressDown_X, c_PressDown_Y, c_PressKey_Name, DirectionResetInput, c_DirecRun_Name,
                c_DirecWalk_Name, c_Aim_Adjust_X, c_Aim_Adjust_Y, c_Aim_Adjust_time, c_Aim_Dy_Adjust_X,
                c_Aim_Dy_Adjust_Y, c_Aim_Dy_Adjust_time, _inputTipShowContent, _inputTipShowContentCountdown,
                _findImageMacroUI, c_MarctSaveBtn, c_MarcoCloseBtn);

            _imageSeek_Sim.PreviewTextInput += Input_Sim_PreviewTextInput;
            var findImagePanel = new StackPanel();
            AddChildren(findImagePanel, c_ImageSeek_Tool_Btn, c_ImageSeek_ImageName_Combobox, _viewFileBtn,
                c_ImageSeek_Handle_Combobox, c_ImageSeek_Offset_X, c_ImageSeek_Offset_Y, _imageSeek_Sim,
                c_ImageSeek_Control_Combobox);
            _findImageMacroUI.Content = findImagePanel;

            AddChildren(c_MarcoEditPanel, c_MacroExpandBtn, macroEditPanel);

            //弹出设置
            var resolutionText = new TextBlock();
            resolutionText.Inlines.Add(_mobileResolutionTxt);
            PART_ZoomHotkey.ValueChanged += PART_ZoomHotkey_ValueChanged;
            PART_ZoomHotkey.MouseWheel += PART_ZoomHotkey_MouseWheel;
            var topSettingPanel = new StackPanel();
            AddChildren(topSettingPanel, resolutionText, PART_ZoomHotkey);
            PART_topSetting.Child = topSettingPanel;

            _keysAdaptSetPopup.Child = _keysAdaptSetBtn;

            _subSpacingBtn_Top.Click += SubSpacingBtn_Click;
            _subSpacingText_Top.TextChanged += _subSpacingText_TextChanged;
            _subSpacingBtn_Left.Click += SubSpacingBtn_Click;
            _subSpacingText_Left.TextChanged += _subSpacingText_TextChanged;
            _addSpacingText_Right.TextChanged += _addSpacingText_TextChanged;
            _addSpacingBtn_Right.Click += AddSpacingBtn_Click;
            _addSpacingText_Bottom.TextChanged += _addSpacingText_TextChanged;
            _subSpacingBtn_Bottom.Click += AddSpacingBtn_Click;
            var spacingPanel = new StackPanel();
            AddChildren(spacingPanel, _subSpacingBtn_Top, _subSpacingText_Top, _subSpacingBtn_Left, _subSpacingText_Left,
                _addSpacingText_Right, _addSpacingBtn_Right, _addSpacingText_Bottom, _subSpacingBtn_Bottom,
                _spacingValText, _spacingValSlider);
            _spacingPopup.Child = spacingPanel;

            //截图保存层
            AddChildren(_cutImageMaskGrid, _titleText, _closeBtn, _saveImageGrid, _savaImageSameNameGrid,
                _saveImageEmptyGrid, _saveSuccusEndGrid);

            _nameTextBox.PreviewKeyDown += _nameTextBox_Preview_KeyDown;
            _nameTextBox.PreviewTextInput += _nameTextBox_Preview_TextInput;
            DataObject.AddPastingHandler(_nameTextBox, _nameTextBox_Pasting);
            _nameTextBox.TextChanged += _nameTextBox_TextChanged;
            AddChildren(_saveImageGrid, _nameText, _nameTextBox, _okBtn);
            AddChildren(_savaImageSameNameGrid, _tipText, _tipOkBtn, _tipCancelBtn);
            AddChildren(_saveImageEmptyGrid, _nameEmpytText, _emptyOkBtn);
            AddChildren(_saveSuccusEndGrid, _nameSuccusText, _succusOkBtn);
        }

        /// <summary>
        /// 向面板添加子元素
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="children"></param>
        private static void AddChildren(Panel panel, params UIElement[] children)
        {
            // Children keep the order given, so later arguments draw above earlier ones in a Grid
            // or Canvas.
            foreach (var child in children)
            {
                // Panel.Children.Add throws if the element already has a visual parent, so each
                // field may be passed to AddChildren only once.
                panel.Children.Add(child);
            }
        }
    }
}
