/*
 * Edits one continuous-click hotkey on the drag dialog. It has a key field handled by
 * GameHotKeyInputControl, a close button shown on hover, and a numeric speed box with plus and
 * minus buttons. Typed speed passes a digit-only filter on text input and a key-down filter, then
 * a key-up step clamps it and stores it in m_speedValue. setSpeed, initSpeed and the buttons go
 * through updateText instead. Both paths keep m_speedValue and the text in step, then refresh
 * which buttons are enabled.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForContinuousClick.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForContinuousClick : GameHotKeyGridWidget
    {
        /// <summary>
        /// Numeric speed mirrored from the speed box. checkMinStateToIcon and checkMaxStateToIcon
        /// compare it to the limits to enable or disable the minus and plus buttons, so any path
        /// that changes the text must also update this field.
        /// </summary>
        int m_speedValue = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED;
        /// <summary>
        /// Owning drag dialog, told through setStateChanged about edits and asked to remove this
        /// widget on close; stays null when the constructor got no parent.
        /// </summary>
        GameHotKeyDragDlg m_setDlg;

        public GameHotKeyForContinuousClick(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            // Turns off the input method on the key field so key presses reach it directly instead
            // of being composed into text.
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
            if (parent is not null)
            {
                m_setDlg = parent;
                // Key capture and display are delegated to this controller; it is only created
                // with a parent, so the getters below need a parent-built widget, while Clear
                // tolerates null.
                m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
        }

        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Visible;
        }

        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Hidden;
        }

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            m_setDlg.removeWidget(this);
            // Marks the mouse event handled so the close click does not keep routing to the
            // elements that contain the widget.
            e.Handled = true;
        }

        public void setInputText(string text)
        {
            checkInputText(c_InputWidget, text);
        }

        public string getInputText()
        {
            return m_inputCtl.ShowText;
        }

        public double getInputTextWidthUI()
        {
            return m_inputCtl.HotKeyLoadingWidth;
        }

        public void checkInputText(PublicHotKeyForInputWidget inputWidget, string keycode)
        {
            m_inputCtl.InitCheckMixKeyOrSingleKey(inputWidget, keycode);
        }

        private void TB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                // The pattern matches when the typed text ends in one or more non-digits, so such
                // input is rejected and digits get through.
                Regex re = new Regex("[^0-9]+$");
                e.Handled = re.IsMatch(e.Text);
                if (e.Handled) return;

                var tb = sender as TextBox;
                var tbLen = tb.Text.Length;
                // With two or more characters already present, selecting everything makes the
                // incoming digit replace the content: typing 5 into "10" leaves "5" rather than a
                // third digit.
                if (tbLen >= 2)
                {
                    tb.SelectAll();
                }
            }
        }

        private void TB_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V is swallowed because pasted text bypasses PreviewTextInput and its digit
            // filter; keys whose state matches that of Backspace, Space, Delete, the bracket keys
            // or Return are swallowed too. Anything else counts as an edit and flags the dialog as
            // changed.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control
                || e.KeyStates == Keyboard.GetKeyStates(Key.Back)
                || e.KeyStates == Keyboard.GetKeyStates(Key.Space)
                || e.KeyStates == Keyboard.GetKeyStates(Key.Delete)
                || e.KeyStates == Keyboard.GetKeyStates(Key.Oem4) // [ {
                || e.KeyStates == Keyboard.GetKeyStates(Key.Oem6) // ] }
                || e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
            }
            else
            {
                m_setDlg.setStateChanged();
                e.Handled = false;
            }
        }

        private void TB_Preview_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                var tb = sender as TextBox;
                int max = 10;
                int min = 1;
                // Empty text is left alone, so the box can be cleared while typing; the digit
                // filter is what lets int.Parse succeed here.
                if (tb.Text != null && tb.Text != "" && tb.Text != string.Empty)
                {
                    int intText = int.Parse(tb.Text);
                    if (intText <= max && intText >= min)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        // Out-of-range values are pulled back into 1..10 and written into the box:
                        // 15 becomes 10, 0 becomes 1.
                        if (intText > max)
                        {
                            intText = max;
                        }
                        else if (intText < min)
                        {
                            intText = min;
                        }

                        tb.Text = intText.ToString();
                        e.Handled = true;
                    }

                    string tbStr = tb.Text.Trim();
                    if (tbStr == string.Empty)
                    {
                        tbStr = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN.ToString() ?? "";
                    }
                    // The field, the dialog's changed flag and both buttons are refreshed after
                    // every key release with non-empty text, even when the value was already in
                    // range.
                    m_speedValue = int.Parse(tbStr);
                    if (m_setDlg != null)
                    {
                        m_setDlg.setStateChanged();
                    }

                    checkMinStateToIcon();
                    checkMaxStateToIcon();
                }
            }
        }

        public void setSpeed(int value)
        {
            // Clamps to the configured minimum and maximum before display, so the plus and minus
            // buttons cannot push the value past either end.
            if (value > GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX)
            {
                value = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX;
            }
            else if (value < GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN)
            {
                value = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN;
            }

            updateText(value);
        }

        public int getSpeed()
        {
            int value = GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED;
            // An empty speed box reads as the default speed instead of failing to parse.
            if (c_SpeedSlide.Text != string.Empty)
            {
                value = int.Parse(c_SpeedSlide.Text);
            }
            return value;
        }

        public void initSpeed()
        {
            if (c_SpeedSlide is not null)
            {
                updateText(GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED);
            }
        }

        public void updateText(object value)
        {
            // The value is parsed from its string form, so callers may pass an int or a numeric
            // string. The field is set before the text so the button checks below see the new
            // value.
            m_speedValue = int.Parse(value + "");
            c_SpeedSlide.Text = value.ToString();

            checkMinStateToIcon();
            checkMaxStateToIcon();
        }

        private void checkMinStateToIcon()
        {
            // The button is disabled only on exact equality with the limit, which setSpeed ensures
            // by clamping.
            if (GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MIN == m_speedValue)
            {
                c_MinuBtn.IsEnabled = false;
            }
            else
            {
                c_MinuBtn.IsEnabled = true;
            }
        }

        private void checkMaxStateToIcon()
        {
            if (GameHotkeyConstant.HOTKEY_CONTINUOUS_CLICK_SPEED_MAX == m_speedValue)
            {
                c_PlusBtn.IsEnabled = false;
            }
            else
            {
                c_PlusBtn.IsEnabled = true;
            }
        }

        private void c_PlusBtn_Click(object sender, RoutedEventArgs e)
        {
            // At the maximum, getSpeed() + 1 is clamped back by setSpeed, so the value stays put
            // but the dialog is still flagged as changed.
            setSpeed(getSpeed() + 1);
            m_setDlg.setStateChanged();
        }

        private void c_MinuBtn_Click(object sender, RoutedEventArgs e)
        {
            setSpeed(getSpeed() - 1);
            m_setDlg.setStateChanged();
        }

        public override void Clear()
        {
            base.Clear();
            // Null-conditional because the controller exists only when a parent was supplied.
            m_inputCtl?.Clear();
        }
    }
}
