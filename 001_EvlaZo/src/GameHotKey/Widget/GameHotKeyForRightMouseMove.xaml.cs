using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.DragControl;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary> 
    /// 鼠标右键拖动
    /// </summary>
    public partial class GameHotKeyForRightMouseMove : GameHotKeyGridWidget
    {
        private GameHotKeyDragDlg m_setDlg;
        private ArrangementDragUI _canvasArrangementAdornerCustomize = null;

        public int SliderValSpeed
        {
            get
            {
                return System.Convert.ToInt32(_speedSlider.Value);
            }
            set
            {
                _speedSlider.Value = value;
            }
        }

        public int MouseCorrectionSpeedSlider
        {
            get
            {
                return System.Convert.ToInt32(_mouseCorrectionSpeedSlider.Value);
            }
            set
            {
                _mouseCorrectionSpeedSlider.Value = value;
            }
        }

        public int ControlCenterPosSlider
        {
            get
            {
                return Convert.ToInt32(_controlCenterPosSlider.Value);
            }
            set
            {
                _controlCenterPosSlider.Value = value;
            }
        }

        public int ControlCenterLRPosSlider
        {
            get
            {
                return System.Convert.ToInt32(_controlCenterLRPosSlider.Value);
            }
            set
            {
                _controlCenterLRPosSlider.Value = value;
            }
        }

        public int BackWaitSliderVal
        {
            get
            {
                return System.Convert.ToInt32(_backWaitSlider.Value);
            }
            set
            {
                _backWaitSlider.Value = value;
            }
        }

        private int m_moveSpeedVal = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
        public int MoveSpeedVal { get => m_moveSpeedVal; set => m_moveSpeedVal = value; }

        public GameHotKeyForRightMouseMove(GameHotKeyDragDlg parent)
        {
            InitializeComponent();

            // Turning off the input method on the key boxes keeps typed keys from being taken by
            // an IME composition before the key handler sees them.
            InputMethod.SetIsInputMethodEnabled(_stopMoveInputWidget, false);
            InputMethod.SetIsInputMethodEnabled(_keepMoveInputWidget, false);
            if (parent != null)
            {
                m_setDlg = parent;
                // The key input controllers exist only when a parent dialog is given; with a null
                // parent, Clear still works because it checks for null, but the getters and checks
                // for the stop and keep keys would dereference null.
                m_stopMoveInputCtl = new GameHotKeyInputControl(this, parent, _stopMoveInputWidget);
                m_keepMoveInputCtl = new GameHotKeyInputControl(this, parent, _keepMoveInputWidget);
            }

            // The arrangement overlay is created hidden and only added to Children once the widget
            // has loaded; its visibility then follows IsVisible through
            // FrameworkElement_IsVisibleChanged.
            _canvasArrangementAdornerCustomize = new ArrangementDragUI(this, Direction.CORNERS_ONLY, GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString(), GameHotkeyConstant.TCG_GAME_MEDIA_COLOR_WHITE);
            _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;

            // Marks mouse presses inside the popup as handled so they do not bubble on to handlers
            // outside the panel.
            _adv_Settings.MouseDown += (s, e) => e.Handled = true;
        }

        /// <summary>
        /// 设置极限值
        /// </summary>
        /// <param name="maxW"></param>
        /// <param name="maxH"></param>
        public void InitMaxMinSize(int maxW, int maxH)
        {
            MaxWidth = maxW;
            MaxHeight = maxH;
        }

        /// <summary>
        /// 设置进度条和显示圆圈的值
        /// </summary>
        /// <param name="val"></param>
        public void SetSliderAndShowVal(int val)
        {
            // Values outside the move-speed slider's 1..100 range fall back to the default inertia
            // value instead of being clamped, e.g. 0 or 150 both become
            // MOUSER_RIGHT_MOVE_INERTIA_DEFAULT rather than 1 or 100.
            if ((val > 100) || (val < 1))
            {
                val = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
            }

            // Setting the slider raises _moveSpeedSlider_ValueChanged, which is what copies the
            // value into m_moveSpeedVal; setting only the field would leave the slider showing a
            // different number.
            _moveSpeedSlider.Value = val;
        }

        #region --公共管理代码--
        private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Visible;
        }

        private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            c_closeBtn.Visibility = Visibility.Hidden;                      //鼠标离开后,隐藏close
        }

        private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            // Removes this widget through the owning dialog and marks the click handled so the
            // press does not start a drag on the widget below.
            m_setDlg.removeWidget(this);
            e.Handled = true;
        }

        /// <summary>
        /// 布局控件加载后，操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_canvasArrangementAdornerCustomize != null)
            {
                // Loaded can fire more than once, such as after the widget is taken out of the
                // tree and put back, and the Contains check stops the overlay from being added
                // twice.
                if (!Children.Contains(_canvasArrangementAdornerCustomize))
                    Children.Add(_canvasArrangementAdornerCustomize);
            }
        }

        /// <summary>
        /// 显示隐藏布局控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrameworkElement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Visible;
            }
            else
            {
                _canvasArrangementAdornerCustomize.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region --按键--

        /// <summary>
        /// 设置终止移动停止按键
        /// </summary>
        /// <param name="text"></param>
        public void setStopMoveInputText(string text)
        {
            // Text that does not parse gives key code 0, which is passed on to the input check
            // like any other code.
            int keyCode = StringHelper.ParseInt(text, 0);
            checkStopMoveInputText(_stopMoveInputWidget, keyCode);
        }

        /// <summary>
        /// 取得控件设置的终止移动停止按键
        /// </summary>
        /// <returns>返回控件按键</returns>
        public string getStopMoveInputText()
        {
            return m_stopMoveInputCtl.ShowText;
        }

        /// <summary>
        /// 终止移动停止按键输入框检查
        /// </summary>
        /// <param name="inputWidget">按键框</param>
        /// <param name="keycode">按键值</param>
        public void checkStopMoveInputText(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_stopMoveInputCtl.keyInputCheck(inputWidget, keycode);
        }

        /// <summary>
        /// 设置持续移动按键
        /// </summary>
        /// <param name="text"></param>
        public void setKeepMoveInputText(string text)
        {
            int keyCode = StringHelper.ParseInt(text, 0);
            checkKeepMoveInputText(_keepMoveInputWidget, keyCode);
        }

        /// <summary>
        /// 取得控件设置的持续移动按键
        /// </summary>
        /// <returns>返回控件按键</returns>
        public string getKeepMoveInputText()
        {
            return m_keepMoveInputCtl.ShowText;
        }

        /// <summary>
        /// 持续移动按键输入框检查
        /// </summary>
        /// <param name="inputWidget">按键框</param>
        /// <param name="keycode">按键值</param>
        public void checkKeepMoveInputText(PublicHotKeyForInputWidget inputWidget, int keycode)
        {
            m_keepMoveInputCtl.keyInputCheck(inputWidget, keycode);
        }
        #endregion

        #region --界面搭配--
        /// <summary>
        /// 修改圆圈的颜色
        /// </summary>
        /// <param name="b"></param>
        public void ChangeImageEllipseColor(Brush b)
        {
            // Only the white top drawing is recoloured; the dark backing drawing keeps its fixed
            // colour.
            if (_mouseGeometryDrawing_0 != null)
            {
                _mouseGeometryDrawing_0.Brush = b;
            }
        }
        #endregion

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            // Clears the base state first and then each key input controller; each is checked for
            // null because the stop and keep controllers are only made when a parent dialog
            // exists.
            base.Clear();

            if (m_inputCtl != null)
                m_inputCtl.Clear();

            if (m_stopMoveInputCtl != null)
                m_stopMoveInputCtl.Clear();

            if (m_keepMoveInputCtl != null)
                m_keepMoveInputCtl.Clear();
        }

        /// <summary>
        /// 热键换了
        /// </summary>
        /// <param name="isChanged"></param>
        public void HotKeySaveStateChanged(bool isChanged)
        {
            // Passes the saved-state flag on to the owning dialog, which must not be null here.
            if (isChanged)
                m_setDlg.setStateChanged();
            else
                m_setDlg.setStateNoChanged();
        }

        /// <summary>
        /// 打开高级设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c_setBtn_Click(object sender, RoutedEventArgs e)
        {
            //从主界面获取数值进行初始化
            if (m_setDlg != null)
            {
                // The correction and centre-offset sliders are refilled from the main form's
                // global values each time the panel opens, so every widget of this kind shows and
                // edits one shared setting rather than its own copy.
                _mouseCorrectionSpeedSlider.Value = m_setDlg.getMainForm().getGameControlMode().GlobalMouseCorrectVal;
                _controlCenterPosSlider.Value = m_setDlg.getMainForm().getGameControlMode().GlobalCharterCenterVerOffset;
                _controlCenterLRPosSlider.Value = m_setDlg.getMainForm().getGameControlMode().GlobalCharterCenterHorOffset;

            }

            _adv_Settings.IsOpen = true;
        }

        /// <summary>
        /// 热键调整
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderDragCompleted(object sender, RoutedEventArgs e)
        {
            // Finishing a drag on any slider marks the dialog as changed, while clicking the track
            // without dragging does not raise DragCompleted.
            m_setDlg?.setStateChanged();
        }

        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the centre-offset preview with the current left-right and up-down values only
            // while the pointer is over an offset row; MouseLeave turns it off with null offsets.
            m_setDlg?.SetSmartCastCenterOffset(true, (int)_controlCenterLRPosSlider.Value, (int)_controlCenterPosSlider.Value);
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg?.SetSmartCastCenterOffset(false, null, null);
        }

        /// <summary>
        /// 移动速度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _moveSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Keeps MoveSpeedVal in step with the slider so readers of the property never touch
            // the control; Convert.ToInt32 rounds, though snapping to ticks of 1 keeps the value
            // whole.
            m_moveSpeedVal = Convert.ToInt32(_moveSpeedSlider.Value);
        }

        /// <summary>
        /// 保存并呼叫函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mouseCorrectionSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_setDlg != null)
            {
                // Writes straight through to the shared global value on every change, including
                // the change raised when c_setBtn_Click fills the slider, so no separate save step
                // exists for mouse correction.
                m_setDlg.getMainForm().getGameControlMode().GlobalMouseCorrectVal = Convert.ToInt32(_mouseCorrectionSpeedSlider.Value);
            }
        }

        /// <summary>
        /// 中心点偏移上下高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _controlCenterPosSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_setDlg != null)
                m_setDlg.getMainForm().getGameControlMode().GlobalCharterCenterVerOffset = Convert.ToInt32(_controlCenterPosSlider.Value);

            // While the widget is hidden the offset preview is not pushed, so programmatic slider
            // changes made before the widget is shown do not turn on the centre-offset display.
            if (!IsVisible)
                return;

            m_setDlg?.SetSmartCastCenterOffset(true, (int)_controlCenterLRPosSlider.Value, (int)_controlCenterPosSlider.Value);
        }

        /// <summary>
        /// 中心点偏移左右高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _controlCenterLRPosSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_setDlg != null)
                m_setDlg.getMainForm().getGameControlMode().GlobalCharterCenterHorOffset = Convert.ToInt32(_controlCenterLRPosSlider.Value);

            if (!IsVisible)
                return;

            m_setDlg?.SetSmartCastCenterOffset(true, (int)_controlCenterLRPosSlider.Value, (int)_controlCenterPosSlider.Value);
        }

        private void _resumeMovement_Click(object sender, RoutedEventArgs e)
        {
            if (m_setDlg != null)
            {
                // A tick box click only marks the dialog as changed; the checked state itself is
                // read elsewhere.
                m_setDlg.setStateChanged();
            }
        }

        private void _compatibilityMode_Click(object sender, RoutedEventArgs e)
        {
            if (m_setDlg != null)
            {
                m_setDlg.setStateChanged();
            }
        }
    }
}
