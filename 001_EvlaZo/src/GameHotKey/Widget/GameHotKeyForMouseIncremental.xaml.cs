/*
 * A mouse-incremental hotkey widget placed on a canvas, with a key input box, a back-mode check
 * box, an aim-mode button cycling through four modes, a speed slider and an advanced settings
 * popup. Checking back mode shows the arrangement adorner and background and restores a saved,
 * size-clamped footprint; unchecking it stores the current size and shrinks to 77 by 77. In both
 * cases the change keeps the widget's centre point, then clamps the widget inside a 5-pixel
 * margin. Most user edits are reported to the owning GameHotKeyDragDlg through setStateChanged, so
 * it needs a non-null parent for those paths.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForMouseIncremental.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForMouseIncremental : GameHotKeyGridWidget
    {
        /// <summary>
        /// Owning dialog; notified of every user change and asked to remove this widget when its
        /// close button is pressed.
        /// </summary>
        private GameHotKeyDragDlg m_setDlg;
        /// <summary>
        /// Aim mode index 0 to 3, shown on _modeChangeBtn as text "1" to "4".
        /// </summary>
        public int SelectNum { get; set; }
        /// <summary>
        /// Blue drag/arrangement overlay, added to this grid's children on load and shown only
        /// while back mode is on.
        /// </summary>
        private DragControl.ArrangementDragUI _canvasArrangementAdornerCustomize = null;
        // 5个像素的边框
        public const int RECT_MARGIN_SIZE = 5;


        //保存原来的大小
        private int m_savedW = 77;
        /// <summary>
        /// Width and height used when back mode is switched on; updated from the current size each
        /// time back mode is switched off.
        /// </summary>
        private int m_savedH = 77;
        public int GetSetSavedW { get { return m_savedW; } set { m_savedW = value; } }
        public int GetSetSavedH { get { return m_savedH; } set { m_savedH = value; } }

        /// <summary>
        /// Back Mode Flag
        /// </summary>
        bool isBackModeChecked = false;
        /// <summary>
        /// When false, _noLockMode selection changes are not reported to the dialog, which lets
        /// code fill the selector without marking settings as changed.
        /// </summary>
        public bool selectChangeFlag = true;
        /// <summary>
        /// Aim Reset  Flag
        /// </summary>
        bool isAimResetChecked = true;

        /// <summary>
        /// Without a parent, no input control is created and the dialog-dependent handlers have
        /// nothing to notify.
        /// </summary>
        public GameHotKeyForMouseIncremental(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            // Switches off the input method for the key box, so typing there is not composed by an
            // IME.
            System.Windows.Input.InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
            if (parent != null)
            {
                m_setDlg = parent;
                m_inputCtl = new WidgetControl.GameHotKeyInputControl(this, parent, c_InputWidget);
            }
            // The overlay is built here but only attached to the visual tree in Grid_OnLoaded.
            _canvasArrangementAdornerCustomize = new EvlaZo.GameHotKey.DragControl.ArrangementDragUI(this, 8, Common.GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString(), Common.GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_HOTKEY_BLUE);
            _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            // Marks mouse presses inside the advanced settings popup as handled, so they stop
            // there and do not continue routing.
            _adv_Settings.MouseDown += delegate (object s, MouseButtonEventArgs e) { e.Handled = true; };
        }

        /// <summary>
        /// Reserves 10 pixels, which matches the 5-pixel margin on each side used by the clamping
        /// in MouseControlModeCheckBox_Click. For example, maxW 500 gives MaxWidth 490, and the
        /// right-edge limit MaxWidth + 5 is 495, which is 500 - 5.
        /// </summary>
        public void InitMaxMinSize(int maxW,int maxH)
        {
            int offsiet = 10;
            MaxWidth = maxW - offsiet;
            MaxHeight = maxH - offsiet;
        }

        /***
         *  鼠标半圆进行布局的事件处理
         ***/
        private void Grid_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once in WPF, so the Contains check keeps the overlay from
            // being added twice.
            if (_canvasArrangementAdornerCustomize != null)
            {
                if (!this.Children.Contains(_canvasArrangementAdornerCustomize))
                    this.Children.Add(_canvasArrangementAdornerCustomize);
            }
            ChangeUIStyle();
        }
        /// <summary>
        /// Sets the overlay and background from the stored BackModeIsChecked flag, not from the
        /// check box itself. Hidden keeps their layout space.
        /// </summary>
        public void ChangeUIStyle()
        {
            if (BackModeIsChecked)
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                _GridBackGround.Visibility = Visibility.Visible;
            }
            else
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
                _GridBackGround.Visibility = Visibility.Hidden;

            }
        }
        /***
         * 控件隐藏显示改变事件
         ***/
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The overlay follows this widget's visibility, but only while the back-mode box is
            // checked.
            if (IsVisible && bool.Parse(_mouseControlModeCheckBox.IsChecked.ToString()))
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
            }
            else
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            }
        }

        /***
         * 进入
         ***/
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Visible;
        }

        /***
         *脱离
         ***/
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Hidden;
        }

        /***
        * 点击关闭鼠标半圆事件
        ***/
        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            // The dialog does the removal; marking the event handled stops the click from also
            // reaching the grid underneath.
            m_setDlg.removeWidget(this);
            e.Handled = true;
        }

        /// <summary>
        /// Switches between the expanded back-mode footprint and the compact 77x77 footprint,
        /// keeping the centre point where the edges allow. Example with the box checked,
        /// Left=Top=100, Width=Height=77, saved size 200x150 and Max 490x290: the centre is (138.5,
        /// 138.5), and the new size is 200x150. Left is 38.5, which fits between 5 and 495, and Top
        /// is 63.5; the bottom edge at 213.5 fits under 295.
        /// </summary>
        private void MouseControlModeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // 去掉边框中心点不变计算
            double mouseModeCenterX = Canvas.GetLeft(this) + Width / 2;
            // Captures the centre before any size change, so both branches can re-centre on it.
            double mouseModeCenterY = Canvas.GetTop(this) + Height / 2;
            // Back mode on: grow to the saved size, then clamp horizontally and vertically.
            if (bool.Parse(_mouseControlModeCheckBox.IsChecked.ToString()))
            {
                //显示AdornerContent

                _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                _GridBackGround.Visibility = Visibility.Visible;
                //超出大小，直接大小置为最大值
                if (Width > MaxWidth)
                    Width = MaxWidth;
                else
                    Width = GetSetSavedW;
                // The current size, not the saved one, is compared with the maximum. Anything over
                // the limit is cut to it, and anything else takes the saved value.
                if (Height > MaxHeight)
                    Height = MaxHeight;
                else
                    Height = GetSetSavedH;

                //控件的宽高最大为形体最大宽高，最小为初始的宽高
                // 最小大小保护，左边缩小到最小时
                if (mouseModeCenterX - Width / 2 < RECT_MARGIN_SIZE)
                {
                    // Left overflow: pin the left edge at the margin. Example: centre x 50 with
                    // Width 200 gives 50 - 100 = -50 < 5, so Left becomes 5 and the horizontal
                    // centre shifts to 105.
                    Canvas.SetLeft(this, RECT_MARGIN_SIZE);
                    double new_top = mouseModeCenterY - Height / 2;
                    Canvas.SetTop(this, new_top);
                }
                // 限制融合后的范围，右溢出
                else if (mouseModeCenterX + Width / 2 > MaxWidth + RECT_MARGIN_SIZE)
                {
                    // Right overflow: place the right edge at MaxWidth + 5.
                    Canvas.SetLeft(this, MaxWidth - Width + RECT_MARGIN_SIZE);
                    double new_top = mouseModeCenterY - Height / 2;
                    Canvas.SetTop(this, new_top);
                }
                else
                {
                    double new_left = mouseModeCenterX - Width / 2;
                    double new_top = mouseModeCenterY - Height / 2;
                    Canvas.SetLeft(this, new_left);
                    Canvas.SetTop(this, new_top);
                }


                // 限制融合后的范围，上溢出
                mouseModeCenterX = Canvas.GetLeft(this) + Width / 2;
                mouseModeCenterY = Canvas.GetTop(this) + Height / 2;
                if (Canvas.GetTop(this) < RECT_MARGIN_SIZE)
                {
                    // Top overflow: pin the top edge at the margin, keeping the already-clamped
                    // horizontal position.
                    Canvas.SetTop(this, RECT_MARGIN_SIZE);
                    double new_left = mouseModeCenterX - Width / 2;
                    Canvas.SetLeft(this, new_left);
                }
                // 限制融合后的范围，下溢出
                else if (Canvas.GetTop(this) + Height > MaxHeight + RECT_MARGIN_SIZE)
                {
                    // Bottom overflow: place the bottom edge at MaxHeight + 5.
                    Canvas.SetTop(this, MaxHeight - Height + RECT_MARGIN_SIZE);
                    double new_left = mouseModeCenterX - Width / 2;
                    Canvas.SetLeft(this, new_left);
                }
                else
                {
                    double new_left = mouseModeCenterX - Width / 2;
                    double new_top = mouseModeCenterY - Height / 2;
                    Canvas.SetLeft(this, new_left);
                    Canvas.SetTop(this, new_top);
                }
            }
            else
            {
                // Back mode off: remember the current size, truncated to int, for the next time it
                // is switched on.
                GetSetSavedW = (int)Width;
                GetSetSavedH = (int)Height;
                //隐藏AdornerContent
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Collapsed;
                // Collapsed here, whereas ChangeUIStyle and the focus handlers use Hidden.
                _GridBackGround.Visibility = Visibility.Collapsed;
                //控件的宽高都为初始的宽高
                Width = 77;
                Height = 77;
                // Re-centres the 77x77 widget on the old centre; no margin clamping is applied on
                // this path.
                double new_left = mouseModeCenterX - Width / 2;
                double new_top = mouseModeCenterY - Height / 2;
                Canvas.SetLeft(this, new_left);
                Canvas.SetTop(this, new_top);
            }

            // Reports a change only when the check box differs from the stored BackModeIsChecked
            // flag. Toggling back to the loaded state does not mark the dialog changed.
            if (_mouseControlModeCheckBox.IsChecked != BackModeIsChecked)
            {
                m_setDlg.setStateChanged();
            }
        }

        /// <summary>
        /// Plain stored flag, read by ChangeUIStyle and the change check above; the check box
        /// handler does not write it.
        /// </summary>
        public bool BackModeIsChecked
        {
            get
            {
                return isBackModeChecked;
            }
            set
            {
                isBackModeChecked = value;
            }
        }

        public bool AimResetIsChecked
        {
            get
            {
                return isAimResetChecked;
            }
            set
            {
                isAimResetChecked = value;
            }
        }

        /// <summary>
        /// 设置inputText
        /// </summary>
        /// <param name="text"></param>
        public void setInputText(String text)
        {
            // Text that does not parse as an integer becomes key code 0.
            int code = StringHelper.ParseInt(text, 0);
            checkInputText(c_InputWidget, code);
        }

        public string getInputText()
        {
            return m_inputCtl.ShowText;
        }

        /// <summary>
        /// 检查按键事件，并改为相应样式
        /// </summary>
        /// <param name="inputWidget"></param>
        /// <param name="keycode"></param>
        public void checkInputText(PublicWidget.PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            // The input control validates the key code and updates the input widget's display.
            m_inputCtl.keyInputCheck(inputWidget, keycode);
        }
        private void Grid_GotFocus(object sender, RoutedEventArgs e)
        {
            // The background and overlay only follow focus while back mode is checked; otherwise
            // focus changes leave them untouched.
            if (bool.Parse(_mouseControlModeCheckBox.IsChecked.ToString()))
            {
                _GridBackGround.Visibility = Visibility.Visible;
                if (_canvasArrangementAdornerCustomize != null)
                {
                    _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
                }
            }
        }

        /***
         *失去焦点
         ***/
        private void Grid_LostFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(_mouseControlModeCheckBox.IsChecked.ToString()))
            {
                _GridBackGround.Visibility = Visibility.Hidden;
                if (_canvasArrangementAdornerCustomize != null)
                {
                    _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
                }
            }
        }

        private void _speedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        /// <summary>
        /// Reports the speed change once, when the drag ends, rather than on every value change.
        /// </summary>
        private void _speedSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            if (m_setDlg != null)
            {
                m_setDlg.setStateChanged();
            }
        }

        private void _lookBack_Click(object sender, RoutedEventArgs e)
        {
            if (m_setDlg != null)
            {
                m_setDlg.setStateChanged();
            }
        }

        private void _visionlock_Click(object sender, RoutedEventArgs e)
        {
            // Syncs the no-lock-mode selector visibility before reporting the change.
            CheckvVisionlockIsChecked();
            if (m_setDlg != null)
            {
                m_setDlg.setStateChanged();
            }
        }

        private void _setBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup if closed and refreshes the no-lock selector visibility in case the
            // vision-lock box changed meanwhile.
            if (_adv_Settings.IsOpen == false)
            {
                _adv_Settings.IsOpen = true;
            }
            CheckvVisionlockIsChecked();
        }

        private void _noLockMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_setDlg != null && selectChangeFlag)
            {
                m_setDlg.setStateChanged();
            }
        }

        private void CheckvVisionlockIsChecked()
        {
            // A null IsChecked would throw on .Value here.
            if (_visionlock.IsChecked.Value)
            {
                _noLockModeGrid.Visibility = Visibility.Visible;
            }
            else
            {
                _noLockModeGrid.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Forwards an explicit changed or unchanged state to the dialog.
        /// </summary>
        public void HotKeySaveStateChanged(bool isChanged)
        {
            if (isChanged)
            {
                m_setDlg.setStateChanged();
            }
            else
            {
                m_setDlg.setStateNoChanged();
            }
        }

        /// <summary>
        /// Resets to the first aim mode: SelectNum 0, button "1" and the mode-1 tooltip.
        /// </summary>
        public void DragInitModeSelect()
        {
            SelectNum = 0;
            _modeChangeBtn.Content = "1";
            _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
        }

        /// <summary>
        /// Maps a stored index 1, 2 or 3 to button text "2", "3" or "4". Any other value shows mode
        /// 1, but SelectNum still keeps that value.
        /// </summary>
        public void LoadInitModeSelect(int sel)
        {
            SelectNum = sel;
            switch (SelectNum)
            {
                case 1:
                    _modeChangeBtn.Content = "2";
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");
                    break;
                case 2:
                    _modeChangeBtn.Content = "3";
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");
                    break;
                case 3:
                    _modeChangeBtn.Content = "4";
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");
                    break;
                default:
                    _modeChangeBtn.Content = "1";
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
                    break;
            }
        }

        /// <summary>
        /// Cycles the button text 1→2→3→4→1, then sets SelectNum to the text minus one. Example:
        /// text "4" wraps to 1, so the switch value is 0, which hits the default case and gives
        /// SelectNum 0 with the mode-1 tooltip. Unparsable text parses as 0 and becomes 1.
        /// </summary>
        private void _modeChangeBtn_Click(object sender, RoutedEventArgs e)
        {
            var btnText = StringHelper.ParseInt(_modeChangeBtn.Content.ToString(), 0);
            if (btnText < 4)
            {
                btnText += 1;
            }
            else if (btnText == 4)
            {
                btnText = 1;
            }
            _modeChangeBtn.Content = btnText.ToString();
            switch (btnText - 1)
            {
                case 1:
                    SelectNum = 1;
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");
                    break;
                case 2:
                    SelectNum = 2;
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");
                    break;
                case 3:
                    SelectNum = 3;
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");
                    break;
                default:
                    SelectNum = 0;
                    _aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
                    break;
            }
            // Every click marks the dialog changed, whatever mode results.
            m_setDlg.setStateChanged();
        }

        /// <summary>
        /// Needs both the dialog and its main form; without either it returns false without
        /// checking. Otherwise it calls checkIsVip with the dialog, then returns the VIP-one status
        /// from the TGWebUserHandler singleton.
        /// </summary>
        public bool CheckVip()
        {
            if (m_setDlg != null)
            {
                if (m_setDlg.getMainForm() != null)
                {
                    Common.AppCenterConstant.checkIsVip(m_setDlg);
                    return EvlaZo.AppCenter.TGWebUserHandler.Instance.isVipOne();
                }
            }
            return false;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            // Clears the base state first, then the input control, if one was created.
            base.Clear();
            if (m_inputCtl != null)
            {
                m_inputCtl.Clear();
            }
        }
    }
}
