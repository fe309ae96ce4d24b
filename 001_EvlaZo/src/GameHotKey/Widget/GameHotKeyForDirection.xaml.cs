/*
 * Edits one four-way direction key in the hotkey editor: it holds four key input controls (top,
 * bottom, left, right) and a GameDirectionData model with the advanced direction settings. A JSON
 * string is turned into the model by CoverJsonData2Model, RefreshUIShow pushes the model into the
 * controls, and the event handlers write each user edit back into the model field by field. Most
 * handlers then tell the owning GameHotKeyDragDlg that there are unsaved changes, and several ask
 * it to draw or hide an on-screen range preview. CoverModelData2Json turns the model back into
 * JSON for saving. ChangeDiectionSize resizes the widget for run or walk modes while keeping its
 * centre in place.
 */
using HandyControl.Controls;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.Helper;
using EvlaZo.PublicComponents;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForDirection.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForDirection : GameHotKeyGridWidget
    {
        /// <summary>
        /// Owning dialog. It is assigned only when the constructor gets a non-null parent, yet most
        /// handlers call it without a null check, so the widget is meant to live inside a dialog.
        /// </summary>
        GameHotKeyDragDlg m_setDlg;
        #region Fields
        /// <summary>
        /// Corner-only drag adorner. It is created hidden, attached to Children on Loaded, and
        /// shown or hidden as the widget's IsVisible changes.
        /// </summary>
        private ArrangementDragUI _canvasArrangementAdornerCustomize = null;
        /// <summary>
        /// Current settings model. CoverJsonData2Model, InitOldData and SetDefualtData replace it
        /// with a new instance, while the handlers below change its fields in place.
        /// </summary>
        private GameDirectionData _dataModel;
        /// <summary>
        /// At most one tip window is kept; ShowTip closes the previous one before it opens another.
        /// </summary>
        private PublicMessageBoxEx _msgWnd = null;
        /// <summary>
        /// Holds "DEFRUN", "DEFWALK" or an empty string to match the checked run/walk checkbox. It
        /// is separate from the model's HandleMode, which stores long press versus click.
        /// </summary>
        public string HandleMode = string.Empty;
        /// <summary>
        /// Base sizes handed to ConvertDirectionSize: the big size is for the default mode and the
        /// small size (next line) is for the run modes.
        /// </summary>
        private int _bigSize = 400;
        private int _smallSize = 200;
        #endregion
        public GameHotKeyForDirection(GameHotKeyDragDlg parent) 
        {
            this.InitializeComponent();
            if (null != parent) {
                m_setDlg = parent;
                // The four input controls exist only when a parent is given. Without one, the
                // get*Text methods would dereference null, and Clear guards them with ?. for that
                // reason.
                m_inputCtlTop = new GameHotKeyInputControl(this, parent, this.c_InputTop);
                m_inputCtlBottom = new GameHotKeyInputControl(this, parent, this.c_InputBottom);
                m_inputCtlLeft = new GameHotKeyInputControl(this, parent, this.c_InputLeft);
                m_inputCtlRight = new GameHotKeyInputControl(this, parent, this.c_InputRight);
            }
            _dataModel = new GameDirectionData();
            // Turns off the input method editor on the two numeric inputs, so key presses reach
            // them as plain characters instead of going through composition.
            InputMethod.SetIsInputMethodEnabled(PART_DelayInput, false); 
            InputMethod.SetIsInputMethodEnabled(PART_TimeInput, false);  
            // The adorner is given the direction toolbox type and the blue colour constant; it
            // stays hidden until IsVisibleChanged reports the widget as visible.
            _canvasArrangementAdornerCustomize = new ArrangementDragUI(this, Direction.CORNERS_ONLY, GameHotkeyConstant.ToolboxType.DIRECTION.ToString(), GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE);
            _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            // Marks mouse presses inside the advanced-settings popup as handled, so they do not
            // bubble up to elements higher in the tree.
            _adv_Settings.MouseDown += (s, e) => e.Handled = true;
            PART_VerLable.Text = AppCenterConstant.getTGVersion();

            // The red dot stays hidden once its flag is in the persisted cache; Button_Click adds
            // that flag the first time the advanced settings are opened.
            if (GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("DIRECTION_ADV_SET_RED_DOT_FLAG"))
            {
                PART_RedDotTip.Visibility = Visibility.Collapsed;
            }
        }

        public GameDirectionData DataModel { get => _dataModel; }

        /// <summary>
        /// 將json資料覆蓋到model(初始化使用)
        /// </summary>
        /// <param name="data"></param>
        public void CoverJsonData2Model(String data) 
        {
            // A null or empty string leaves the current model and the controls as they are, with
            // no refresh.
            if (!String.IsNullOrEmpty(data))
            {
                try
                {
                   // Any exception drops into the fallback. That includes a JSON literal null: it
                   // yields a null model, RefreshUIShow then throws NullReferenceException, and
                   // the fallback rebuilds the defaults.
                   _dataModel = JsonConvert.DeserializeObject<GameDirectionData>(data);
                   RefreshUIShow();
                }
                catch (Exception) // 兼容舊版本資料
                {
                        // Data that cannot be read is replaced by a freshly constructed default
                        // model rather than being partly applied.
                        InitOldData();
                }
            }
        }

        /// <summary>
        /// 取得json資料 回傳
        /// </summary>
        public string CoverModelData2Json() 
        {
            // If the model is null, or serialization produces an empty string, the empty string
            // below is returned; callers never get null.
            if (_dataModel != null) 
            {
               string getData = JsonConvert.SerializeObject(_dataModel);
               if (!String.IsNullOrEmpty(getData)) { return getData; }
            }
            return string.Empty;
        }

        /// <summary>
        /// 舊版本資料 以預設資料重建model
        /// </summary>
        public void InitOldData()
        {
            // Rebuilds the model with its constructor defaults and shows them right away.
            _dataModel = new GameDirectionData();
            RefreshUIShow();
        }

        /// <summary>
        /// 同步DataModel進行UI顯示更新
        /// </summary>
        public void RefreshUIShow() 
        {
            // Copies every model field into its control. Several controls raise ValueChanged from
            // these assignments; those handlers return early while the widget is hidden, so a
            // refresh while hidden does not write back or mark the dialog as changed.
            PART_RadomSlideCB.IsChecked = _dataModel.IsSimulateFinger;
            PART_SimulateDynamicSwitch.IsChecked = _dataModel.IsSimulateDynamic;
            PART_TimeInput.Value = _dataModel.IntervalTimes;
            PART_DelayInput.Value = _dataModel.IntervalDelay;
            PART_BackDelay.Value = _dataModel.BackDelayTime;
            PART_RandomMove.Value = _dataModel.RandomPointRange;
            PART_RandomPress.Value = _dataModel.RandomPressRange;
            // The range slider's start and end are set one at a time, and the two text labels
            // mirror them as plain number strings.
            PART_RandomJitter.ValueStart = _dataModel.RandomJitterStart;
            PART_RandomJitter.ValueEnd = _dataModel.RandomJitterEnd;
            PART_ShowValueStart.Text = _dataModel.RandomJitterStart.ToString();
            PART_ShowValueEnd.Text = _dataModel.RandomJitterEnd.ToString();
            PART_OffsetRange.Value = _dataModel.MoveOffsetRange;
            PART_LeftRightDelay.Value = _dataModel.LeftRightDelay;
            PART_RunFast.Value = _dataModel.WalkFastMove;
            PART_QuietSteps.Value = _dataModel.WalkQuietSteps;
            PART_RandomResetJitter.Value = _dataModel.RandomResetJitter;
            PART_SimulateRandomReset.IsChecked = _dataModel.IsSimulateRandomReset;
            SetRadioButtonChecked();
            PART_StopRuning.IsChecked = _dataModel.IsStopGameRunLock;

            // Estimated time per key is delay times count, and the upper bound adds the diagonal
            // delay. For example, IntervalDelay 20, IntervalTimes 5 and LeftRightDelay 30 show
            // "100~130ms". The same calculation is repeated in the three input handlers below.
            double consumingTimeSum = (_dataModel.IntervalDelay * _dataModel.IntervalTimes);
            double consumingTimeMax = consumingTimeSum + _dataModel.LeftRightDelay;
            PART_ConsumingShow.Text = $"{consumingTimeSum}~{consumingTimeMax}ms";
        }

        private void SetRadioButtonChecked() 
        {
            // Any HandleMode other than CLICK, including one not listed here, selects the
            // long-press radio button.
            switch (_dataModel.HandleMode)
            {
                case HandleModeType.LONG_PRESS:
                    PART_LONG_PRESS.IsChecked = true;
                    break;
                case HandleModeType.CLICK:
                    PART_CLICK.IsChecked = true;
                    break;
                default: PART_LONG_PRESS.IsChecked = true;
                    break;
            }
        }

        private void ShowTip()
        {
            // The old tip window is closed first, so repeated calls never stack windows.
            if (_msgWnd != null)
            {
                _msgWnd.Close();
            }
            // A new window is opened only when the global setting says the direction speed tip
            // should be shown; otherwise only the close above happens.
            if (GlobalSettingValue.getInstance().GetDirectionSpeedIsTip())
            {
                _msgWnd = new PublicMessageBoxEx(m_setDlg, PublicMessageBoxExType.CAN_CLOSE_ON_ACTIVATE);
                _msgWnd.ShowMsgWnd("tg.game.hot.key.dirction.speed.tip");
            }
        }

        /// <summary>
        /// Hidden, not Collapsed, so the settings area keeps its layout space while invisible.
        /// </summary>
        public void reLoadSwitchBtnVisableState(bool isShow)
        {
            if (isShow)
            {
                _setting.Visibility = Visibility.Visible;
            }
            else
            {
                _setting.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Sets only the maximum width and height; minimum sizes are left unchanged.
        /// </summary>
        public void InitMaxMinSize(int maxW, int maxH)
        {
            MaxWidth = maxW;
            MaxHeight = maxH;
        }

        /// <summary>
        /// 恢復套件的預設大小( 方向鍵 不需要)
        /// </summary>
        /// <param name="maxW"></param>
        /// <param name="maxH"></param>
        public void Restore(int maxW, int maxH) 
        {
            // Caps the size, fixes the widget at 150 by 150, then replaces the model with the
            // package preset through SetDefualtData.
            this.InitMaxMinSize(maxW, maxH);
            Width = 150;
            Height = 150;
            SetDefualtData();
        }

        #region EventHandler
        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            // The close button is visible only while the pointer is over the widget; MouseLeave
            // hides it again.
            c_closeBtn.Visibility = Visibility.Visible;
        }

        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Loaded can fire again when the element is re-added to a visual tree, so the Contains
        /// check keeps the adorner from being added twice.
        /// </summary>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_canvasArrangementAdornerCustomize != null)
            {
                if (!this.Children.Contains(_canvasArrangementAdornerCustomize))
                    this.Children.Add(_canvasArrangementAdornerCustomize);
            }
        }

        private void FrameworkElement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The adorner follows the widget's visibility so its corner handles never show for a
            // hidden widget.
            if (IsVisible) {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
            }
            else {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Drives the same _setting panel as reLoadSwitchBtnVisableState, but because this is a
        /// user action it also marks the dialog as changed.
        /// </summary>
        private void c_SwitchButton_Click(object sender, RoutedEventArgs e)
        {
            if (c_SwitchButton.IsChecked == true)
            {
                _setting.Visibility = Visibility.Visible;
            }
            else
            {
                _setting.Visibility = Visibility.Hidden;
            }
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Turns the text into a key code and runs it through the top input control's check; the
        /// other three setters work the same way for their sides.
        /// </summary>
        public void setTopText(string text)
        {
            int code = StringHelper.ParseInt(text);
            checkInputTextTop(c_InputTop, code);
        }

        public void setBottomText(string text)
        {
            int code = StringHelper.ParseInt(text);
            checkInputTextBottom(c_InputBottom, code);
        }

        public void setLeftText(string text)
        {
            int code = StringHelper.ParseInt(text);
            checkInputTextLeft(c_InputLeft, code);
        }

        public void setRightText(string text)
        {
            int code = StringHelper.ParseInt(text);
            checkInputTextRight(c_InputRight, code);
        }

        /// <summary>
        /// Returns the text the input control currently shows, not the raw key code.
        /// </summary>
        public string getTopText()
        {
            return m_inputCtlTop.ShowText;
        }

        public string getBottomText()
        {
            return m_inputCtlBottom.ShowText;
        }

        public string getLeftText()
        {
            return m_inputCtlLeft.ShowText;
        }

        public string getRightText()
        {
            return m_inputCtlRight.ShowText;
        }

        /// <summary>
        /// Each checkInputText* method forwards to the input control for its own side, so a key
        /// code always goes to the control that matches its direction.
        /// </summary>
        public void checkInputTextTop(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlTop.keyInputCheck(inputWidget, keycode);
        }

        public void checkInputTextBottom(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlBottom.keyInputCheck(inputWidget, keycode);
        }

        public void checkInputTextLeft(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlLeft.keyInputCheck(inputWidget, keycode);
        }

        public void checkInputTextRight(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_inputCtlRight.keyInputCheck(inputWidget, keycode);
        }

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            // Asks the dialog to remove this widget, then marks the press as handled so it does
            // not travel further up the tree.
            m_setDlg.removeWidget(this);
            e.Handled = true;
        }

        // 高級設置
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the advanced-settings popup if it is closed; a second click does not close it.
            if (!_adv_Settings.IsOpen)
            {
                _adv_Settings.IsOpen = true;
            }
            // WPF's Focus fails on an element that is not focusable, so Focusable is switched on
            // before the call.
            Focusable = true;
            this.Focus();

            // The first time the popup opens, the flag is added, the dot is hidden and the config
            // is saved, so later widgets start without the dot (see the constructor).
            if (!GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("DIRECTION_ADV_SET_RED_DOT_FLAG"))
            {
                GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Add("DIRECTION_ADV_SET_RED_DOT_FLAG");
                PART_RedDotTip.Visibility = Visibility.Collapsed;
                GlobalConfigHelper.Instance.Save();
            }
        }
        
        /// <summary>
        /// Sets the checkboxes and RunType from a mode string without marking the dialog as
        /// changed. Any value other than "DEFRUN" or "DEFWALK" clears both boxes and sets RunType
        /// to NONE.
        /// </summary>
        public void InitRunOrWalkCheckBox(String mode) 
        {
            HandleMode = mode;
            switch (mode)
            {
                case "DEFRUN":
                    _def_run.IsChecked = true; _def_walk.IsChecked = false;
                    _dataModel.RunType = DirectionRunType.RUN;
                    break;
                case "DEFWALK":
                    _def_run.IsChecked = false; _def_walk.IsChecked = true;
                    _dataModel.RunType = DirectionRunType.WALK;
                    break;
                default:
                    _def_run.IsChecked = false; _def_walk.IsChecked = false;
                    _dataModel.RunType = DirectionRunType.NONE;
                    break;
            }
        }

        /// <summary>
        /// The clicked checkbox's Tag names its mode. Clearing the opposite box keeps at most one
        /// of run or walk checked.
        /// </summary>
        private void RunOrWalkCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox btn = sender as CheckBox;
                string tabFlag = btn.Tag.ToString();
                switch (tabFlag) {
                    case "DEFRUN": _def_walk.IsChecked = false;
                        _dataModel.RunType = DirectionRunType.RUN;
                        break;
                    case "DEFWALK": _def_run.IsChecked = false;
                        _dataModel.RunType = DirectionRunType.WALK;
                        break;
                }
                // HandleMode follows the clicked box: its tag when it is checked, and empty when
                // it is unchecked.
                if (btn.IsChecked == true) {
                    HandleMode = tabFlag;
                }
                else {
                    HandleMode = string.Empty;
                }
                m_setDlg.setStateChanged();
            }
        }

        // 自定高級 '快速，輕聲' 模式
        private void CustomRunOrWalk_Click(object sender, RoutedEventArgs e)
        {
            // Non-VIP users are stopped here, and the popup stays open because the close at the
            // end is never reached.
            if (sender is Button)
            {
                // verify
                if (!AppCenterConstant.checkIsVip(m_setDlg)) { return;}
                Button btn = sender as Button;
                string tabFlag = btn.Tag.ToString();
                switch (tabFlag)
                {
                    // The dialog decides whether a custom run macro can still be added; if so, a
                    // key labelled with the localized run command plus " 5" is placed on the panel
                    // for this widget.
                    case "CUSRUN":
                        // 控制與走路 = 方向鍵設置區
                        bool canAddRunMacro = m_setDlg.CanAddDirectionRockModeCustomRunOrWalkMacroKey("CUSRUN");
                        if (canAddRunMacro)
                            m_setDlg.AddDirectionRockModeCustomRunOrWalkMacroKeyOnSetPanel(this, $"{CommonHelper.GetLanguageStr("tg.hotkey.setting.macro.command.directionrun")} 5");
                        break;
                    case "CUSWALK":
                        bool canAddWalkMacro = m_setDlg.CanAddDirectionRockModeCustomRunOrWalkMacroKey("CUSWALK");
                        if (canAddWalkMacro)
                            m_setDlg.AddDirectionRockModeCustomRunOrWalkMacroKeyOnSetPanel(this, $"{CommonHelper.GetLanguageStr("tg.hotkey.setting.macro.command.directionwalk")} 5");
                        break;
                }

                // The popup closes after any button click by a VIP user, whether or not a macro
                // was added and even for an unknown tag.
                _adv_Settings.IsOpen = false;
            }
        }

        /// <summary>
        /// Records the centre before resizing and moves the widget back onto it afterwards, so it
        /// grows or shrinks around the same point on the canvas.
        /// </summary>
        public void ChangeDiectionSize(String tagFlag)
        {
            try 
            {            
                // 取得中心坐標
                double centerX = Canvas.GetLeft(this) + (this.Width / 2);
                double centerY = Canvas.GetTop(this) + (this.Height / 2);
                // 手機環境寬高
                int mobileWidth = m_setDlg.StorageFilePanelWidth;
                // The stored panel size is the fallback; the live screen size from the game
                // control mode replaces it when the main form and its game control mode are both
                // available.
                int mobileHeight = m_setDlg.StorageFilePanelHeight;
                // 主UI 是否為空 以及 插件是否為空
                if (m_setDlg.getMainForm() != null && m_setDlg.getMainForm().getGameControlMode() != null) 
                {
                    mobileWidth = m_setDlg.getMainForm().getGameControlMode().ScreenInfoHandleTools.ScreenW;
                    mobileHeight = m_setDlg.getMainForm().getGameControlMode().ScreenInfoHandleTools.ScreenH;
                }
                // 模擬環境寬高
                int panelWidth = (int)m_setDlg.HotKeySetPanel.Width;
                int panelHeight = (int)m_setDlg.HotKeySetPanel.Height;

                switch (tagFlag)
                {
                    case "DEFRUN":
                    case "CUSRUN":
                        int size = this.ConvertDirectionSize(mobileWidth, panelWidth, _smallSize);
                        int sizeHeight = this.ConvertDirectionSize(mobileHeight, panelHeight, _smallSize);
                        // Run modes are square. The height result is used only for the lower
                        // limit: if either size is under 100, the side becomes 100. For example, a
                        // 1280-wide screen on a 480-wide panel gives ratio 2.7 and 200 / 2.7 ≈ 74,
                        // which becomes 100.
                        if (size < 100 || sizeHeight < 100)
                            size = 100;
                        this.Width = size; this.Height = size;
                        break;
                    default:
                        // The default mode scales width and height separately from the big size,
                        // so it can end up non-square when the two axes have different ratios.
                        this.Width = this.ConvertDirectionSize(mobileWidth, panelWidth, _bigSize);
                        this.Height = this.ConvertDirectionSize(mobileHeight, panelHeight, _bigSize);
                        break;
                }

                // The new top-left corner is the saved centre minus half the new size, truncated
                // to whole pixels.
                double moveX = centerX - Width / 2;
                double moveY = centerY - Height / 2;
                Canvas.SetLeft(this, (int)moveX);
                Canvas.SetTop(this, (int)moveY);
            }
            catch (Exception exc) 
            {
                // A failure is logged and not rethrown. It can leave the size changed but the
                // position not yet moved. One source is a device-to-panel ratio that rounds to
                // 0.0, which makes the decimal division throw DivideByZeroException.
                Log.SystemErr("", this.GetType().Name, "", $"Direction Run&Walk Change Size Err. {exc.Message}");
            }
        }

        /// <summary>
        /// Scales a base size by the device-to-panel ratio. If mobileSize is 0, the base value is
        /// returned unchanged.
        /// </summary>
        private int ConvertDirectionSize(int mobileSize, int panelSize, int value)
        {
            int valueChange = value;
            if (mobileSize != 0)   // 防除0
            {
                // 計算方式[ x / (手機寬/模組寬) ]
                decimal x1 = Convert.ToDecimal(mobileSize);
                decimal x2 = Convert.ToDecimal(panelSize);
                // The ratio is rounded to one decimal place, with decimal Math.Round's default
                // round-half-to-even. For example, 1600 / 900 = 1.777… becomes 1.8.
                decimal x3 = Math.Round((decimal)x1 / x2, 1);  // 手機寬/模組寬 => 與當前編輯區寬高比例
                decimal x4 = Convert.ToDecimal(value);
                // Continuing the example: 400 / 1.8 = 222.2…, which rounds to 222. With a 1920
                // screen on a 960 panel the ratio is 2.0, giving 200 for the big size and 100 for
                // the small size.
                valueChange = (int)Math.Round((decimal)x4 / x3);        // 方向鍵套件大小 / 比例 => 縮放後方向鍵套件大小
            }
            return valueChange;
        }

        private void _tabcontrol_for_runwalk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse on the run/walk tab area counts as an edit, even if nothing in
            // the model changed.
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// 模組化與真人雙指動態滑動
        /// </summary>
        private void PART_RadomSlideCB_Click(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
            // If the switch is now on, SetDefualtData replaces the whole model, so the value
            // stored here is overwritten by the preset's own flag.
            if (_dataModel != null) _dataModel.IsSimulateFinger = PART_RadomSlideCB.IsChecked.Value;
            if (PART_RadomSlideCB.IsChecked.Value) {
                SetDefualtData();
            }
        }

        /// <summary>
        /// 依據當前模擬器執行的包名設置 模擬效能與實際體驗 的優化參數
        /// </summary>
        private void SetDefualtData() 
        {
            // The package preset replaces the whole model and sets the dialog's random threshold.
            _dataModel = GameDirectionData.ForPackage(m_setDlg.getMainForm().getGameControlMode().getCurrentAppObject().getPackName(), out int randomThreshold);
            // The refresh has to follow the model swap so the controls show the preset; the
            // preset's threshold then goes to the dialog's slider.
            RefreshUIShow();
            m_setDlg.GAME_CONTROL_RANDOM_THRESHOLD.Value = randomThreshold;
        }

        private void PART_SimulateDynamicSwitch_Click(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
            // The dialog is marked as changed before the model is updated; both happen on every
            // click.
            if (_dataModel != null) _dataModel.IsSimulateDynamic = PART_SimulateDynamicSwitch.IsChecked.Value;
        }
        #endregion
        // 插件存檔狀態
        public void HotKeySaveStateChanged(bool isChanged) {
            // Lets code outside the widget set the dialog's saved or unsaved state directly.
            if(isChanged) m_setDlg.setStateChanged(); else m_setDlg.setStateNoChanged();
        }
        public override void Clear()
        {
            // The base widget is cleared first, then each input control that exists; they are null
            // when the widget was built without a parent.
            base.Clear();
            m_inputCtlTop?.Clear();
            m_inputCtlBottom?.Clear();
            m_inputCtlLeft?.Clear();
            m_inputCtlRight?.Clear();
        }

        #region 方向鍵高並設定事件
        /// <summary>
        /// 耗時顯示 單支每項總耗時 = 間隔時間 x 執行次數 = 費時
        /// </summary>
        private void PART_TimeInput_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            // These handlers can fire while InitializeComponent is still assigning named parts, so
            // each part is null-checked. Changes that arrive while the widget is hidden, such as
            // during a refresh, are ignored.
            if (PART_ConsumingShow == null) return;
            if (PART_DelayInput == null) return;
            if (PART_TimeInput == null) return;
            if (!this.IsVisible) return; 

            // e.Info carries the input's new value; the total is recalculated from the updated
            // model, not from the controls.
            _dataModel.IntervalTimes = e.Info;
            double consumingTimeSum = (_dataModel.IntervalDelay * _dataModel.IntervalTimes);
            double consumingTimeMax = consumingTimeSum + _dataModel.LeftRightDelay;
            PART_ConsumingShow.Text = $"{consumingTimeSum}~{consumingTimeMax}ms";
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// 耗時顯示 單支每項總耗時 = 間隔時間 x 執行次數 = 費時
        /// </summary>
        private void PART_DelayInput_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            if (PART_ConsumingShow == null) return;
            if (PART_DelayInput == null) return;
            if (PART_TimeInput == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Same as the count handler, except this one also checks that the model exists first.
            _dataModel.IntervalDelay = e.Info;
            double consumingTimeSum = (_dataModel.IntervalDelay * _dataModel.IntervalTimes);
            double consumingTimeMax = consumingTimeSum + _dataModel.LeftRightDelay;
            PART_ConsumingShow.Text = $"{consumingTimeSum}~{consumingTimeMax}ms";
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// 斜方向角退回 設置耗費時間
        /// </summary>
        private void PART_BackDelay_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            if (PART_BackDelay == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Reads the control's Value rather than the event argument and truncates it to a whole
            // number of milliseconds.
            _dataModel.BackDelayTime = (int)PART_BackDelay.Value;
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置的亂數 ==> 亂數半徑
        /// </summary>
        private void Advance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_RandomMove == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Stores the radius as a whole number and moves the dialog's preview circle to match.
            _dataModel.RandomPointRange = (int)e.NewValue;
            m_setDlg.SetDirectionMoveRangeLoc(this, _dataModel.RandomPointRange);
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置的亂數 ==> 滾輪事件
        /// </summary>
        private void Advance_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (PART_RandomMove == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    // Wheel up (positive delta) lowers the value by one step and wheel down raises
                    // it. Each step happens only while there is room below or above, and the
                    // slider clamps any result to its minimum and maximum.
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 1;
                        }
                    }
                    // The model is re-read from the slider after the step, and the preview
                    // follows.
                    _dataModel.RandomPointRange = (int)value.Value;
                    m_setDlg.SetDirectionMoveRangeLoc(this, _dataModel.RandomPointRange);
                }
            }
            // The dialog is marked as changed even when the sender is not a Slider or no step was
            // taken.
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置的亂數 ==> 長短按隨機
        /// </summary>
        private void Advance_Press_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_RandomPress == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Same pattern as the radius handler, for the press-duration range preview.
            _dataModel.RandomPressRange = (int)e.NewValue;
            m_setDlg.SetDirectionPressRangeLoc(this, _dataModel.RandomPressRange);
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置的亂數 ==> 長短按隨機 滾輪事件
        /// </summary>
        private void Advance_Press_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel handling matches the radius slider, with steps of one; the model and the press
            // preview are updated afterwards.
            if (PART_RandomPress == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 1;
                        }
                    }
                    _dataModel.RandomPressRange = (int)value.Value;
                    m_setDlg.SetDirectionPressRangeLoc(this, _dataModel.RandomPressRange);
                }
            }
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置的亂數 ==> 拖曳遊標時間延遲 (看人手速)
        /// </summary>
        private void Advance_Jitter_ValueChanged(object sender, RoutedPropertyChangedEventArgs<HandyControl.Data.DoubleRange> e)
        {
            if (PART_RandomJitter == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Both ends are truncated toward zero to one decimal (1.27 becomes 1.2) and written
            // back, so the slider thumbs and labels snap to the stored values.
            _dataModel.RandomJitterStart = Math.Truncate(e.NewValue.Start * 10) / 10d;
            _dataModel.RandomJitterEnd = Math.Truncate(e.NewValue.End * 10) / 10d;

            PART_RandomJitter.ValueStart = _dataModel.RandomJitterStart;
            PART_RandomJitter.ValueEnd = _dataModel.RandomJitterEnd;

            PART_ShowValueStart.Text = _dataModel.RandomJitterStart.ToString();
            PART_ShowValueEnd.Text = _dataModel.RandomJitterEnd.ToString();
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 長短按 滑鼠移入
        /// </summary>
        private void PART_RandomPress_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering places and shows the press preview, dims the popup to 0.4 and hides the
            // other widgets' images so the preview can be seen; MouseLeave undoes all three.
            m_setDlg.SetDirectionPressRangeLoc(this, _dataModel.RandomPressRange);
            m_setDlg.SetDirectionPressRangeVis(true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }

        /// <summary>
        /// 長短按 滑鼠移出
        /// </summary>
        private void PART_RandomPress_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg.SetDirectionPressRangeVis(false);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        /// 亂數半徑 滑鼠移入
        /// </summary>
        private void PART_RandomMove_MouseEnter(object sender, MouseEventArgs e)
        {
            // Same hover behaviour as the press slider, using the radius preview instead.
            m_setDlg.SetDirectionMoveRangeLoc(this, _dataModel.RandomPointRange);
            m_setDlg.SetDirectionMoveRangeVis(true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }
   
        /// <summary>
        ///  亂數半徑 滑鼠移出
        /// </summary>
        private void PART_RandomMove_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg.SetDirectionMoveRangeVis(false);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        /// 套件透明度調整(當進入設置區域 或 其他滑鼠進入區域隱藏的套件)
        /// </summary>
        private void ChangeOpacity(bool isHide)
        {
            // Goes through every image list the dialog stores and sets each image fully
            // transparent or fully opaque. On leave, every image is set back to opaque, whatever
            // its earlier opacity was.
            foreach (var list in m_setDlg.StorageImgs.Values)
            {
                foreach (var item in list)
                {
                    if (isHide)
                    {
                        item.Opacity = 0;
                    }
                    else
                    {
                        item.Opacity = 1;
                    }
                }
            }
        }

        /// <summary>
        /// 模擬配置 角度偏移值 
        /// </summary>
        private void PART_OffsetRange_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_OffsetRange == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Takes the new value as it is, without the one-decimal truncation the wheel handler
            // applies.
            _dataModel.MoveOffsetRange = e.NewValue;
            PART_OffsetRange.Value = _dataModel.MoveOffsetRange;
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬配置 角度偏移值 滾輪事件
        /// </summary>
        private void PART_OffsetRange_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (PART_OffsetRange == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    // This slider steps by 0.1 per wheel notch instead of 1.
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 0.1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 0.1;
                        }
                    }
                    // The stored value is truncated toward zero to one decimal, so 1.25 is stored
                    // as 1.2. The slider keeps its own unrounded value, and the preview is not
                    // updated here.
                    _dataModel.MoveOffsetRange = Math.Truncate(value.Value * 10) / 10; ;
                }
            }
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 斜方向角退回 設置耗費時間
        /// </summary>
        private void PART_LeftRightDelay_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            if (PART_LeftRightDelay == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // The diagonal delay is the upper-bound term in the time estimate, so the displayed
            // range is recalculated here as well.
            _dataModel.LeftRightDelay = e.Info;
            double consumingTimeSum = (_dataModel.IntervalDelay * _dataModel.IntervalTimes);
            double consumingTimeMax = consumingTimeSum + _dataModel.LeftRightDelay;
            PART_ConsumingShow.Text = $"{consumingTimeSum}~{consumingTimeMax}ms";
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 輕聲快速 快速步子數值
        /// </summary>
        private void PART_RunFast_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_RunFast == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // The fast-step and quiet-step sliders share one walk-range preview on the dialog, so
            // whichever was changed last sets it.
            _dataModel.WalkFastMove = e.NewValue;
            m_setDlg.SetWalkRangerRange(this, _dataModel.WalkFastMove);
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 輕聲快速 快速步子數值 滾輪事件
        /// </summary>
        private void PART_RunFast_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (PART_RunFast == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Same wheel stepping as the other whole-number sliders, with the shared walk preview
            // updated afterwards.
            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 1;
                        }
                    }
                    _dataModel.WalkFastMove = value.Value;
                    m_setDlg.SetWalkRangerRange(this, _dataModel.WalkFastMove);
                }
            }
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 快速 滑鼠移入
        /// </summary>
        private void PART_RunFast_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover shows the shared walk preview at the fast-step value; the quiet-step hover
            // below shows it at the quiet value.
            m_setDlg.SetWalkRangerRange(this, _dataModel.WalkFastMove);
            m_setDlg.SetWalkRangerRangeVis(true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }

        /// <summary>
        /// 快速 滑鼠移出
        /// </summary>
        private void PART_RunFast_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg.SetWalkRangerRangeVis(false);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        /// 輕聲快速 輕聲步子數值
        /// </summary>
        private void PART_QuietSteps_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_QuietSteps == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Stores the quiet-step value as given and moves the shared walk preview to it.
            _dataModel.WalkQuietSteps = e.NewValue;
            m_setDlg.SetWalkRangerRange(this,_dataModel.WalkQuietSteps);
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 輕聲快速 輕聲步子數值 滾輪事件
        /// </summary>
        private void PART_QuietSteps_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (PART_QuietSteps == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // Same wheel stepping as the fast-step slider, with one-unit steps.
            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 1;
                        }
                    }
                    _dataModel.WalkQuietSteps = value.Value;
                    m_setDlg.SetWalkRangerRange(this, _dataModel.WalkQuietSteps);
                }
            }
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 輕聲 滑鼠移入
        /// </summary>
        private void PART_QuietSteps_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering shows the walk preview at the quiet-step value; leaving hides it and
            // restores the opacities.
            m_setDlg.SetWalkRangerRange(this, _dataModel.WalkQuietSteps);
            m_setDlg.SetWalkRangerRangeVis(true);
            _adv_SettingsGrid.Opacity = 0.4;
            ChangeOpacity(true);
        }

        /// <summary>
        /// 輕聲 滑鼠移出
        /// </summary>
        private void PART_QuietSteps_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg.SetWalkRangerRangeVis(false);
            _adv_SettingsGrid.Opacity = 1;
            ChangeOpacity(false);
        }

        /// <summary>
        ///  模擬隨機重置 開關
        /// </summary>
        private void PART_SimulateRandomReset_Click(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
            // The dialog is marked as changed before the flag is copied from the switch.
            if (_dataModel != null) _dataModel.IsSimulateRandomReset = PART_SimulateRandomReset.IsChecked.Value;
        }

        private void PART_RandomResetJitter_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PART_RandomResetJitter == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            // The value from the slider is truncated to a whole number; the wheel handler below
            // stores the slider value without truncating it.
            _dataModel.RandomResetJitter = (int)e.NewValue;
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// 模擬重置半徑 =>滾輪事件
        /// </summary>
        private void PART_RandomResetJitter_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (PART_RandomResetJitter == null) return;
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            if (sender is Slider)
            {
                Slider value = sender as Slider;
                if (value != null)
                {
                    // Same bounded one-step wheel change as the other sliders, but no preview is
                    // shown for this value.
                    if (e.Delta > 0)
                    {
                        if (value.Value > value.Minimum)
                        {
                            value.Value -= 1;
                        }
                    }
                    else if (e.Delta < 0)
                    {
                        if (value.Value < value.Maximum)
                        {
                            value.Value += 1;
                        }
                    }
                    _dataModel.RandomResetJitter = (double)value.Value;
                }
            }
            m_setDlg?.setStateChanged();
        }
        
        /// <summary>
        /// 真實起跑
        /// 省電模式
        /// 按下事件來區分游標模式LongPress Cilck
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored while hidden, so SetRadioButtonChecked during a refresh in that state does
            // not write back. A tag other than LONG_PRESS or CLICK leaves the mode unchanged but
            // still marks the dialog as changed.
            if (_dataModel == null) return;
            if (!this.IsVisible) return;

            if (sender is RadioButton)
            {
                RadioButton btn = sender as RadioButton;
                string tapMode = btn.Tag.ToString();
                switch (tapMode)
                {
                    case "LONG_PRESS":
                        _dataModel.HandleMode = HandleModeType.LONG_PRESS;
                        break;
                    case "CLICK":
                        _dataModel.HandleMode = HandleModeType.CLICK;
                        break;
                }
                m_setDlg?.setStateChanged();
            }
        }

        private void PART_StopRuning_Click(object sender, RoutedEventArgs e)
        {
            // As with the other switches, the dialog is marked as changed first and the model's
            // flag is then copied from the checkbox.
            m_setDlg.setStateChanged();
            if (_dataModel != null) _dataModel.IsStopGameRunLock = PART_StopRuning.IsChecked.Value;
        } 
        #endregion
    }
}
