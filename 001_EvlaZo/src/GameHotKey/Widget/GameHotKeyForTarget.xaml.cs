/*
 * Code-behind for a WPF widget on a drag canvas that configures an aim or camera hotkey. It
 * handles X and Y sensitivity boxes with step buttons and wheel control, a back-mode toggle that
 * resizes and moves the widget around a fixed center, a five-step mode button, and an advanced
 * popup of sliders for offsets, edge anchors and a random range. The advanced values live in a
 * data model that round-trips through JSON: RefreshUIShow pushes the model into the controls, and
 * the ValueChanged handlers write control values back into it. Most edits end by calling
 * setStateChanged on the owning dialog, which tracks unsaved changes and also draws the range
 * preview and the ellipse marker. m_currentValueX and m_currentValueY mirror the two sensitivity
 * boxes and decide which plus and minus buttons are enabled.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using static EvlaZo.Common.GameHotkeyConstant;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// gamehotkeyfortarget.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForTarget : GameHotKeyGridWidget
    {
        /// <summary>
        /// Owning dialog, set only when the constructor receives a non-null parent. Most handlers
        /// below call into it directly, so they expect the widget to have been built with a parent.
        /// </summary>
        private GameHotKeyDragDlg m_setDlg;

        /// <summary>
        /// Inset in canvas units used by c_BackMode_Click: when back mode is switched on, the
        /// widget's left and top are pushed to at least this value, and its far edges to at most
        /// MaxWidth or MaxHeight plus this value.
        /// </summary>
        public const int RECT_MARGIN_SIZE = 5;

        #region 新动态模式数据

        /// <summary>
        /// Holds the advanced settings. CoverJsonData2Model, InitOldData and SetDefualtData replace
        /// the whole object, while the slider and switch handlers change its fields in place.
        /// </summary>
        private GameHotKeyForTargetDataModel _dataModel;

        public GameHotKeyForTargetDataModel DataModel
        {
            get
            {
                return _dataModel;
            }
        }

        #endregion

        #region  变量区

        /// <summary>
        /// Last values known to be in the X and Y boxes. checkMinStateToIcon and
        /// checkMaxStateToIcon compare them with the range limits to enable or disable the step
        /// buttons, so they must be updated whenever a box changes through updateText or key-up.
        /// </summary>
        private int m_currentValueX = MOUSE_MOVE_INTERVAL_X, m_currentValueY = MOUSE_MOVE_INTERVAL_Y;

        /// <summary>
        /// Mode code shown on _setBtn. AIM_Mode_Switch_Click writes 1, 2, 3, 99 or the default
        /// constant, and ChangeNolockModeSelection maps those codes back to labels "2" to "5", or
        /// "1" for anything else.
        /// </summary>
        public int SelectNum
        {
            get => _selectNum;
            set => _selectNum = value;
        }

        /// <summary>
        /// Stored back-mode flag, set from outside through BackModeIsChecked. ChangeUIStyle reads
        /// it, and c_BackMode_Click compares the checkbox against it; nothing in this class copies
        /// the checkbox into it.
        /// </summary>
        private bool isBackModeChecked = false;

        private bool isAimResetChecked = true;

        /// <summary>
        /// Width remembered when back mode is switched off and reapplied when it is switched on
        /// again, unless the current width already exceeds MaxWidth.
        /// </summary>
        private int m_savedW = 190;

        /// <summary>
        /// Height remembered and reapplied in the same way as m_savedW.
        /// </summary>
        private int m_savedH = 190;

        public int GetSetSavedW
        {
            get => m_savedW;
            set => m_savedW = value;
        }

        public int GetSetSavedH
        {
            get => m_savedH;
            set => m_savedH = value;
        }

        public bool selectChangeFlag = true;

        /// <summary>
        /// Starts at the default mode, which AIM_Mode_Switch_Click pairs with label "1".
        /// </summary>
        private int _selectNum = MOUSEAIM_BACK_MODE_DEFAULT;

        #endregion
        #region 自定义拖拽容器
        /// <summary>
        /// 箭头拖拽自定义的容器，Canvas容器包含层
        /// </summary>
        public ArrangementDragUI _canvasArrangementAdornerCustomize = null;
        #endregion

        #region 初始化区
        /// <summary>
        /// Builds the controls, links the key-capture widget to the dialog, creates the model and
        /// the corner-only arrow adorner, and hides the red-dot hint if it was already dismissed.
        /// The adorner is only created here and is added to Children later, in the Loaded handler.
        /// </summary>
        public GameHotKeyForTarget(GameHotKeyDragDlg parent) : base()
        {
            InitializeComponent();

            // Turning the input method off on these boxes lets keystrokes arrive as plain
            // characters rather than composed text, so the digit filters in the preview handlers
            // see each key.
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(this.c_InputWidget, false);
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(this.AIM_Y, false);
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(this.AIM_X, false);
            // Without a parent, m_inputCtl stays unset, and getInputText, checkInputText and
            // setInputText depend on it.
            if (null != parent)
            {
                this.m_setDlg = parent;
                this.m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
            //容器初始化
            _dataModel = new GameHotKeyForTargetDataModel();

            //创建自定义箭头拖拽容器
            _canvasArrangementAdornerCustomize = new ArrangementDragUI(this, Direction.CORNERS_ONLY, ToolboxType.AIM.ToString(), TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE);
            // The adorner starts hidden. Back mode, focus and visibility changes show it later.
            _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;

            this.PART_VerLable.Text = AppCenterConstant.getTGVersion();//版本控件

            // Button_Click adds this flag to the cache and saves it, so a widget created after the
            // popup has been opened once starts without the red dot.
            if (GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("TARGET_ADV_SET_RED_DOT_FLAG"))
            {
                PART_RedDotTip.Visibility = Visibility.Collapsed;
            }
        }

        //把Json数据转换成Model，并刷新界面
        public void CoverJsonData2Model(string data)
        {
            // Null or empty input leaves the current model and controls unchanged. Any exception
            // during deserialization or the refresh falls back to InitOldData. For example, a JSON
            // literal null yields a null model, RefreshUIShow then throws on it, and the catch
            // resets to a fresh model.
            if (!String.IsNullOrEmpty(data))
            {
                try
                {
                    _dataModel = JsonConvert.DeserializeObject<GameHotKeyForTargetDataModel>(data);
                    RefreshUIShow();
                }
                catch (Exception)
                {
                    InitOldData();
                }
            }
        }
        //把Model转换成Json
        public string CoverModelData2Json()
        {
            // Returns an empty string when there is no model, so callers never get null.
            if (_dataModel != null)
            {
                var data = JsonConvert.SerializeObject(_dataModel);
                if (!String.IsNullOrEmpty(data))
                {
                    return data;
                }
            }
            return string.Empty;
        }

        public void InitOldData()
        {
            // Discards the current model for a new one with its field defaults and shows it.
            _dataModel = new GameHotKeyForTargetDataModel();
            RefreshUIShow();
        }
        //根据Model重绘界面
        public void RefreshUIShow()
        {
            //极简模式
            this.PART_SimulateDynamicSwitch.IsChecked = _dataModel.IsDynamicMode;
            // Assigning a different value can raise the ValueChanged handlers below. They write
            // the same value back into the model and notify the dialog, but only while the widget
            // is visible; while it is hidden they return at their IsVisible guard.
            this.PART_MiddleH.Value = _dataModel.MiddleHor;
            this.PART_MiddleV.Value = _dataModel.MiddleVer;
            this.PART_UpperAnchorPoint.Value = _dataModel.UpAnchorVal;
            this.PART_DownAnchorPoint.Value = _dataModel.DownAnchorVal;
            this.PART_LeftAnchorPoint.Value = _dataModel.LeftAnchorVal;
            this.PART_RightAnchorPoint.Value = _dataModel.RightAnchorVal;
            this.PART_RandomRange.Value = _dataModel.AreaModeRandomVal;
        }

        // 初始化最大值和最小值
        public void InitMaxMinSize(int maxW, int maxH)
        {
            // 减微调的10
            int change = 10;
            // Subtracts a margin of 10 from both bounds. For example, 800 by 600 gives MaxWidth
            // 790 and MaxHeight 590, which c_BackMode_Click then uses as its layout limits.
            this.MaxWidth = maxW - change;
            this.MaxHeight = maxH - change;
        }
        /// <summary>
        /// Reset order matters: the bounds come first, then a 150 by 150 size, then a new model
        /// whose random range depends on the current game.
        /// </summary>
        public void Restore(int maxW, int maxH)
        {
            InitMaxMinSize(maxW, maxH);
            this.Width = 150;
            this.Height = 150;
            SetDefualtData();
        }

        private bool CheckPacgageName(string packageName)
        {
            // Exact string comparison with the package name of the dialog's current app object,
            // reached through the main form and its game control mode.
            return m_setDlg.getMainForm().getGameControlMode().getCurrentAppObject().getPackName().Equals(packageName);
        }

        // 按当前游戏恢复默认的随机范围
        private void SetDefualtData()
        {
            // Replaces the model, then sets the default random range from the package name: 25 for
            // the first group of six names, 30 for the second group of three, and 20 for any
            // other. The model's other fields keep their defaults.
            _dataModel = new GameHotKeyForTargetDataModel();
            if (CheckPacgageName("com.tencent.tmgp.pubgm")
                || CheckPacgageName("com.tencent.tmgp.pubgmhd")
                || CheckPacgageName("com.tencent.tmgp.pubgmhdce")
                || CheckPacgageName("com.tencent.ig")
                || CheckPacgageName("com.tencent.igce")
                || CheckPacgageName("com.pubg.krmobile"))
            {
                _dataModel.AreaModeRandomVal = 25;
            }
            else if (CheckPacgageName("com.tencent.tmgp.codev")
                || CheckPacgageName("com.tencent.tmgp.dfm")
                || CheckPacgageName("com.proxima.dfm"))
            {
                _dataModel.AreaModeRandomVal = 30;
            }
            else
            {
                _dataModel.AreaModeRandomVal = 20;
            }
            RefreshUIShow();
        }
        #endregion

        #region 点击事件区

        /// <summary>
        /// The Contains check keeps the adorner from being added twice, because Loaded can fire
        /// again when the element is reloaded. In dynamic mode the ellipse is hidden but still
        /// moved to this widget's position.
        /// </summary>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            // 添加箭头拖拽容器到该远程工具的容器里
            if (_canvasArrangementAdornerCustomize != null)
            {
                if (!this.Children.Contains(this._canvasArrangementAdornerCustomize))
                    this.Children.Add(this._canvasArrangementAdornerCustomize);
            }
            if (_dataModel.IsDynamicMode)
            {
                m_setDlg.SetAppandEllipseVis(false);
                m_setDlg.SetAppandEllipseLoc(this);
            }
        }
        /// <summary>
        /// 切换镜头模式
        /// </summary>
        public void ChangeUIStyle()
        {
            // Reads the stored BackModeIsChecked flag, not the checkbox, and toggles the arrows
            // and background together between Visible and Hidden.
            if (BackModeIsChecked)
            {
                // 显示箭头
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                // 显示背景图
                this._GridBackGround.Visibility = Visibility.Visible;
            }
            else
            {
                // 隐藏箭头
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
                // 隐藏背景图
                this._GridBackGround.Visibility = Visibility.Hidden;
            }
        }

        private void FrameworkElement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Shows the arrows only when the widget becomes visible with back mode checked, and
            // hides them in every other case. The background grid is left as it is.
            if (this.IsVisible && bool.Parse(this.c_BackMode.IsChecked.ToString()))
            {
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
            }
            else
            {
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The close button is shown only while the pointer is over the widget.
        /// </summary>
        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            this.c_closeBtn.Visibility = Visibility.Visible;
        }

        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            this.c_closeBtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The dialog removes this widget. Marking the event handled stops the press from bubbling
        /// further up the element tree.
        /// </summary>
        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            m_setDlg.removeWidget(this);
            e.Handled = true;
        }

        #region AIM预览区

        /// <summary>
        /// The pattern matches text that ends in one or more non-digits, so a typed letter is
        /// rejected. When the box already holds two or more characters, everything is selected
        /// before the accepted digit is inserted, so it replaces the content. For example, with
        /// "12" in the box, typing 3 leaves "3".
        /// </summary>
        private void AIM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                Regex re = new Regex("[^0-9]+$");
                e.Handled = re.IsMatch(e.Text);
                if (e.Handled)
                    return;

                TextBox tb = sender as TextBox;
                int t = tb.Text.Length;
                if (2 <= t)
                    tb.SelectAll();
            }
        }
        //预览按键输入
        private void AIM_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            // Paste and the other listed keys are marked handled so they do not edit the box. Any
            // other key marks the dialog changed before it takes effect.
            if ((e.Key == Key.V
                    && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Back))
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Space))
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Delete))
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Oem4))
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Oem6))
                  || e.KeyStates == (Keyboard.GetKeyStates(Key.Return)))
            {

                e.Handled = true;
            }
            else
            {
                m_setDlg.setStateChanged();
                e.Handled = false;
            }
        }
        //预览文本输入
        private void AIM_Preview_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs after each key to clamp and record the box value. Both boxes are clamped here
            // to the range 1 to MOUSE_MOVE_INTERVAL_X_MAX, so typing 0 becomes 1, and an empty box
            // is skipped entirely. int.Parse relies on the preview filter having let only digits
            // in.
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;

                int max = MOUSE_MOVE_INTERVAL_X_MAX;
                int min = 1;
                if (null != textBox.Text
                    && textBox.Text != ""
                    && textBox.Text != string.Empty)
                {
                    int mouseIntervalValue = int.Parse(textBox.Text);

                    if ((mouseIntervalValue <= max) && (mouseIntervalValue >= min))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        if (mouseIntervalValue > max)
                        {
                            mouseIntervalValue = max;
                        }
                        else if (mouseIntervalValue < min)
                        {
                            mouseIntervalValue = min;
                        }

                        textBox.Text = mouseIntervalValue.ToString();
                        e.Handled = true;
                    }

                    //解决字段新增时不会更新的问题
                    string comparaValue = textBox.Text.Trim();
                    // The box name decides which cached value is updated, so the step buttons
                    // follow values typed by hand as well as clicks.
                    if (textBox.Name.Equals(AIM_X.Name))
                    {
                        if (comparaValue == string.Empty)
                        {
                            comparaValue = MOUSE_MOVE_INTERVAL_X_MIN + "";
                        }
                        m_currentValueX = int.Parse(comparaValue);
                        if (null != m_setDlg)
                        {
                            m_setDlg.setStateChanged();
                        }
                    }
                    else if (textBox.Name.Equals(AIM_Y.Name))
                    {
                        if (comparaValue == string.Empty)
                        {
                            comparaValue = MOUSE_MOVE_INTERVAL_Y_MIN + "";
                        }
                        m_currentValueY = int.Parse(comparaValue);
                        if (null != m_setDlg)
                        {
                            m_setDlg.setStateChanged();
                        }
                    }
                    // Refreshes the enabled state of all four step buttons from both cached
                    // values, not just the box that changed.
                    checkMinStateToIcon();
                    checkMaxStateToIcon();
                }
            }
        }
        #endregion
        #region X&Y区

        /**
         * X指鼠标在屏幕上水平方向左右移动的距离
         */
        public void setSensitivityForX(string name, int value)
        {
            // Clamps to the X range before display. A value above MOUSE_MOVE_INTERVAL_X_MAX is
            // shown as that maximum, and a value below the minimum as the minimum.
            if (value > MOUSE_MOVE_INTERVAL_X_MAX)
            {
                value = MOUSE_MOVE_INTERVAL_X_MAX;
            }
            else if (value < MOUSE_MOVE_INTERVAL_X_MIN)
            {
                value = MOUSE_MOVE_INTERVAL_X_MIN;
            }

            updateText(name, value);
        }

        /**
         * 获取游戏灵敏度X值
         */
        public int getSensitivityForX()
        {
            // An empty box reads as the default MOUSE_MOVE_INTERVAL_X, so the step buttons work
            // from the default even after the text was cleared.
            int sensetivity = MOUSE_MOVE_INTERVAL_X;
            if (this.AIM_X.Text != string.Empty)
            {
                sensetivity = int.Parse(AIM_X.Text);
            }
            return sensetivity;
        }

        /**
         * Y指鼠标在屏幕上垂直方向上下移动的距离
         */
        public void setSensitivityForY(string name, int value)
        {
            // Same clamp as the X setter, using the Y limits.
            if (value > MOUSE_MOVE_INTERVAL_Y_MAX)
            {
                value = MOUSE_MOVE_INTERVAL_Y_MAX;
            }
            else if (value < MOUSE_MOVE_INTERVAL_Y_MIN)
            {
                value = MOUSE_MOVE_INTERVAL_Y_MIN;
            }

            updateText(name, value);
        }

        /**
         * 获取游戏灵敏度Y的值
         */
        public int getSensitivityForY()
        {
            // An empty Y box reads as MOUSE_MOVE_INTERVAL_Y.
            int sensetivity = MOUSE_MOVE_INTERVAL_Y;
            if (AIM_Y.Text != string.Empty)
            {
                sensetivity = int.Parse(AIM_Y.Text);
            }
            return sensetivity;
        }

        /// <summary>
        /// Resets the X box and its cached value to the default through updateText, which also
        /// refreshes the buttons.
        /// </summary>
        public void initSensitivityForX()
        {
            if (null != this.AIM_X)
            {
                updateText(this.AIM_X.Name, MOUSE_MOVE_INTERVAL_X);
            }
        }

        public void initSensitivityForY()
        {
            if (null != this.AIM_Y)
            {
                updateText(this.AIM_Y.Name, MOUSE_MOVE_INTERVAL_Y);
            }
        }

        /// <summary>
        /// Converts value to a string and back to an int, so both numbers and digit strings are
        /// accepted. A name that matches neither box changes no value but still refreshes the
        /// buttons.
        /// </summary>
        public void updateText(String name, Object value)
        {
            if (name.Equals(AIM_X.Name))
            {
                m_currentValueX = int.Parse(value + "");
                AIM_X.Text = value + "";
            }
            else if (name.Equals(AIM_Y.Name))
            {
                m_currentValueY = int.Parse(value + "");
                AIM_Y.Text = value + "";
            }
            checkMinStateToIcon();
            checkMaxStateToIcon();
        }

        /// <summary>
        /// Disables a minus button only when the cached value equals that axis's minimum exactly.
        /// </summary>
        private void checkMinStateToIcon()
        {
            if (MOUSE_MOVE_INTERVAL_X_MIN == m_currentValueX)
            {
                c_MinuBtn_X.IsEnabled = false;
            }
            else
            {
                c_MinuBtn_X.IsEnabled = true;
            }

            if (MOUSE_MOVE_INTERVAL_Y_MIN == m_currentValueY)
            {
                c_MinuBtn_Y.IsEnabled = false;
            }
            else
            {
                c_MinuBtn_Y.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables a plus button only when the cached value equals that axis's maximum exactly.
        /// </summary>
        private void checkMaxStateToIcon()
        {
            if (MOUSE_MOVE_INTERVAL_X_MAX == m_currentValueX)
            {
                c_PlusBtn_X.IsEnabled = false;
            }
            else
            {
                c_PlusBtn_X.IsEnabled = true;
            }

            if (MOUSE_MOVE_INTERVAL_Y_MAX == m_currentValueY)
            {
                c_PlusBtn_Y.IsEnabled = false;
            }
            else
            {
                c_PlusBtn_Y.IsEnabled = true;
            }
        }

        private void c_PlusBtn_Y_Click(object sender, RoutedEventArgs e)
        {
            // An empty box steps from the default value. The clamp in setSensitivityForY keeps
            // the step inside its range.
            setSensitivityForY(this.AIM_Y.Name, getSensitivityForY() + 1);
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Steps down by one from the current Y value, and setSensitivityForY clamps the result at
        /// the minimum.
        /// </summary>
        private void c_MinuBtn_Y_Click(object sender, RoutedEventArgs e)
        {
            setSensitivityForY(this.AIM_Y.Name, getSensitivityForY() - 1);
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Same step logic on the X axis, with the X limits applied in setSensitivityForX.
        /// </summary>
        private void c_PlusBtn_X_Click(object sender, RoutedEventArgs e)
        {
            setSensitivityForX(this.AIM_X.Name, getSensitivityForX() + 1);
            m_setDlg.setStateChanged();
        }

        private void c_MinuBtn_X_Click(object sender, RoutedEventArgs e)
        {
            setSensitivityForX(this.AIM_X.Name, getSensitivityForX() - 1);
            m_setDlg.setStateChanged();
        }
        #endregion

        #region Back Mode切换
        /// <summary>
        /// The center is taken before any resize so that the widget grows or shrinks around the
        /// point where it sits.
        /// </summary>
        private void c_BackMode_Click(object sender, RoutedEventArgs e)
        {
            /** 中心点保持不变 */
            double centerX = Canvas.GetLeft(this) + this.Width / 2;
            double centerY = Canvas.GetTop(this) + this.Height / 2;
            if (this.c_BackMode.IsChecked == true)
            {
                // 显示箭头
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;

                // 显示背景图
                this._GridBackGround.Visibility = Visibility.Visible;

                #region change to backMode

                // The size is capped by MaxWidth when the current width already exceeds it.
                // Otherwise the saved size from the last switch-off is restored.
                if (this.Width > this.MaxWidth)
                {
                    this.Width = this.MaxWidth;
                }
                else
                {
                    this.Width = GetSetSavedW;
                }

                if (this.Height > this.MaxHeight)
                {
                    this.Height = this.MaxHeight;
                }
                else
                {
                    this.Height = GetSetSavedH;
                }

                // Horizontal placement: pinned at the left inset, pinned so the right edge sits at
                // MaxWidth plus the inset, or centered on the old center. For example, with
                // MaxWidth 790, width 190 and left 700, the right edge 890 exceeds 795, so left
                // becomes 790 − 190 + 5 = 605.
                if (Canvas.GetLeft(this) < RECT_MARGIN_SIZE)
                {
                    Canvas.SetLeft(this, RECT_MARGIN_SIZE);
                    double top = centerY - this.Height / 2;
                    Canvas.SetTop(this, top);
                }
                else if (Canvas.GetLeft(this) + this.Width > this.MaxWidth + RECT_MARGIN_SIZE)
                {
                    Canvas.SetLeft(this, this.MaxWidth - this.Width + RECT_MARGIN_SIZE);
                    double top = centerY - this.Height / 2;
                    Canvas.SetTop(this, top);
                }
                else
                {
                    double left = centerX - this.Width / 2;
                    double top = centerY - this.Height / 2;
                    Canvas.SetLeft(this, left);
                    Canvas.SetTop(this, top);
                }

                // The center is recomputed after the horizontal pass so the vertical pass keeps
                // the corrected left edge instead of the original one.
                centerX = Canvas.GetLeft(this) + this.Width / 2;
                centerY = Canvas.GetTop(this) + this.Height / 2;

                // Vertical placement uses the same three cases with MaxHeight. For example, top
                // −20 becomes 5, and the left edge is rebuilt from the updated center.
                if (Canvas.GetTop(this) < RECT_MARGIN_SIZE)
                {
                    Canvas.SetTop(this, RECT_MARGIN_SIZE);
                    double left = centerX - this.Width / 2;
                    Canvas.SetLeft(this, left);
                }
                else if (Canvas.GetTop(this) + this.Height > this.MaxHeight + RECT_MARGIN_SIZE)
                {
                    Canvas.SetTop(this, this.MaxHeight - this.Height + RECT_MARGIN_SIZE);
                    double left = centerX - this.Width / 2;
                    Canvas.SetLeft(this, left);
                }
                else
                {
                    double left = centerX - this.Width / 2;
                    double top = centerY - this.Height / 2;
                    Canvas.SetLeft(this, left);
                    Canvas.SetTop(this, top);
                }
                #endregion

                // In dynamic mode the ellipse is shown and moved to the widget's new position.
                if (_dataModel.IsDynamicMode)
                {
                    m_setDlg.SetAppandEllipseVis(true);
                    m_setDlg.SetAppandEllipseLoc(this);
                }
            }
            else
            {
                // 保存当前窗口大小
                GetSetSavedW = (int)this.Width;
                GetSetSavedH = (int)this.Height;

                // 隐藏箭头
                this._canvasArrangementAdornerCustomize.Visibility = Visibility.Collapsed;

                // 隐藏背景图
                this._GridBackGround.Visibility = Visibility.Collapsed;

                m_setDlg.SetAppandEllipseVis(false);
                // Back mode off uses a fixed 190 by 190 box recentered on the old center. For
                // example, a 300-wide widget centered at x 400 gets left 400 − 95 = 305.
                this.Width = 190;
                this.Height = 190;

                double _left = centerX - this.Width / 2;
                double _top = centerY - this.Height / 2;
                Canvas.SetLeft(this, _left);
                Canvas.SetTop(this, _top);

            }
            // The dialog is marked changed only when the checkbox differs from the stored
            // BackModeIsChecked flag.
            if (c_BackMode.IsChecked != BackModeIsChecked)
            {
                m_setDlg.setStateChanged();
            }
        }
        #endregion

        #region 获取/设置区

        /// <summary>
        /// 外部获取EsayMode状态接口
        /// </summary>
        public bool BackModeIsChecked
        {
            // Set from outside this class. Here it is only read, by ChangeUIStyle and the
            // back-mode click.
            get => isBackModeChecked;
            set => isBackModeChecked = value;
        }
        /// <summary>
        /// 外部获取AIMReset状态接口
        /// </summary>
        public bool AimResetIsChecked
        {
            get => isAimResetChecked;
            set => isAimResetChecked = value;
        }
        /// <summary>
        /// Turns the text into a key code and hands it to the input control through checkInputText.
        /// </summary>
        public void setInputText(string text)
        {
            int keycode = StringHelper.ParseInt(text, 0);
            checkInputText(c_InputWidget, keycode);
        }

        public String getInputText()
        {
            // Reads the display text kept by the input control created in the constructor.
            return m_inputCtl.ShowText;
        }

        public void checkInputText(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtl.keyInputCheck(inputWidget, keycode);
        }

        #endregion

        
        /// <summary>
        /// AIM config get focus
        /// </summary>
        private void AIM_GotFocus(object sender, RoutedEventArgs e)
        {
            // With back mode checked, focus shows the background, the arrows and, in dynamic mode,
            // the ellipse at this widget. Without back mode, nothing changes.
            if (this.c_BackMode.IsChecked.Value)
            {
                this._GridBackGround.Visibility = Visibility.Visible;
                if (_canvasArrangementAdornerCustomize != null)
                {
                    this._canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                }
                if (_dataModel.IsDynamicMode)
                {
                    m_setDlg.SetAppandEllipseVis(true);
                    m_setDlg.SetAppandEllipseLoc(this);
                }
            }

        }
        /// <summary>
        /// lost focus
        /// </summary>
        private void AIM_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reverses the focus display: background and arrows become Hidden and the ellipse is
            // hidden, all only in back mode.
            if (this.c_BackMode.IsChecked.Value)
            {
                this._GridBackGround.Visibility = Visibility.Hidden;
                if (_canvasArrangementAdornerCustomize != null)
                {
                    this._canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
                }
                m_setDlg.SetAppandEllipseVis(false);
            }
        }
        /// <summary>
        /// HotKeySaveStateChanged
        /// </summary>
        /// <param name="isChanged"></param>
        public void HotKeySaveStateChanged(Boolean isChanged)
        {
            // Forwards the flag to the matching dialog call, marking the state as either changed
            // or unchanged.
            if (isChanged)
            {
                m_setDlg.setStateChanged();
            }
            else
            {
                m_setDlg.setStateNoChanged();
            }
        }

        public bool CheckVip()
        {
            // Returns false without a dialog or main form. Otherwise it runs the VIP check against
            // the dialog, then reads the result from the user handler.
            if (null != m_setDlg && null != m_setDlg.getMainForm())
            {
                AppCenterConstant.checkIsVip(m_setDlg);
                return TGWebUserHandler.Instance.isVipOne();
            }
            return false;
        }

        public void ChangeNolockModeSelection()
        {
            // Maps the stored mode code to a label and tooltip: 1 to "2", 2 to "3", 3 to "4", 99
            // to "5", and any other code to "1". This is the inverse of the mapping in
            // AIM_Mode_Switch_Click.
            switch (SelectNum)
            {
                case 1:
                    {
                        this._setBtn.Content = "2";
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");
                    }
                    break;
                case 2:
                    {
                        this._setBtn.Content = "3";
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");
                    }
                    break;
                case 3:
                    {
                        this._setBtn.Content = "4";
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");
                    }
                    break;
                case 99:
                    {
                        this._setBtn.Content = "5";
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode5.tooltip");
                    }
                    break;
                default:
                    {
                        this._setBtn.Content = "1";
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
                    }
                    break;
            }
        }
        /// <summary>
        /// 切换镜头预设值模式
        /// </summary>
        /// <param name="selc"></param>
        public void ChangeTargetAimModeSelect(int selc)
        {
            // Sets mode code 2 with label "3" and its tooltip, the same pair
            // ChangeNolockModeSelection produces for code 2.
            SelectNum = 2;

            this._setBtn.Content = "3";
            this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");

        }
        /// <summary>
        /// 修改游戏灵敏度预设值模式
        /// </summary>
        private void AIM_Mode_Switch_Click(object sender, RoutedEventArgs e)
        {
            // The label is the source of truth. It is parsed, then moved to the next label in the
            // cycle 1 to 5, wrapping 5 to 1. A label that cannot be parsed becomes 1, and a label
            // above 5 stays as it is.
            int value1 = StringHelper.ParseInt(_setBtn.Content.ToString(), 0);
            if (value1 < 5)
            {
                value1++;
            }
            else if (value1 == 5)
            {
                value1 = 1;
            }
            _setBtn.Content = value1.ToString();

            // Label to code: 2 gives 1, 3 gives 2, 4 gives 3, 5 gives 99, and any other label
            // gives the default code with the first tooltip.
            switch (value1)
            {
                case 2:
                    {
                        SelectNum = 1;
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");

                    }
                    break;
                case 3:
                    {
                        SelectNum = 2;
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");

                    }
                    break;
                case 4:
                    {
                        SelectNum = 3;
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");

                    }
                    break;
                case 5:
                    {
                        SelectNum = 99;
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode5.tooltip");

                    }
                    break;
                default:
                    {
                        SelectNum = MOUSEAIM_BACK_MODE_DEFAULT;
                        this._aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
                    }
                    break;
            }
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Wheel over the X box, limited to the X range and linked to the X step buttons.
        /// </summary>
        private void MouseWheel_X(object sender, MouseWheelEventArgs e)
        {
            doMouseWheelHandler(this.AIM_X, e, this.c_PlusBtn_X, this.c_MinuBtn_X,
                MOUSE_MOVE_INTERVAL_X_MIN, MOUSE_MOVE_INTERVAL_X_MAX);
        }

        /// <summary>
        /// Wheel over the Y box, limited to the Y range and linked to the Y step buttons.
        /// </summary>
        private void MouseWheel_Y(object sender, MouseWheelEventArgs e)
        {
            doMouseWheelHandler(this.AIM_Y, e, this.c_PlusBtn_Y, this.c_MinuBtn_Y,
                MOUSE_MOVE_INTERVAL_Y_MIN, MOUSE_MOVE_INTERVAL_Y_MAX);
        }

        /// <summary>
        /// 内部处理鼠标滚轮滚动事件
        /// </summary>
        private void doMouseWheelHandler(TextBox box, MouseWheelEventArgs e, Button add, Button sub, int min, int max)
        {
            // A positive delta adds one and a negative delta subtracts one, never passing max or
            // min. For example, with max 10, the value 9 becomes 10 and the plus button is
            // disabled. At a limit, only that button's state changes, and no text or dialog update
            // happens. Exceptions are logged instead of propagated.
            try
            {
                int val = StringHelper.ConvertToInt(box.Text);
                if (e.Delta > 0)
                {
                    if (val < max)
                    {
                        val++;
                        if (val >= max)
                        {
                            val = max;
                            add.IsEnabled = false;
                        }
                        else
                        {
                            sub.IsEnabled = true;
                            add.IsEnabled = true;
                        }
                        box.Text = val + "";
                        m_setDlg.setStateChanged();
                    }
                    else
                    {
                        add.IsEnabled = false;
                    }
                }
                else
                {
                    if (val > min)
                    {
                        val--;
                        if (val <= min)
                        {
                            val = min;
                            sub.IsEnabled = false;
                        }
                        else
                        {
                            sub.IsEnabled = true;
                            add.IsEnabled = true;
                        }
                        box.Text = val + "";
                        m_setDlg.setStateChanged();
                    }
                    else
                    {
                        sub.IsEnabled = false;
                    }
                }
            }
            catch (Exception err)
            {
                Log.SystemErr("", this.GetType().Name, "", "Game target key mousewheel error. " + err.ToString());
            }
        }
        #region advanced function
        //高级设置按键
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the advanced popup if it is closed and moves keyboard focus to the key-capture
            // widget, which must be made focusable first.
            if (!_adv_Settings.IsOpen)
            {
                _adv_Settings.IsOpen = true;
                c_InputWidget.Focusable = true;
                c_InputWidget.Focus();
            }

            // The red-dot flag is added only once, and the settings are saved right away so the
            // hint stays dismissed in later sessions.
            if (!GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("TARGET_ADV_SET_RED_DOT_FLAG"))
            {
                GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Add("TARGET_ADV_SET_RED_DOT_FLAG");
                PART_RedDotTip.Visibility = Visibility.Collapsed;

                GlobalConfigHelper.Instance.Save();
            }
        }

        //模拟滑动开关
        private void PART_SimulateDynamicSwitch_Click(object sender, RoutedEventArgs e)
        {
            // Marks the dialog changed, copies the switch into the model, then shows the ellipse
            // at this widget only when dynamic mode is on.
            m_setDlg.setStateChanged();
            if (_dataModel != null)
                _dataModel.IsDynamicMode = (bool)PART_SimulateDynamicSwitch.IsChecked;
            m_setDlg.SetAppandEllipseVis(_dataModel.IsDynamicMode);
            if (_dataModel.IsDynamicMode)
                m_setDlg.SetAppandEllipseLoc(this);
        }
        /// <summary>
        /// 固定X偏移数值变化响应事件
        /// </summary>
        private void PART_MiddleH_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            // The guards skip updates while controls are still being created, when there is no
            // model, and while the widget is hidden. The last case covers RefreshUIShow
            // assignments on a hidden widget. Otherwise the offset goes into the model and the
            // dialog redraws the middle preview.
            if (null == this.PART_MiddleH)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;

            _dataModel.MiddleHor = this.PART_MiddleH.Value;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.MIDDLE);
            m_setDlg.setStateChanged();
        }
        /// <summary>
        /// 固定X偏移鼠标移动进入事件
        /// </summary>
        private void PART_MiddleH_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the range preview at the middle anchor, dims the settings grid to 0.4 and
            // hides the other widgets so the preview is easy to see.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.MIDDLE);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 固定X偏移鼠标移动离开事件
        /// </summary>
        private void PART_MiddleH_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the preview and restores full opacity on the grid and on the other widgets.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        /// 固定Y偏移数值变化响应事件
        /// </summary>
        private void PART_MiddleV_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            // Same guards and flow as the horizontal offset, storing the vertical offset.
            if (null == this.PART_MiddleV)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.MiddleVer = this.PART_MiddleV.Value;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.MIDDLE);
            m_setDlg.setStateChanged();
        }
        /// <summary>
        /// 固定Y偏移鼠标移动进入事件
        /// </summary>
        private void PART_MiddleV_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the middle preview while the pointer is over the vertical offset control.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.MIDDLE);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 固定Y偏移鼠标移动离开事件
        /// </summary>
        private void PART_MiddleV_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the view when the pointer leaves the vertical offset control.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }
        /// <summary>
        /// 界限区上方数值变化响应事件
        /// </summary>
        private void PART_UpperAnchorPoint_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncates the slider value to an int, so 12.7 is stored as 12, then redraws the
            // upper-anchor preview.
            if (null == this.PART_UpperAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.UpAnchorVal = (int)e.NewValue;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.UP);
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区上方鼠标滚动事件
        /// </summary>
        private void PART_UpperAnchorPoint_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive wheel delta lowers the slider by one and a negative delta raises it, the
            // reverse of the X and Y boxes. Setting Value can also raise the ValueChanged handler,
            // and the model is then written again here.
            if (null == this.PART_UpperAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;

            Slider s = sender as Slider;

            if (s != null)
            {
                if (s != null)
                {
                    if (e.Delta > 0)
                    {
                        if (s.Value > s.Minimum)
                        {
                            s.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (s.Value < s.Maximum)
                        {
                            s.Value += 1;
                        }
                    }
                    _dataModel.UpAnchorVal = (int)s.Value;
                    m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.UP);
                }
            }
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区上方鼠标移动和进入事件
        /// </summary>
        private void PART_UpperAnchorPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            // Previews the upper anchor and dims everything else while the pointer is over it.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.UP);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 界限区上方鼠标移动离开事件
        /// </summary>
        private void PART_UpperAnchorPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the preview and restores opacity.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }
        /// <summary>
        /// 界限区下方数值变化响应事件
        /// </summary>
        private void PART_DownAnchorPoint_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stores the lower anchor as a truncated int and redraws its preview.
            if (null == this.PART_DownAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.DownAnchorVal = (int)e.NewValue;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.DOWN);
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区下方数值鼠标滚动事件
        /// </summary>
        private void PART_DownAnchorPoint_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same inverted wheel stepping as the upper anchor, bounded by the slider's Minimum
            // and Maximum.
            if (null == this.PART_DownAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            Slider s = sender as Slider;
            if (s != null)
            {
                if (s != null)
                {
                    if (e.Delta > 0)
                    {
                        if (s.Value > s.Minimum)
                        {
                            s.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (s.Value < s.Maximum)
                        {
                            s.Value += 1;
                        }
                    }
                    _dataModel.DownAnchorVal = (int)s.Value;
                    m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.DOWN);
                }
            }
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区下方数值鼠标移动和进入事件
        /// </summary>
        private void PART_DownAnchorPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            // Previews the lower anchor and dims everything else.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.DOWN);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 界限区下方数值鼠标移动和离开事件
        /// </summary>
        private void PART_DownAnchorPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the preview and restores opacity.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }
        /// <summary>
        /// 界限区左方数值变化响应事件
        /// </summary>
        private void PART_LeftAnchorPoint_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stores the left anchor as a truncated int and redraws its preview.
            if (null == this.PART_LeftAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.LeftAnchorVal = (int)e.NewValue;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.LEFT);
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区左方数值鼠标滚动事件
        /// </summary>
        private void PART_LeftAnchorPoint_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same inverted, bounded wheel stepping, writing LeftAnchorVal.
            if (null == this.PART_LeftAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            Slider s = sender as Slider;
            if (s != null)
            {
                if (s != null)
                {
                    if (e.Delta > 0)
                    {
                        if (s.Value > s.Minimum)
                        {
                            s.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (s.Value < s.Maximum)
                        {
                            s.Value += 1;
                        }
                    }
                    _dataModel.LeftAnchorVal = (int)s.Value;
                    m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.LEFT);
                }
            }
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区左方鼠标移动进入事件
        /// </summary>
        private void PART_LeftAnchorPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            // Previews the left anchor and dims everything else.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.LEFT);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 界限区左方鼠标移动离开事件
        /// </summary>
        private void PART_LeftAnchorPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the preview and restores opacity.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        /// 界限区右方数值变化响应事件
        /// </summary>
        private void PART_RightAnchorPoint_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stores the right anchor as a truncated int and redraws its preview.
            if (null == this.PART_RightAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.RightAnchorVal = (int)e.NewValue;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.RIGHT);
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区右方鼠标滚动事件
        /// </summary>
        private void PART_RightAnchorPoint_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same inverted, bounded wheel stepping, writing RightAnchorVal.
            if (null == this.PART_RightAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            Slider s = sender as Slider;
            if (s != null)
            {
                if (s != null)
                {
                    if (e.Delta > 0)
                    {
                        if (s.Value > s.Minimum)
                        {
                            s.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (s.Value < s.Maximum)
                        {
                            s.Value += 1;
                        }
                    }
                    _dataModel.RightAnchorVal = (int)s.Value;
                    m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.RIGHT);
                }
            }
            m_setDlg?.setStateChanged();
        }
        /// <summary>
        /// 界限区右方鼠标移动进入事件
        /// </summary>
        private void PART_RightAnchorPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            // Previews the right anchor and dims everything else.
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.RIGHT);
            m_setDlg.SetTargetRandomRangeVis(true, true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
        /// <summary>
        /// 界限区右方鼠标移动离开事件
        /// </summary>
        private void PART_RightAnchorPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the preview and restores opacity.
            m_setDlg.SetTargetRandomRangeVis(false, true);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }


        //清理
        public override void Clear()
        {
            // Clears the base widget first, then the input control if one was created.
            base.Clear();
            this.m_inputCtl?.Clear();
        }
        //刷新mini及模拟滑动ui
        public void RefreshAppandEllipse()
        {
            // Only shows and moves the ellipse when back mode and dynamic mode are both on. It
            // never hides it.
            if (this.c_BackMode.IsChecked.Value && _dataModel.IsDynamicMode)
            {
                m_setDlg.SetAppandEllipseVis(true);
                m_setDlg.SetAppandEllipseLoc(this);
            }
        }

        /// <summary>
        /// The random range is redrawn with AnchorType.NONE, so no single edge is highlighted.
        /// </summary>
        private void PART_RandomRange_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == this.PART_RandomRange)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            _dataModel.AreaModeRandomVal = (int)e.NewValue;
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.NONE);
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// Same inverted, bounded wheel stepping, writing AreaModeRandomVal.
        /// </summary>
        private void PART_RandomRange_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (null == this.PART_RightAnchorPoint)
                return;
            if (_dataModel == null)
                return;
            if (!this.IsVisible)
                return;
            Slider s = sender as Slider;
            if (s != null)
            {
                if (s != null)
                {
                    if (e.Delta > 0)
                    {
                        if (s.Value > s.Minimum)
                        {
                            s.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (s.Value < s.Maximum)
                        {
                            s.Value += 1;
                        }
                    }
                    _dataModel.AreaModeRandomVal = (int)s.Value;
                    m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.NONE);
                }
            }
            m_setDlg?.setStateChanged();
        }

        private void PART_RandomRange_MouseEnter(object sender, MouseEventArgs e)
        {
            m_setDlg.SetTargetRandomRangeLoc(this, _dataModel, AnchorType.NONE);
            // Unlike the offset and anchor handlers, this passes false as the second visibility
            // argument.
            m_setDlg.SetTargetRandomRangeVis(true, false);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }

        private void PART_RandomRange_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the random-range preview with the same false argument and restores opacity.
            m_setDlg.SetTargetRandomRangeVis(false, false);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }
        /// <summary>
        /// Sets every widget in every list of the dialog's StorageImgs fully transparent or fully
        /// opaque. The popup grid's 0.4 dimming is set separately by the callers.
        /// </summary>
        private void ChangeOpacity(bool isHide)
        {

            foreach (List<GameHotKeyGridWidget> item in m_setDlg.StorageImgs.Values)
            {
                foreach (GameHotKeyGridWidget item2 in item)
                {
                    if (isHide)
                    {
                        item2.Opacity = 0;
                    }
                    else
                    {
                        item2.Opacity = 1;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
