/*
 * Provides a hover-framed grid widget that configures left-mouse behaviour inside a
 * GameHotKeyDragDlg: a hotkey box, a casting-mode combo box, a cast-range slider, casting option
 * check boxes, a click-speed stepper and an advanced popup with two sliders. Most edits call the
 * parent dialog's setStateChanged. The advanced sliders also write their values into the dialog's
 * global properties and its OptionalSets dictionary. m_speedValue shadows the speed text box so
 * the plus and minus buttons can be enabled or disabled at the range limits.
 */
using EvlaZo.GameHotKey.Widget.WidgetControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using System.Text.RegularExpressions;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForLeftMouseController.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForLeftMouseController : GameHotKeyGridWidget
    {
        /// <summary>
        /// White one-pixel frame built in code; it stays collapsed until the mouse enters the
        /// widget.
        /// </summary>
        private System.Windows.Controls.Border m_br;
        /// <summary>
        /// Parent dialog; stays null when the constructor receives null, and then
        /// m_lockLeftMouseSwitch is also left unset.
        /// </summary>
        private GameHotKeyDragDlg m_setDlg;
        /// <summary>
        /// Last committed click speed; it is compared with the min and max constants to enable or
        /// disable the stepper buttons.
        /// </summary>
        private int m_speedValue = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED;
        /// <summary>
        /// When false, ComboBox_SelectionChanged neither updates visibility nor marks the dialog
        /// changed, so callers can set the selection in code without side effects.
        /// </summary>
        public bool m_selectChangeFlag = true;

        /// <summary>
        /// 输入操作工具类
        /// </summary>
        private GameHotKeyInputControl m_lockLeftMouseSwitch;

        /// <summary>
        /// Builds the XAML content, the hover frame and the hotkey input helper; the helper needs a
        /// non-null parent.
        /// </summary>
        public GameHotKeyForLeftMouseController(GameHotKeyDragDlg parent)
        {
            // Must run first, because every named control used below and in the handlers is
            // created here.
            this.InitializeComponent();

            //不开启输入法
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(_lockLeftMouseSwitch, false);
            // The frame is added after the XAML content, so with default z-order it is drawn on
            // top of it.
            m_br = new System.Windows.Controls.Border();
            // Only the size at construction time; the mouse-enter handler copies the size again
            // before showing the frame.
            m_br.Width = Width;
            m_br.Height = Height;
            m_br.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            m_br.BorderThickness = new System.Windows.Thickness(1.0);
            m_br.Visibility = Visibility.Collapsed;
            this.Children.Add(m_br);

            if (null != parent)
            {
                m_setDlg = parent;
                // The helper is bound to this widget, the dialog and the _lockLeftMouseSwitch box;
                // key checks and display text go through it.
                m_lockLeftMouseSwitch = new GameHotKeyInputControl(this, parent, this._lockLeftMouseSwitch);
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds the slider's double to the nearest integer, with ties going to
        /// the even one: 2.5 becomes 2 and 3.5 becomes 4. The other integer slider properties
        /// behave the same way.
        /// </summary>
        public int SliderValSpeed
        {
            get
            {
                return Convert.ToInt32(this._speedSlider.Value);
            }
            set
            {
                this._speedSlider.Value = value;
            }
        }

        public int MouseCorrectionSpeedSlider{
            get
            {
                return Convert.ToInt32(this._mouseCorrectionSpeedSlider.Value);
            }
            set
            {
                this._mouseCorrectionSpeedSlider.Value = value;
            }
        }

        /// <summary>
        /// Parses the stored text as a key code, passing 0 as the fallback, then validates it
        /// against this widget's own hotkey box.
        /// </summary>
        public void setInputText(string text)
        {
            int key = StringHelper.ParseInt(text, 0);
            this.checkInputText(_lockLeftMouseSwitch, key);
        }

        /// <summary>
        /// Returns the helper's display text, not the numeric key code that setInputText accepts.
        /// </summary>
        public string getInputText()
        {
            return m_lockLeftMouseSwitch.ShowText;
        }

        public void checkInputText(PublicWidget.PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_lockLeftMouseSwitch.keyInputCheck(inputWidget, keycode);
        }

        //施法范围值
        public int CastRange
        {
            get
            {
                return Convert.ToInt32(this.c_CastRangeSlider.Value);
            }
            set
            {
                this.c_CastRangeSlider.Value = value;
            }
        }

        /// <summary>
        /// These flag properties cast the nullable IsChecked straight to bool, so they assume
        /// two-state check boxes.
        /// </summary>
        public bool FastCasting
        {
            get
            {
                return (bool)c_FastCasting.IsChecked;
            }
            set
            {
                this.c_FastCasting.IsChecked = value;
            }
        }

        public bool CastStopMove
        {
            get
            {
                return (bool)c_CastStopMove.IsChecked;
            }
            set
            {
                this.c_CastStopMove.IsChecked = value;
            }
        }

        public bool ReverseCasting
        {
            get
            {
                return (bool)c_ReverseCasting.IsChecked;
            }
            set
            {
                this.c_ReverseCasting.IsChecked = value;
            }
        }

        public bool CastControlDirection
        {
            get
            {
                return (bool)c_CastControlDirection.IsChecked;
            }
            set
            {
                this.c_CastControlDirection.IsChecked = value;
            }
        }

        public bool AttackContrlDirection
        {
            get
            {
                return (bool)c_AttackContrlDirection.IsChecked;
            }
            set
            {
                this.c_AttackContrlDirection.IsChecked = value;
            }
        }

        /// <summary>
        /// Setting this property does not raise Click, so code restoring saved state must call
        /// ChangeUIVisable itself to match the option visibility.
        /// </summary>
        public bool NormolPressed
        {
            get
            {
                return (bool)c_normolClick.IsChecked;
            }
            set
            {
                this.c_normolClick.IsChecked = value;
            }
        }

        /// <summary>
        /// 鼠标移入显示外框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            // The size is refreshed on every hover so the frame follows any resize since
            // construction.
            m_br.Width = this.Width;
            m_br.Height = this.Height;
            Canvas.SetLeft(m_br, 0);
            Canvas.SetTop(m_br, 0);
            m_br.Visibility = Visibility.Visible;
            c_closeBtn.Visibility = Visibility.Visible;
            // Only smart casting (index 2) shows the range circle on the dialog, sized from
            // getCastingRangeRealValue and placed relative to this widget.
            if(_selCombox.SelectedIndex == 2)
            {
                m_setDlg.SmartCastRange = getCastingRangeRealValue();
                m_setDlg.setSmartCastRangeLocaton(this);
                m_setDlg.c_SmartCastRange.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 鼠标离开隐藏外框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            // The dialog's range circle is hidden whatever the current mode is.
            m_br.Visibility = Visibility.Collapsed;
            c_closeBtn.Visibility = Visibility.Collapsed;
            m_setDlg.c_SmartCastRange.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 点击关闭按钮移除模块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            // The dialog owns the widget list, so removal is delegated to it.
            m_setDlg.removeWidget(this);
        }

        /// <summary>
        /// 施法范围值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_CastRangeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider can fire ValueChanged while InitializeComponent applies its XAML value,
            // before m_setDlg is assigned; the null check covers that case.
            if (null != m_setDlg && null != m_setDlg.c_SmartCastRange)
            {
                int value = Convert.ToInt32(this.c_CastRangeSlider.Value);
                // The range circle updates live while dragging; the change is marked only in
                // c_CastRangeSlider_DragCompleted.
                m_setDlg.SmartCastRange = getCastingRangeRealValue();
                m_setDlg.setSmartCastRangeLocaton(this);
            }
        }

        /// <summary>
        /// 获取施法范围的真实值
        /// </summary>
        /// <returns></returns>
        public int getCastingRangeRealValue()
        {
            // Falls back to the default scale constant when the slider or the dialog is missing.
            int realValue = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_DEFAULT;
            if(null != c_CastRangeSlider && null != m_setDlg)
            {
                // Each slider step adds 50 to a base of 100: step 1 gives 100 and step 3 gives 100
                // + 50 × 2 = 200.
                realValue = 100 + 50 * (Convert.ToInt32(c_CastRangeSlider.Value) - 1);
            }
            return realValue;
        }

        /// <summary>
        /// Marks the dialog changed once per drag instead of on every tick.
        /// </summary>
        private void c_CastRangeSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_setBtn_Click(object sender, RoutedEventArgs e)
        {
            if(null != m_setDlg)
            {
                // Assigning the dialog's current globals raises the sliders' ValueChanged
                // handlers, which write the same values back and copy them into OptionalSets.
                this._mouseCorrectionSpeedSlider.Value = m_setDlg.MouseCorrectionGlobalVal;
                this._controlCenterPosSlider.Value = m_setDlg.MobaControlCenterVerticalPointOffset;
            }

            // Opens the advanced settings popup.
            this._adv_Settings.IsOpen = true;
        }

        /// <summary>
        /// As with the range slider, a speed change is marked only when the drag ends.
        /// </summary>
        private void _speedSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// While the pointer is over this panel, the dialog shows its centre-point grid so the
        /// offset can be seen.
        /// </summary>
        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (null != m_setDlg)
            {
                m_setDlg.CenterPointGridShowOrHide(true);
            }
        }

        /// <summary>
        /// Hides the centre-point grid again when the pointer leaves the panel.
        /// </summary>
        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (null != m_setDlg)
            {
                m_setDlg.CenterPointGridShowOrHide(false);
            }
        }

        private void _controlCenterPosSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(null != m_setDlg)
            {
                // The offset is global to the dialog, not per widget, so every widget reading
                // MobaControlCenterVerticalPointOffset sees this value.
                m_setDlg.MobaControlCenterVerticalPointOffset = Convert.ToInt32(_controlCenterPosSlider.Value);
                SaveControlCenterPosOffset();
            }
        }

        /// <summary>
        /// Inserts or overwrites the offset under its constant key; if OptionalSets is null,
        /// nothing is stored. Callers make sure m_setDlg is not null.
        /// </summary>
        private void SaveControlCenterPosOffset(){
            if (m_setDlg.OptionalSets != null)
            {
                if (m_setDlg.OptionalSets.ContainsKey(GameHotkeyConstant.GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS))
                {
                    m_setDlg.OptionalSets[GameHotkeyConstant.GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS] = Convert.ToInt32(_controlCenterPosSlider.Value);
                }
                else
                {
                    m_setDlg.OptionalSets.Add(GameHotkeyConstant.GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS, Convert.ToInt32(_controlCenterPosSlider.Value));
                }
            }

        }

        /// <summary>
        /// Saves again and marks the dialog changed when the drag ends.
        /// </summary>
        private void _controlCenterPosSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (null != m_setDlg)
            {
                SaveControlCenterPosOffset();
                m_setDlg.setStateChanged();
            }
        }

        /// <summary>
        /// Same pattern as the centre offset: updates the dialog's global mouse-correction value
        /// live and mirrors it into OptionalSets.
        /// </summary>
        private void _mouseCorrectionSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if(null != m_setDlg)
            {
                m_setDlg.MouseCorrectionGlobalVal = Convert.ToInt32(_mouseCorrectionSpeedSlider.Value);
                SaveMouseCorrectionSpeed();
            }
        }

        /// <summary>
        /// Inserts or overwrites the correction value under its constant key, and stores nothing
        /// when OptionalSets is null.
        /// </summary>
        private void SaveMouseCorrectionSpeed(){
            
            if (m_setDlg.OptionalSets != null)
            {
                if (m_setDlg.OptionalSets.ContainsKey(GameHotkeyConstant.GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS))
                {
                    m_setDlg.OptionalSets[GameHotkeyConstant.GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS] = Convert.ToInt32(_mouseCorrectionSpeedSlider.Value);
                }
                else
                {
                    m_setDlg.OptionalSets.Add(GameHotkeyConstant.GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS, Convert.ToInt32(_mouseCorrectionSpeedSlider.Value));
                }
            }

        }

        /// <summary>
        /// Final save and change mark once the correction slider drag ends.
        /// </summary>
        private void _mouseCorrectionSpeedSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (null != m_setDlg)
            {
                SaveMouseCorrectionSpeed();
                m_setDlg.setStateChanged();
            }
        }

        /// <summary>
        /// Shared click handler for the option check boxes; it only marks the dialog changed.
        /// </summary>
        private void c_Universal_Clicked(object sender, RoutedEventArgs e)
        {
            m_setDlg.setStateChanged();
        }

        private void c_normolClick_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value assumes the check box is not in the null state.
            ChangeUIVisable(c_normolClick.IsChecked.Value);
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// When normal click is checked, it hides the five casting check boxes and the three
        /// advanced panels, and otherwise shows them. Hidden keeps their layout space, so the
        /// widget does not resize.
        /// </summary>
        public void ChangeUIVisable(bool isChecked)
        {
            if (isChecked == true)
            {
                c_AttackContrlDirection.Visibility = Visibility.Hidden;
                c_CastControlDirection.Visibility = Visibility.Hidden;
                c_ReverseCasting.Visibility = Visibility.Hidden;
                c_CastStopMove.Visibility = Visibility.Hidden;
                c_FastCasting.Visibility = Visibility.Hidden;
                _operationSenPanel.Visibility = Visibility.Hidden;
                _controlCenPanel.Visibility = Visibility.Hidden;
                _mouseCorrPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                c_AttackContrlDirection.Visibility = Visibility.Visible;
                c_CastControlDirection.Visibility = Visibility.Visible;
                c_ReverseCasting.Visibility = Visibility.Visible;
                c_CastStopMove.Visibility = Visibility.Visible;
                c_FastCasting.Visibility = Visibility.Visible;
                _operationSenPanel.Visibility = Visibility.Visible;
                _controlCenPanel.Visibility = Visibility.Visible;
                _mouseCorrPanel.Visibility = Visibility.Visible;
            }
        }

        #region 首段连击点击频率
        private void c_PlusBtn_Click(object sender, RoutedEventArgs e)
        {
            // getSpeed reports the default for an empty box; setSpeed then clamps the result
            // to the click-speed range.
            setSpeed(getSpeed() + 1);
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Same as the plus button, one step down; setSpeed stops the value at the minimum.
        /// </summary>
        private void c_MinuBtn_Click(object sender, RoutedEventArgs e)
        {
            setSpeed(getSpeed() - 1);
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Clamps into the click-speed range before display. A value above MAX becomes MAX, and
        /// updateText then disables the plus button.
        /// </summary>
        public void setSpeed(int value)
        {
            if (value > GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX)
            {
                value = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX;
            }
            else if (value < GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN)
            {
                value = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN;
            }
            this.updateText(value);
        }

        /// <summary>
        /// Reads the speed from the text box; empty text gives the default constant, otherwise the
        /// text is parsed with int.Parse.
        /// </summary>
        public int getSpeed()
        {
            int speedValue = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED;
            if (c_SpeedSlide.Text != string.Empty)
            {
                speedValue = int.Parse(c_SpeedSlide.Text);
            }
            return speedValue;
        }

        /// <summary>
        /// Resets the display and m_speedValue to the default speed.
        /// </summary>
        public void initSpeed()
        {
            if (null != this.c_SpeedSlide)
            {
                this.updateText(GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED);
            }
        }

        /// <summary>
        /// Takes any object, converts it to a string and parses it, so m_speedValue is set before
        /// the button states are checked.
        /// </summary>
        public void updateText(object value)
        {
            this.m_speedValue = int.Parse("" + value);
            c_SpeedSlide.Text = value.ToString();
            this.checkMinStateToIcon();
            this.checkMaxStateToIcon();
        }

        /// <summary>
        /// Disables the minus button exactly at the minimum speed.
        /// </summary>
        private void checkMinStateToIcon()
        {
            if (GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN == this.m_speedValue)
            {
                this.c_MinuBtn.IsEnabled = false;
            }
            else
            {
                this.c_MinuBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disables the plus button exactly at the maximum speed.
        /// </summary>
        private void checkMaxStateToIcon()
        {
            if (GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX == this.m_speedValue)
            {
                this.c_PlusBtn.IsEnabled = false;
            }
            else
            {
                this.c_PlusBtn.IsEnabled = true;
            }
        }

        // 首段连击频率输入控制
        private void TB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                // The pattern matches a run of non-digits at the end of the input, so a typed
                // single non-digit character is rejected by setting Handled.
                Regex re = new Regex("[^0-9]+$");
                e.Handled = re.IsMatch(e.Text);
                if (e.Handled == true)
                {
                    return;
                }
                TextBox tx = sender as TextBox;
                int length = tx.Text.Length;
                // With two or more characters already present, the content is selected so the new
                // digit replaces it: typing 5 into "10" gives "5".
                if (2 <= length)
                {
                    tx.SelectAll();
                }
            }
        }
        private void TB_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V is swallowed before the paste happens, and the listed keys are compared by
            // their key state; any other key marks the dialog changed.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control || e.KeyStates == Keyboard.GetKeyStates(Key.Back) || e.KeyStates == Keyboard.GetKeyStates(Key.Space) || e.KeyStates == Keyboard.GetKeyStates(Key.Delete) || e.KeyStates == Keyboard.GetKeyStates(Key.Oem4) || e.KeyStates == Keyboard.GetKeyStates(Key.Oem6) || e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
                return;
            }
            //设置状态为改变状态
            m_setDlg.setStateChanged();
            e.Handled = false;
        }
        /// <summary>
        /// Runs after the key has changed the text; it clamps the value to 1 to 10, so "15" becomes
        /// "10" and "0" becomes "1". It then records the value and refreshes the buttons. Empty
        /// text is left alone and m_speedValue is unchanged.
        /// </summary>
        private void TB_Preview_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tx = sender as TextBox;
                // These bounds are fixed here rather than taken from the click-speed constants
                // used by setSpeed.
                int max = 10;
                int min = 1;
                if (tx.Text != null && tx.Text != "" && tx.Text != string.Empty)
                {
                    int value = int.Parse(tx.Text);
                    if (value <= max && value >= min)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        if (value > max)
                        {
                            value = max;
                        }
                        else if (value < min)
                        {
                            value = min;
                        }
                        tx.Text = value.ToString();
                        e.Handled = true;
                    }
                    //输入为空则赋值最小值
                    string txt = tx.Text.Trim();
                    if(txt == string.Empty)
                    {
                        txt = "" + GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN;
                    }
                    // Commits the clamped text as the current speed so the button checks below see
                    // it.
                    this.m_speedValue = int.Parse(txt);

                    if (null != m_setDlg)
                    {
                        //设置状态为改变状态
                        m_setDlg.setStateChanged();
                    }

                    this.checkMinStateToIcon();
                    this.checkMaxStateToIcon();
                }
            }
        }
        #endregion

        #region 模式改变
        /// <summary>
        /// Applies the visibility for each casting mode and marks the dialog changed, unless
        /// m_selectChangeFlag suppresses it.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //设置状态为改变状态
            if (null != m_setDlg && m_selectChangeFlag)
            {
                switch(_selCombox.SelectedIndex)
                {
                    case 0:
                        //默认的，模式0--头上施法
                        c_CastRangeSlider.Visibility = Visibility.Hidden;
                        this._setBtn.Visibility = Visibility.Hidden;
                        // Collapsing the dialog's range circle prevents a circle left over from
                        // smart mode.
                        m_setDlg.c_SmartCastRange.Visibility = Visibility.Collapsed;
                        this._concPanel.Visibility = Visibility.Hidden;
                        break;
                    case 1:
                        //按下就施法，模式1--非头上施法
                        this._concPanel.Visibility = Visibility.Visible;
                        c_CastRangeSlider.Visibility = Visibility.Hidden;
                        this._setBtn.Visibility = Visibility.Hidden;
                        m_setDlg.c_SmartCastRange.Visibility = Visibility.Collapsed;
                        break;
                    case 2:
                        //智能施法，模式2--头上施法
                        c_CastRangeSlider.Visibility = Visibility.Visible;
                        this._setBtn.Visibility = Visibility.Visible;
                        // In smart mode the range circle itself appears only on hover, through
                        // gameHotKeyForDefault_MouseEnter.
                        this._concPanel.Visibility = Visibility.Hidden;
                        break;
                }
                // Any handled selection, including one with an index outside 0 to 2, marks the
                // dialog changed.
                m_setDlg.setStateChanged();
            }
        }
        #endregion
    }
}
