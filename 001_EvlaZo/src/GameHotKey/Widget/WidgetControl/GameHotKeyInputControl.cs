/*
 * Turns an on-canvas hot-key widget and its key input box into an editor: the image element can be
 * dragged inside the dialog's HotKeySetPanel canvas, and keyboard, mouse-button and wheel presses
 * on either part are turned into key codes and bound as that widget's hot key. Every binding path
 * ends in keyInputCheck or keyInputCheckMixKey. These check the code through KeyCodeMap, refuse
 * system hot keys, release the previous binding kept in oldText, restyle the widget, and call
 * setText to register the new text with the parent GameHotKeyDragDlg. Held keys collect in
 * _keyHandleList, so two keys pressed together become a combination. The constructor attaches all
 * handlers only when a parent dialog is given, and Dispose detaches them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Widget.WidgetControl
{
    /// <summary>
    /// The class draws no UI of its own. It only attaches handlers to the two elements passed to
    /// the constructor, so those elements keep a reference to it until Dispose removes the
    /// handlers.
    /// </summary>
    public class GameHotKeyInputControl : IDisposable
    {
        /// <summary>
        /// The draggable hot-key element. Its runtime type picks the focus colour, whether key
        /// combinations are allowed, and whether the widget width follows the bound text.
        /// </summary>
        UIElement m_element = null;
        /// <summary>
        /// The parent dialog that owns the canvas, the text-to-widget map and the conflict styling.
        /// Almost every handler dereferences it, so this class is only usable when the constructor
        /// received a non-null parent.
        /// </summary>
        GameHotKeyDragDlg m_setDlg = null;
        /// <summary>
        /// The registered input widget. Presses on the image element, double clicks and the
        /// right-button branch bind their mouse codes to this instance.
        /// </summary>
        EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget m_inputWidget = null;
        /// <summary>
        /// Kept for Dispose. setText also uses it as the element whose DPI is used when measuring
        /// keyboard text.
        /// </summary>
        UIElement element;

        /// <summary>
        /// Set by every move step that ran. On release it makes ImageWidget_MouseUp report a state
        /// change only when the widget was actually dragged, not on a plain click.
        /// </summary>
        bool m_isDraggingForImageWidget = false;
        /// <summary>
        /// Set by a left press on the image element and cleared by its left release. Both move
        /// handlers move the widget only while this is true.
        /// </summary>
        bool m_isPressForImageWidget = false;
        /// <summary>
        /// The last non-empty text that setText accepted, apart from the mouse-label exceptions
        /// described there. Each new binding first removes this text from the dialog, so one input
        /// is not left registered under two keys.
        /// </summary>
        string oldText = "";
        string showText = "";
        /// <summary>
        /// Timestamps in milliseconds of the previous left press on the input box and on the image
        /// element. Each is compared with the next press on the same part to detect a double click
        /// within 250 ms.
        /// </summary>
        internal int _inputClickTime = 0;
        internal int _iamgeClickTime = 0;
        /// <summary>
        /// Pointer position in panel coordinates at the last press or move step. Each move adds the
        /// difference to the current Canvas left or top and then overwrites this value, so movement
        /// is applied step by step.
        /// </summary>
        Point _mousePressPosImageWidget;
        /// <summary>
        /// Pointer offset inside the dragged element at press time. It is used to put the element
        /// back under the pointer after the element has been held at a clamped edge.
        /// </summary>
        Point _dragElementMousePressPos;
        /// <summary>
        /// Width recorded while the grid widget is hidden and cannot be resized in place. The
        /// default of 55 equals the minimum that MeasureTextWidth returns.
        /// </summary>
        internal double _hotKeyLoadingWidth = 55;
        /// <summary>
        /// Virtual-key codes currently held down, in the order they were added. keyInputCheckMixKey
        /// builds a combination from the last two entries.
        /// </summary>
        Concurrent.ConcurrentList<int> _keyHandleList = new Concurrent.ConcurrentList<int>();

        /// <summary>
        /// Stores both elements and attaches the handlers. The Register methods also set
        /// m_inputWidget and m_element, and the handlers read those fields rather than the
        /// constructor arguments.
        /// </summary>
        public GameHotKeyInputControl(UIElement element, GameHotKeyDragDlg parent, EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidgt)
        {
            // Without a parent nothing is stored or attached. Dispose then finds null fields, and
            // the null checks in the Unregister methods leave it only clearing the key list.
            if (parent != null)
            {
                this.element = element;
                this.m_setDlg = parent;
                this.inputWidgt = inputWidgt;
                this.RegisterControlForInputWidget(inputWidgt);
                this.RegisterControlForImageWidget(element);
            }
        }

        #region 注册/反注册方法
        /// <summary>
        /// Copy of the constructor's input widget, kept so that Dispose detaches from the same
        /// instance it attached to.
        /// </summary>
        EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidgt;

        /// <summary>
        /// Preview (tunnelling) events are used so key and mouse input reach this class before the
        /// inner text box handles it. The key handlers then mark the events handled.
        /// </summary>
        public void RegisterControlForInputWidget(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidgt)
        {
            if (inputWidgt != null)
            {
                this.m_inputWidget = inputWidgt;
                inputWidgt.PreviewKeyDown += this.InputWidget_KeyDown;
                inputWidgt.PreviewKeyUp += this.InputWidget_KeyUp;
                inputWidgt.PreviewMouseDown += this.InputWidget_MouseDown;
                inputWidgt.PreviewMouseMove += this.InputWidget_MouseMove;
                inputWidgt.PreviewMouseUp += this.InputWidget_MouseUp;
                inputWidgt.PreviewMouseWheel += this.InputWidget_MouseWheel;
                inputWidgt.GotFocus += this.InputWidgt_GotFocus;
                inputWidgt.LostFocus += this.InputWidgt_LostFocus;
            }
        }

        /// <summary>
        /// Picks the highlight colour from the runtime type of m_element. The types are tested in
        /// order and the first match wins; any other type gets the general selection colour, and
        /// LostFocus restores the default colour.
        /// </summary>
        void InputWidgt_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;

                if (this.m_element is GameHotKeyForCancelSmartCasting)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_KEY_SELETE_BY_WHITE_BLUE_BACKGROUND_COLOR;
                }
                else if (this.m_element is GameHotKeyForCustomSlideLine)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_KEY_SELETE_BY_GREEN_BACKGROUND_COLOR;
                }
                else if (this.m_element is GameHotKeyForRightMouseMove)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_KEY_SELETE_BY_WHITE_BACKGROUND_COLOR;
                }
                else if (this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.SLIDE_ATTACK_SELECT_COLOR;
                }
                else if (this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_HEY_PINCH_ZOOM_COLOR;
                }
                else if (this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection)
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_HEY_ROULETTE_SELECTION_COLOR;
                }
                else
                {
                    inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_KEY_SELETE_BACKGROUND_COLOR;
                }
            }
        }

        void InputWidgt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;
                inputWidget.BackGroundColor = EvlaZo.Common.GameHotkeyConstant.GAME_HOT_KEY_DEFUALT_BACKGROUND_COLOR;
            }

            // Held keys are forgotten when the box loses focus. Otherwise a key released while
            // focus was elsewhere would stay in the list and turn the next single press into a
            // combination.
            if (_keyHandleList != null) _keyHandleList.Clear();
        }

        /// <summary>
        /// Mirror of RegisterControlForInputWidget. Each handler added there is removed here, so
        /// the two lists have to change together.
        /// </summary>
        public void UnRegisterControlForInputWidget(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidgt)
        {
            if (inputWidgt != null)
            {
                inputWidgt.PreviewKeyDown -= this.InputWidget_KeyDown;
                inputWidgt.PreviewKeyUp -= this.InputWidget_KeyUp;

                inputWidgt.PreviewMouseDown -= this.InputWidget_MouseDown;
                inputWidgt.PreviewMouseMove -= this.InputWidget_MouseMove;
                inputWidgt.PreviewMouseUp -= this.InputWidget_MouseUp;

                inputWidgt.PreviewMouseWheel -= this.InputWidget_MouseWheel;

                inputWidgt.GotFocus -= this.InputWidgt_GotFocus;
                inputWidgt.LostFocus -= this.InputWidgt_LostFocus;
            }
        }

        /// <summary>
        /// Stores the element as m_element and attaches bubbling mouse, focus and hover handlers,
        /// unlike the preview events used on the input widget.
        /// </summary>
        public void RegisterControlForImageWidget(UIElement element)
        {
            if (element != null)
            {
                m_element = element;

                element.MouseDown += this.ImageWidget_MouseDown;
                element.MouseMove += this.ImageWidget_MouseMove;
                element.MouseUp += this.ImageWidget_MouseUp;

                element.LostFocus += this.ImageWidget_GotFocus;
                element.GotFocus += this.ImageWidget_LostFocus;

                element.MouseEnter += this.ImageWidget_MouseEnter;
                element.MouseLeave += this.ImageWidget_MouseLeave;
            }
        }

        /// <summary>
        /// Mirror of RegisterControlForImageWidget. Every subscription there has a matching removal
        /// here.
        /// </summary>
        public void UnRegisterControlForImageWidget(UIElement element)
        {
            if (element != null)
            {
                element.MouseDown -= this.ImageWidget_MouseDown;
                element.MouseMove -= this.ImageWidget_MouseMove;
                element.MouseUp -= this.ImageWidget_MouseUp;

                element.LostFocus -= this.ImageWidget_GotFocus;
                element.GotFocus -= this.ImageWidget_LostFocus;

                element.MouseEnter -= this.ImageWidget_MouseEnter;
                element.MouseLeave -= this.ImageWidget_MouseLeave;
            }
        }
        #endregion

        #region InputUIElement事件方法

        /// <summary>
        /// Handles presses on the input box. Middle, right and side buttons bind that button as the
        /// key. A left double click binds the left button. A single left press starts dragging the
        /// box's parent element.
        /// </summary>
        void InputWidget_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;

                // The element is focused first and the inner text box last, which leaves keyboard
                // focus in the box so the following key presses reach InputWidget_KeyDown.
                m_element.Focus();
                inputWidget.GetSetInputTextBox.Focus();
                

                // WPF orders MouseButton as Left, Middle, Right, XButton1, XButton2. ChangedButton
                // above Right therefore means a side button, which this branch also binds.
                if (e.MiddleButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed || e.ChangedButton > System.Windows.Input.MouseButton.Right)
                {
                    // 按下中键或右键或侧键
                    this.InputWidgetPressToSetBackImage(inputWidget, e);
                    // Each mouse binding ends with setStateChanged so the dialog learns that the
                    // configuration changed.
                    m_setDlg.setStateChanged();
                }
                else if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // 按下左键

                    int curTime = e.Timestamp;
                    // Example: a previous left press at Timestamp 10000 and this one at 10180 give
                    // 180 ms; with ClickCount 2 this counts as a double click. The stored time is
                    // updated before the test, so a third quick press is compared with the second
                    // one.
                    int olderTime = curTime - _inputClickTime;
                    _inputClickTime = curTime;
                    if (olderTime <= 250 && e.ClickCount >= 2)
                    {//双击

                        // A double click on the box binds the left mouse button through
                        // ImageWidgetPressToSetBackImage, which always targets m_inputWidget and
                        // asks for the VIP check first.
                        this.ImageWidgetPressToSetBackImage(sender, e);
                        m_setDlg.setStateChanged();
                    }
                    else
                    {
                        //启用拖拽
                        UIElement draggableElement = inputWidget.Parent as UIElement;
                        // The press position in panel coordinates seeds the step-by-step movement,
                        // and capturing the mouse on the parent keeps move events coming when the
                        // pointer leaves it. The moves themselves only take effect while
                        // m_isPressForImageWidget is set.
                        _mousePressPosImageWidget = e.GetPosition(m_setDlg.HotKeySetPanel);
                        draggableElement.CaptureMouse();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same clamped drag as ImageWidget_MouseMove, here applied to the parent of the
        /// input widget. Marking the event handled keeps the move from reaching the inner text box.
        /// </summary>
        void InputWidget_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
                {
                    EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;

                    UIElement draggableElement = inputWidget.Parent as UIElement;
                    FrameworkElement drag = inputWidget.Parent as FrameworkElement;
                    // Both casts of the parent must succeed: Canvas left and top come from the
                    // UIElement, and the sizes come from the FrameworkElement.
                    if (m_isPressForImageWidget && drag != null && draggableElement != null)
                    {
                        Point _mouseDragMovePos = e.GetPosition(m_setDlg.HotKeySetPanel);
                        Point _dragElementMouseMovePos = e.GetPosition(draggableElement);
                        double _mouseDragElement_X = Canvas.GetLeft(draggableElement);
                        double _mouseDragElement_Y = Canvas.GetTop(draggableElement);
                        int _mouseDragElement_W = (int)drag.ActualWidth;
                        int _mouseDragElement_H = (int)drag.ActualHeight;

                        double m_hotKeySetPanelWidth = m_setDlg.HotKeySetPanel.Width;
                        double m_hotKeySetPanelHeight = m_setDlg.HotKeySetPanel.Height;

                        double _dragElementXW = _mouseDragElement_X + _mouseDragElement_W;
                        double _dragElementYH = _mouseDragElement_Y + _mouseDragElement_H;

                        int _mouseDragElementInnerWidth = (int)_mouseDragElement_W / 2;
                        int _mouseDragElementInnerHeight = (int)_mouseDragElement_H / 2;

                        double xMaxPanel = m_hotKeySetPanelWidth + _mouseDragElementInnerWidth;
                        double yMaxPanel = m_hotKeySetPanelHeight + _mouseDragElementInnerHeight;
                        double _cacluateXWForTop = m_hotKeySetPanelWidth - 5;
                        double _cacluateYHForTop = m_hotKeySetPanelHeight - 5;

                        // New position is the current left or top plus the pointer travel since
                        // the last step. The limits below follow the same rules as in
                        // ImageWidget_MouseMove.
                        double _movedPos_X = _mouseDragElement_X + (_mouseDragMovePos.X - _mousePressPosImageWidget.X);
                        double _movedPos_Y = _mouseDragElement_Y + (_mouseDragMovePos.Y - _mousePressPosImageWidget.Y);

                        GameHotKeyForTarget target_enlight = drag as GameHotKeyForTarget;
                        // A GameHotKeyForTarget in back mode, or a GameHotKeyForMouseIncremental
                        // in mouse-control mode, is kept fully inside a 5-pixel margin by
                        // SetWidgetLoaction. All other widgets use the half-size overhang limits.
                        if ((target_enlight != null && target_enlight.c_BackMode.IsChecked == true) || ((drag as GameHotKeyForMouseIncremental) != null && (drag as GameHotKeyForMouseIncremental)._mouseControlModeCheckBox.IsChecked == true))
                        {
                            //鼠标控制视角
                            SetWidgetLoaction(draggableElement, drag, _mouseDragMovePos, _dragElementMouseMovePos, _mouseDragElement_X, _mouseDragElement_Y, _movedPos_X, _movedPos_Y, _cacluateXWForTop, _cacluateYHForTop, _dragElementXW, _dragElementYH, _mouseDragElement_W, _mouseDragElement_H);
                        }
                        else
                        {
                            if (_mouseDragMovePos.X < -_mouseDragElementInnerWidth)
                            {
                                if (_mouseDragElement_X > -_mouseDragElementInnerWidth)
                                {
                                    if (_movedPos_X < -_mouseDragElementInnerWidth)
                                    {
                                        _movedPos_X = -_mouseDragElementInnerWidth;

                                    }
                                    Canvas.SetLeft(draggableElement, _movedPos_X);
                                }
                            }
                            else if (_mouseDragMovePos.X > xMaxPanel)
                            {
                                if (_dragElementXW < xMaxPanel)
                                {
                                    if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                                    {
                                        _movedPos_X = xMaxPanel - _mouseDragElement_W;
                                    }
                                    Canvas.SetLeft(draggableElement, _movedPos_X);
                                }
                            }
                            else
                            {
                                if (_movedPos_X < -_mouseDragElementInnerWidth)
                                {
                                    _movedPos_X = -_mouseDragElementInnerWidth;
                                }
                                else if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                                {
                                    _movedPos_X = (xMaxPanel - _mouseDragElement_W);
                                }
                                bool isSet = true;
                                if (_mouseDragElement_X == -_mouseDragElementInnerWidth)
                                {
                                    if (_dragElementMouseMovePos.X < _dragElementMousePressPos.X - 2)
                                    {
                                        isSet = false;
                                    }
                                    else
                                    {
                                        _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                                    }
                                }
                                else if (_dragElementXW == xMaxPanel)
                                {
                                    if (_dragElementMouseMovePos.X > _dragElementMousePressPos.X)
                                    {
                                        isSet = false;
                                    }
                                    else
                                    {
                                        _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                                    }
                                }
                                if (isSet)
                                {
                                    Canvas.SetLeft(draggableElement, _movedPos_X);
                                }
                            }

                            if (_mouseDragMovePos.Y < -_mouseDragElementInnerHeight)
                            {
                                if (_mouseDragElement_Y > -_mouseDragElementInnerHeight)
                                {
                                    if (_movedPos_Y < -_mouseDragElementInnerHeight)
                                    {
                                        _movedPos_Y = -_mouseDragElementInnerHeight;
                                    }
                                    Canvas.SetTop(draggableElement, _movedPos_Y);
                                }
                            }
                            else if (_mouseDragMovePos.Y > yMaxPanel)
                            {
                                if (_dragElementYH < yMaxPanel)
                                {
                                    if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                                    {
                                        _movedPos_Y = yMaxPanel - _mouseDragElement_H;
                                    }
                                    Canvas.SetTop(draggableElement, _movedPos_Y);
                                }
                            }
                            else
                            {
                                if (_movedPos_Y < -_mouseDragElementInnerHeight)
                                {
                                    _movedPos_Y = -_mouseDragElementInnerHeight;
                                }
                                else if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                                {
                                    _movedPos_Y = (yMaxPanel - _mouseDragElement_H);
                                }
                                bool isSet = true;
                                if (_mouseDragElement_Y == -_mouseDragElementInnerHeight)
                                {
                                    if (_dragElementMouseMovePos.Y < _dragElementMousePressPos.Y)
                                    {
                                        isSet = false;
                                    }
                                    else
                                    {
                                        _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                                    }
                                }
                                else if (_dragElementYH == yMaxPanel)
                                {
                                    if (_dragElementMouseMovePos.Y > _dragElementMousePressPos.Y)
                                    {
                                        isSet = false;
                                    }
                                    else
                                    {
                                        _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                                    }
                                }
                                if (isSet)
                                {
                                    Canvas.SetTop(draggableElement, _movedPos_Y);
                                }
                            }
                        }

                        // Stores the pointer for the next step and marks that a drag happened.
                        _mousePressPosImageWidget.X = _mouseDragMovePos.X;
                        _mousePressPosImageWidget.Y = _mouseDragMovePos.Y;
                        m_isDraggingForImageWidget = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the capture taken in InputWidget_MouseDown. The press flag and drag state
        /// belong to the image element's handlers and are left unchanged here.
        /// </summary>
        void InputWidget_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;
                UIElement draggableElement = inputWidget.Parent as UIElement;
                draggableElement.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Binds a wheel turn over the input box as wheel-up or wheel-down and reports the change
        /// to the dialog.
        /// </summary>
        void InputWidget_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;

                this.InputWidgetWheelToSetBackImage(inputWidget, e);
                m_setDlg.setStateChanged();
            }
        }

        #endregion

        #region ImageWidget事件方法

        /// <summary>
        /// Left press on the element: a double click binds the left mouse button, and a single
        /// press brings the element to the front and starts a drag. Middle, right and side buttons
        /// bind that button, but only while the input widget exists and is enabled. The event is
        /// always marked handled so parent elements do not react to the press.
        /// </summary>
        void ImageWidget_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                int curTime = e.Timestamp;
                // Uses its own timestamp, kept apart from _inputClickTime, and the same 250 ms
                // rule as the input box.
                int olderTime = curTime - _iamgeClickTime;
                _iamgeClickTime = curTime;
                if (olderTime <= 250 && e.ClickCount >= 2)
                {//双击
                    this.ImageWidgetPressToSetBackImage(sender, e);
                    m_setDlg.setStateChanged();
                }
                else
                {
                    //按下左键 
                    this.Check_ZIndex(sender, m_setDlg.HotKeySetPanel, true);

                    // Check_ZIndex has already raised the element above its siblings, so it stays
                    // on top while dragged. The press flag now lets the move handlers run.
                    m_isPressForImageWidget = true;
                    UIElement draggableElement = sender as UIElement;
                    // Two anchors are stored before the capture: the panel position for
                    // step-by-step movement, and the offset inside the element for the edge
                    // re-anchoring in the move handler.
                    _mousePressPosImageWidget = e.GetPosition(m_setDlg.HotKeySetPanel);
                    _dragElementMousePressPos = e.GetPosition(draggableElement);
                    draggableElement.CaptureMouse();
                }
            }
            else if (e.MiddleButton == System.Windows.Input.MouseButtonState.Pressed || e.RightButton == System.Windows.Input.MouseButtonState.Pressed || e.ChangedButton > System.Windows.Input.MouseButton.Right)
            {
                //按下中键或右键或侧键

                if (m_inputWidget != null && m_inputWidget.IsEnabled)
                {
                    this.ImageWidgetPressToSetBackImage(sender, e);

                    m_setDlg.setStateChanged();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moves the pressed element around HotKeySetPanel. The horizontal and vertical axes are
        /// clamped separately, and the position is written only through Canvas.SetLeft and
        /// Canvas.SetTop.
        /// </summary>
        void ImageWidget_MouseMove(object sender, MouseEventArgs e)
        {
            
            e.Handled = true;
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                UIElement draggableElement = sender as UIElement;
                FrameworkElement drag = sender as FrameworkElement;

                

                // Moves only during a drag started by a left press on this element. The sender
                // must be a FrameworkElement because ActualWidth and ActualHeight are needed.
                if (m_isPressForImageWidget && drag != null && draggableElement != null)
                {
                    Point _mouseDragMovePos = e.GetPosition(m_setDlg.HotKeySetPanel);
                    Point _dragElementMouseMovePos = e.GetPosition(draggableElement);
                    // Canvas.GetLeft and Canvas.GetTop return NaN when never set, and NaN would
                    // spread into every computed position. The element is therefore expected to
                    // have been placed on the canvas explicitly.
                    double _mouseDragElement_X = Canvas.GetLeft(draggableElement);
                    double _mouseDragElement_Y = Canvas.GetTop(draggableElement);
                    // Sizes are cut to whole pixels, so the limits and the edge equality tests
                    // below work on integer offsets.
                    int _mouseDragElement_W = (int)drag.ActualWidth;
                    int _mouseDragElement_H = (int)drag.ActualHeight;

                    double m_hotKeySetPanelWidth = m_setDlg.HotKeySetPanel.Width;
                    double m_hotKeySetPanelHeight = m_setDlg.HotKeySetPanel.Height;

                    double _dragElementXW = _mouseDragElement_X + _mouseDragElement_W;
                    double _dragElementYH = _mouseDragElement_Y + _mouseDragElement_H;

                    // Half the element size: in the normal mode an element may hang outside the
                    // panel by up to half its width or height. Example: width 60 gives 30, so left
                    // is held at -30 or more; with an 800-wide panel, xMaxPanel is 830 and left is
                    // at most 770.
                    int _mouseDragElementInnerWidth = (int)_mouseDragElement_W / 2;
                    int _mouseDragElementInnerHeight = (int)_mouseDragElement_H / 2;

                    double xMaxPanel = m_hotKeySetPanelWidth + _mouseDragElementInnerWidth;
                    double yMaxPanel = m_hotKeySetPanelHeight + _mouseDragElementInnerHeight;
                    // Limits with a 5-pixel margin. They are passed only to SetWidgetLoaction,
                    // where the whole element must stay inside the panel.
                    double _cacluateXWForTop = m_hotKeySetPanelWidth - 5;
                    double _cacluateYHForTop = m_hotKeySetPanelHeight - 5;

                    // Proposed position is the current left plus the pointer travel since the last
                    // step. Example: left 100, last pointer x 300 and pointer now at 320 give 120.
                    double _movedPos_X = _mouseDragElement_X + (_mouseDragMovePos.X - _mousePressPosImageWidget.X);
                    double _movedPos_Y = _mouseDragElement_Y + (_mouseDragMovePos.Y - _mousePressPosImageWidget.Y);

                    GameHotKeyForTarget target_enlight = drag as GameHotKeyForTarget;
                    // This mode test matches the one in InputWidget_MouseMove, so both drag
                    // handles of a widget follow the same limits.
                    if ((target_enlight != null && target_enlight.c_BackMode.IsChecked == true) || ((drag as GameHotKeyForMouseIncremental) != null && (drag as GameHotKeyForMouseIncremental)._mouseControlModeCheckBox.IsChecked == true))
                    {
                        SetWidgetLoaction(draggableElement, drag, _mouseDragMovePos, _dragElementMouseMovePos, _mouseDragElement_X, _mouseDragElement_Y, _movedPos_X, _movedPos_Y, _cacluateXWForTop, _cacluateYHForTop, _dragElementXW, _dragElementYH, _mouseDragElement_W, _mouseDragElement_H);
                    }
                    else
                    {
                        // Pointer beyond the left limit: the element moves once more only if it is
                        // not yet at the limit, and the move is clamped there. It then stops at
                        // the edge instead of following the pointer out.
                        if (_mouseDragMovePos.X < -_mouseDragElementInnerWidth)
                        {
                            if (_mouseDragElement_X > -_mouseDragElementInnerWidth)
                            {
                                if (_movedPos_X < -_mouseDragElementInnerWidth)
                                {
                                    _movedPos_X = -_mouseDragElementInnerWidth;

                                }
                                Canvas.SetLeft(draggableElement, _movedPos_X);
                            }
                        }
                        else if (_mouseDragMovePos.X > xMaxPanel)
                        {
                            // Pointer beyond the right limit: the mirror case. The element moves
                            // only while its right edge is still short of xMaxPanel.
                            if (_dragElementXW < xMaxPanel)
                            {
                                if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                                {
                                    _movedPos_X = xMaxPanel - _mouseDragElement_W;
                                }
                                Canvas.SetLeft(draggableElement, _movedPos_X);
                            }
                        }
                        else
                        {
                            // Pointer inside the limits: the proposed left is clamped to the range
                            // from minus half the width to xMaxPanel minus the width.
                            if (_movedPos_X < -_mouseDragElementInnerWidth)
                            {
                                _movedPos_X = -_mouseDragElementInnerWidth;
                            }
                            else if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                            {
                                _movedPos_X = (xMaxPanel - _mouseDragElement_W);
                            }
                            bool isSet = true;
                            // Element held exactly at the left limit: it stays put until the
                            // pointer, measured inside the element, comes back to within 2 pixels
                            // of the grab point. Its left is then computed from the pointer so the
                            // grab point sits under it again. Example: grabbed 20 px in, left -30,
                            // pointer at panel x 5 gives 35 inside, so left becomes 5 - 20 = -15.
                            if (_mouseDragElement_X == -_mouseDragElementInnerWidth)
                            {
                                if (_dragElementMouseMovePos.X < _dragElementMousePressPos.X - 2)
                                {
                                    isSet = false;
                                }
                                else
                                {
                                    _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                                }
                            }
                            else if (_dragElementXW == xMaxPanel)
                            {
                                // Counterpart at the right limit: the element stays put while the
                                // pointer is right of the grab point, and otherwise it is put back
                                // under the pointer.
                                if (_dragElementMouseMovePos.X > _dragElementMousePressPos.X)
                                {
                                    isSet = false;
                                }
                                else
                                {
                                    _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                                }
                            }
                            if (isSet)
                            {
                                Canvas.SetLeft(draggableElement, _movedPos_X);
                            }
                        }

                        // The vertical axis repeats the horizontal logic using heights and the top
                        // edge. The re-anchor test at the top limit has no 2-pixel allowance.
                        if (_mouseDragMovePos.Y < -_mouseDragElementInnerHeight)
                        {
                            if (_mouseDragElement_Y > -_mouseDragElementInnerHeight)
                            {
                                if (_movedPos_Y < -_mouseDragElementInnerHeight)
                                {
                                    _movedPos_Y = -_mouseDragElementInnerHeight;
                                }
                                Canvas.SetTop(draggableElement, _movedPos_Y);
                            }
                        }
                        else if (_mouseDragMovePos.Y > yMaxPanel)
                        {
                            if (_dragElementYH < yMaxPanel)
                            {
                                if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                                {
                                    _movedPos_Y = yMaxPanel - _mouseDragElement_H;
                                }
                                Canvas.SetTop(draggableElement, _movedPos_Y);
                            }
                        }
                        else
                        {
                            if (_movedPos_Y < -_mouseDragElementInnerHeight)
                            {
                                _movedPos_Y = -_mouseDragElementInnerHeight;
                            }
                            else if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                            {
                                _movedPos_Y = (yMaxPanel - _mouseDragElement_H);
                            }
                            bool isSet = true;
                            if (_mouseDragElement_Y == -_mouseDragElementInnerHeight)
                            {
                                if (_dragElementMouseMovePos.Y < _dragElementMousePressPos.Y)
                                {
                                    isSet = false;
                                }
                                else
                                {
                                    _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                                }
                            }
                            else if (_dragElementYH == yMaxPanel)
                            {
                                if (_dragElementMouseMovePos.Y > _dragElementMousePressPos.Y)
                                {
                                    isSet = false;
                                }
                                else
                                {
                                    _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                                }
                            }
                            if (isSet)
                            {
                                Canvas.SetTop(draggableElement, _movedPos_Y);
                            }
                        }
                    }

                    // Stores the pointer for the next step, and records that a drag happened so
                    // the release reports a state change.
                    _mousePressPosImageWidget.X = _mouseDragMovePos.X;
                    _mousePressPosImageWidget.Y = _mouseDragMovePos.Y;
                    m_isDraggingForImageWidget = true;
                }
            }
        }

        /// <summary>
        /// 设置widget位置
        /// </summary>
        protected void SetWidgetLoaction(UIElement draggableElement, FrameworkElement drag, Point _mouseDragMovePos, Point _dragElementMouseMovePos, double _mouseDragElement_X, double _mouseDragElement_Y, double _movedPos_X, double _movedPos_Y, double xMaxPanel, double yMaxPanel, double _dragElementXW, double _dragElementYH, double _mouseDragElement_W, double _mouseDragElement_H)
        {
            //X
            if (_mouseDragMovePos.X < 5)
            {
                // Pointer left of the 5-pixel margin: the element moves only while it is still
                // right of the margin, and left is clamped to 5.
                if (_mouseDragElement_X > 5)
                {
                    if (_movedPos_X < 5)
                    {
                        _movedPos_X = 5;

                    }
                    Canvas.SetLeft(draggableElement, _movedPos_X);
                }
            }
            else if (_mouseDragMovePos.X > xMaxPanel)
            {
                // Here xMaxPanel is the panel width minus 5, as passed by both callers. Example:
                // with an 800-wide panel and a 60-wide element, left stops at 735.
                if (_dragElementXW < xMaxPanel)
                {
                    if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                    {
                        _movedPos_X = xMaxPanel - _mouseDragElement_W;
                    }
                    Canvas.SetLeft(draggableElement, _movedPos_X);
                }
            }
            else
            {

                // Pointer inside: the proposed left is clamped to the range from 5 to xMaxPanel
                // minus the width.
                if (_movedPos_X < 5)
                {
                    _movedPos_X = 5;
                }
                else if ((_movedPos_X + _mouseDragElement_W) > xMaxPanel)
                {
                    _movedPos_X = (xMaxPanel - _mouseDragElement_W);
                }
                bool isSet = true;
                // At the left margin the element waits until the pointer is back at the grab point
                // inside it. It is re-anchored under the pointer only when its width differs from
                // drag.MaxWidth; otherwise the clamped value is kept.
                if (_mouseDragElement_X == 5)
                {
                    if (_dragElementMouseMovePos.X < _dragElementMousePressPos.X)
                    {
                        isSet = false;
                    }
                    else
                    {
                        if (_mouseDragElement_W != drag.MaxWidth)
                        {
                            _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                        }
                    }
                }
                else if (_dragElementXW == xMaxPanel)
                {
                    if (_dragElementMouseMovePos.X > _dragElementMousePressPos.X)
                    {
                        isSet = false;
                    }
                    else
                    {
                        _movedPos_X = _mouseDragMovePos.X - _dragElementMousePressPos.X;
                    }
                }
                if (isSet)
                {
                    Canvas.SetLeft(draggableElement, _movedPos_X);
                }
            }

            //Y
            if (_mouseDragMovePos.Y < 5)
            {
                // The top margin mirrors the left one, using the height and the yMaxPanel limit.
                if (_mouseDragElement_Y > 5)
                {
                    if (_movedPos_Y < 5)
                    {
                        _movedPos_Y = 5;
                    }
                    Canvas.SetTop(draggableElement, _movedPos_Y);
                }
            }
            else if (_mouseDragMovePos.Y > yMaxPanel)
            {
                // Bottom side: yMaxPanel is the panel height minus 5, so the bottom edge stays 5
                // pixels inside the panel.
                if (_dragElementYH < yMaxPanel)
                {
                    if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                    {

                        _movedPos_Y = yMaxPanel - _mouseDragElement_H;
                    }
                    Canvas.SetTop(draggableElement, _movedPos_Y);
                }
            }
            else
            {
                if (_movedPos_Y < 5)
                {
                    _movedPos_Y = 5;
                }
                else if ((_movedPos_Y + _mouseDragElement_H) > yMaxPanel)
                {
                    _movedPos_Y = (yMaxPanel - _mouseDragElement_H);
                }

                bool isSet = true;
                if (_mouseDragElement_Y == 5)
                {
                    if (_dragElementMouseMovePos.Y < _dragElementMousePressPos.Y)
                    {
                        isSet = false;
                    }
                    else
                    {
                        if (_mouseDragElement_H != drag.MaxWidth)
                        {
                            _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                        }
                    }
                }
                else if (_dragElementYH == yMaxPanel)
                {
                    // At the bottom limit the element stays put while the pointer is below the
                    // grab point, and otherwise it is put back under the pointer.
                    if (_dragElementMouseMovePos.Y > _dragElementMousePressPos.Y)
                    {
                        isSet = false;
                    }
                    else
                    {
                        _movedPos_Y = _mouseDragMovePos.Y - _dragElementMousePressPos.Y;
                    }
                }
                if (isSet)
                {
                    Canvas.SetTop(draggableElement, _movedPos_Y);
                }
            }

            // After a move, a GameHotKeyForTarget redraws its attached ellipse through
            // RefreshAppandEllipse so it follows the new position.
            GameHotKeyForTarget target_enlight = drag as GameHotKeyForTarget;
            if (target_enlight != null) target_enlight.RefreshAppandEllipse();
        }

        /// <summary>
        /// Ends a drag on the element: clears the press flag, releases the capture and reports a
        /// state change only if at least one move step ran. It then resets the drag flag for the
        /// next press.
        /// </summary>
        void ImageWidget_MouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
            {
                m_isPressForImageWidget = false;
                UIElement draggableElement = sender as UIElement;
                draggableElement.ReleaseMouseCapture();
                if (m_isDraggingForImageWidget)
                {
                    m_setDlg.setStateChanged();
                    m_isDraggingForImageWidget = false;
                }
            }
        }

        /// <summary>
        /// Focusable is true only while the pointer is over the element, so focus calls such as the
        /// one in InputWidget_MouseDown can succeed then.
        /// </summary>
        void ImageWidget_MouseEnter(object sender, MouseEventArgs e)
        {
            m_element.Focusable = true;
        }

        /// <summary>
        /// Once the pointer leaves, the element can no longer take focus.
        /// </summary>
        void ImageWidget_MouseLeave(object sender, MouseEventArgs e)
        {
            m_element.Focusable = false;
        }
        #endregion

        #region 键盘事件方法

        /// <summary>
        /// Turns the key into one virtual-key code and adds it once. Alt combinations arrive as
        /// Key.System with the real key in SystemKey. Left and right Shift, Ctrl and Alt become the
        /// generic codes 16, 17 and 18, and F10 becomes 121, so either Ctrl key followed by A is
        /// stored as 17 followed by A's code.
        /// </summary>
        void KeyDownAddCache(KeyEventArgs e)
        {

            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            int keyCode = System.Windows.Input.KeyInterop.VirtualKeyFromKey(key);

            if (key == Key.LeftShift || key == Key.RightShift)
            {
                keyCode = 16;
            }
            else if (key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                keyCode = 17;
            }
            else if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                keyCode = 18;
            }
            else if (key == Key.F10)
            {
                keyCode = 121;
            }

            //增加键码
            if (_keyHandleList != null && !_keyHandleList.Contains(keyCode))
            {
                // The Contains check stops auto-repeat KeyDown events for a held key from adding
                // the same code again, so the list holds each held key once.
                _keyHandleList.Add(keyCode);
            }
        }

        /// <summary>
        /// Applies the same conversion as KeyDownAddCache so that releasing a key removes exactly
        /// the code its press added. A code that is not in the list is ignored.
        /// </summary>
        void KeyUpRemoveCache(KeyEventArgs e)
        {
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            int keyCode = System.Windows.Input.KeyInterop.VirtualKeyFromKey(key);

            if (key == Key.LeftShift || key == Key.RightShift)
            {
                keyCode = 16;
            }
            else if (key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                keyCode = 17;
            }
            else if (key == Key.LeftAlt || key == Key.RightAlt)
            {
                keyCode = 18;
            }
            else if (key == Key.F10)
            {
                keyCode = 121;
            }

            //移除键码
            if (_keyHandleList != null && _keyHandleList.Contains(keyCode))
            {
                _keyHandleList.Remove(keyCode);
            }
        }


        /// <summary>
        /// Order matters: the key is cached before CheckInputText, so keyInputCheckMixKey counts it
        /// among the held keys. Handling the preview event keeps the key away from the text box,
        /// whose text is set only through setText. Every key press reports a state change.
        /// </summary>
        void InputWidget_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {

                KeyDownAddCache(e);

                this.CheckInputText(sender, e);
                e.Handled = true;
                m_setDlg.setStateChanged();


            }
        }

        /// <summary>
        /// Removes the released key from the held list and asks the dialog to check this input's
        /// text against the others for conflicts.
        /// </summary>
        void InputWidget_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget)
            {
                KeyUpRemoveCache(e);

                EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;

                e.Handled = true;
                if (m_setDlg.InputWidgetCheckAllInputTextConflict(inputWidget))
                {
                    return;
                }


            }
        }

        /// <summary>
        /// Computes the code from e.Key, then replaces it for the Shift and Ctrl keys and for Alt
        /// and F10, which WPF reports as Key.System with the real key in SystemKey. Widgets of the
        /// listed types accept only single keys through keyInputCheck; all others go through
        /// keyInputCheckMixKey, which can build two-key combinations from the held list.
        /// </summary>
        private void CheckInputText(object sender, KeyEventArgs e)
        {
            EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget = sender as EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget;


            int keycode = System.Windows.Input.KeyInterop.VirtualKeyFromKey(e.Key);


            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                keycode = 16;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                keycode = 17;
            }
            else if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                keycode = 18;
            }
            else if (e.SystemKey == Key.F10)
            {
                keycode = 121;
            }

            // The same type list appears in setText and InitCheckMixKeyOrSingleKey. Changing one
            // without the others makes binding, restoring and resizing disagree for that type.
            if (this.m_element is GameHotKeyForDirection || this.m_element is GameHotKeyForFourViewSlide || this.m_element is GameHotKeyForTarget || this.m_element is GameHotKeyForViewingAngle || this.m_element is GameHotKeyForRightMouseMove || this.m_element is GameHotKeyForFire || this.m_element is GameHotKeyForViewSlide || this.m_element is GameHotKeyForMouseIncremental || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection)
            {
                this.keyInputCheck(inputWidget, keycode);
            }
            else
            {
                this.keyInputCheckMixKey(inputWidget, keycode);
            }
        }

        #endregion

        void ImageWidget_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Puts the element back to Z-index 0 through Check_ZIndex.
        /// </summary>
        void ImageWidget_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Check_ZIndex(sender, m_setDlg.HotKeySetPanel, false);
        }

        /// <summary>
        /// Binds the pressed mouse button as the hot key. Middle is always bound; right is bound
        /// unless the input is flagged RIGHT_MOUSE_CLICK_MOVE; left only after the VIP check; side
        /// buttons through MouseSlideButtonSet. The text box is cleared before each binding so the
        /// new text replaces it.
        /// </summary>
        public void InputWidgetPressToSetBackImage(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, MouseButtonEventArgs e)
        {
            //按下鼠标中间设置按键
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                inputWidget.GetSetInputTextBox.Text = "";
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE);
            }
            // 右键
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                //按下鼠标右键设置按键
                if (!GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(m_inputWidget.Flag))
                {
                    // The right-button branch works on m_inputWidget, the registered input, rather
                    // than on the inputWidget argument.
                    m_inputWidget.GetSetInputTextBox.Text = "";
                    this.keyInputCheck(m_inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT);
                }

            }
            else if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                //首先判断vip
                if (!AppCenterConstant.checkIsVip(this.m_setDlg)) return;
                // Reached only when checkIsVip passed. A failed check leaves the current binding
                // and text unchanged.
                inputWidget.GetSetInputTextBox.Text = "";
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);

            }
            else this.MouseSlideButtonSet(inputWidget, e);


        }

        /// <summary>
        /// Maps the wheel direction to a code: a positive Delta binds wheel-up and a negative one
        /// binds wheel-down. The VIP check runs first. A Delta of 0 clears the text box without
        /// binding anything.
        /// </summary>
        public void InputWidgetWheelToSetBackImage(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, MouseWheelEventArgs e)
        {
            //首先判断vip
            if (!AppCenterConstant.checkIsVip(this.m_setDlg)) return;
            inputWidget.GetSetInputTextBox.Text = "";
            if (e.Delta > 0)
            {
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_UP);
            }
            else if (e.Delta < 0)
            {
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_WHEEL_DOWN);
            }
        }

        /// <summary>
        /// Same button mapping as InputWidgetPressToSetBackImage, but always applied to
        /// m_inputWidget and skipped entirely when no input widget is registered. Presses on the
        /// image element and double clicks use it.
        /// </summary>
        public void ImageWidgetPressToSetBackImage(object sender, MouseButtonEventArgs e)
        {
            //按下鼠标设置按键
            if (m_inputWidget != null)
            {
                //按下鼠标中间设置按键
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    m_inputWidget.GetSetInputTextBox.Text = "";
                    this.keyInputCheck(m_inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE);
                }
                // 右键
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    //按下鼠标右键设置按键
                    if (!GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(m_inputWidget.Flag))
                    {
                        m_inputWidget.GetSetInputTextBox.Text = "";
                        this.keyInputCheck(m_inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT);
                    }

                }
                else if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    //首先判断vip
                    if (!AppCenterConstant.checkIsVip(this.m_setDlg)) return;
                    m_inputWidget.GetSetInputTextBox.Text = "";
                    this.keyInputCheck(m_inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT);

                }
                else this.MouseSlideButtonSet(m_inputWidget, e);

            }
        }

        /// <summary>
        /// VIP-gated binding of the two side buttons. Any other ChangedButton changes nothing, and
        /// the text box is cleared only when a side button matched.
        /// </summary>
        private void MouseSlideButtonSet(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, MouseButtonEventArgs e)
        {
            if (!AppCenterConstant.checkIsVip(this.m_setDlg)) return;
            if (e.ChangedButton == System.Windows.Input.MouseButton.XButton1)
            {
                inputWidget.GetSetInputTextBox.Text = "";
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_4);
            }
            else if (e.ChangedButton == System.Windows.Input.MouseButton.XButton2)
            {
                inputWidget.GetSetInputTextBox.Text = "";
                this.keyInputCheck(inputWidget, GameHotkeyConstant.CUSTOM_MOUSE_SIDE_CODE_5);
            }
        }

        /// <summary>
        /// Applies a bound text to the widget and registers it with the dialog. For inputs flagged
        /// RIGHT_MOUSE_CLICK_MOVE or LEFT_MOUSE_CONTROLLER, the localized right or left mouse label
        /// is not stored in ShowText. The previous keyboard text therefore stays as the one shown
        /// for that input.
        /// </summary>
        public void setText(string text, EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget)
        {
            if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(text))
                {
                    this.ShowText = text;
                }
            }
            else if (GameHotkeyConstant.ToolboxType.LEFT_MOUSE_CONTROLLER.ToString().ToUpper().Equals(inputWidget.Flag))
            {
                if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.left").Equals(text)) this.ShowText = text;
            }
            else this.ShowText = text;
            // A mouse-button label is not written into the text box. Resizable widgets are
            // measured with an empty string instead, which MeasureTextWidth turns into the
            // 55-pixel minimum.
            if (CommonHelper.GetLanguageStr("tg.game.control.mouse.middle").Equals(text) || CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(text) || CommonHelper.GetLanguageStr("tg.game.control.mouse.left").Equals(text))
            {
                if (!(this.m_element is GameHotKeyForDirection || this.m_element is GameHotKeyForFourViewSlide || this.m_element is GameHotKeyForTarget || this.m_element is GameHotKeyForViewingAngle || this.m_element is GameHotKeyForRightMouseMove || this.m_element is GameHotKeyForFire || this.m_element is GameHotKeyForViewSlide || this.m_element is GameHotKeyForMouseIncremental || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection))
                {
                    double textWidth = MeasureTextWidth(this.m_element, "", inputWidget._input.FontSize, inputWidget._input.FontFamily.ToString());
                    this.ResizeGridWidget(textWidth);
                }
            }
            else
            {
                // Keyboard text is shown in the box and synced to the dialog under this element.
                // Widgets outside the type list then grow or shrink to fit the text.
                inputWidget.SetInputText(text);
                m_setDlg.AddHotKeyNameBySync(m_element, text);
                if (!(this.m_element is GameHotKeyForDirection || this.m_element is GameHotKeyForFourViewSlide || this.m_element is GameHotKeyForTarget || this.m_element is GameHotKeyForViewingAngle || this.m_element is GameHotKeyForRightMouseMove || this.m_element is GameHotKeyForFire || this.m_element is GameHotKeyForViewSlide || this.m_element is GameHotKeyForMouseIncremental || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection))
                {
                    double textWidth = MeasureTextWidth(this.element, text, inputWidget._input.FontSize, inputWidget._input.FontFamily.ToString());
                    this.ResizeGridWidget(textWidth);
                }
            }
            // Only non-empty text is registered, so setText(oldText) with an empty oldText adds
            // nothing to the dialog. oldText then follows this text, with the same mouse-label
            // exceptions as ShowText.
            if (text != null && text != string.Empty)
            {
                m_setDlg.setInputText(text, inputWidget);
                if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
                {
                    if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(text))
                    {
                        this.oldText = text;
                    }
                }
                else if (GameHotkeyConstant.ToolboxType.LEFT_MOUSE_CONTROLLER.ToString().ToUpper().Equals(inputWidget.Flag))
                {
                    if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.left").Equals(text)) this.oldText = text;
                }
                else this.oldText = text;
            }
        }

        /// <summary>
        /// 按文本宽度调整widget宽度，保持中心位置不变
        /// </summary>
        private void ResizeGridWidget(double textWidth)
        {
            // Changes the width while keeping the centre fixed. Example: left 100 and width 55
            // give a centre of 127.5, and a new width of 75 moves left to 90. While the widget is
            // hidden, the width is only recorded in _hotKeyLoadingWidth. A ScaleTransform, if
            // present, is centred horizontally on the current width.
            GameHotKeyGridWidget gridWidget = this.m_element as GameHotKeyGridWidget;
            if (gridWidget != null)
            {
                if (gridWidget.IsVisible)
                {
                    double centerX = Canvas.GetLeft(gridWidget) + gridWidget.Width / 2;
                    if (textWidth != gridWidget.Width)
                    {
                        gridWidget.Width = textWidth;
                        Canvas.SetLeft(gridWidget, centerX - textWidth / 2);
                    }
                }
                else
                {
                    _hotKeyLoadingWidth = textWidth;
                }

                ScaleTransform scaleTransform = gridWidget.RenderTransform as ScaleTransform;
                if (scaleTransform != null)
                {
                    scaleTransform.CenterX = gridWidget.Width / 2;
                }
            }
        }

        /// <summary>
        /// Measures the text in the input's font at the element's DPI and adds 35 pixels of
        /// padding, with a floor of 55 for text narrower than 20 pixels. Example: 40 px of text
        /// gives 75, while 12 px of text or an empty string gives 55.
        /// </summary>
        private double MeasureTextWidth(UIElement element, string text, double fontSize, string fontFamily)
        {

            FormattedText ft = new FormattedText(
                    text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(fontFamily.ToString()),
                    fontSize,
                    Brushes.Black,
                    VisualTreeHelper.GetDpi(element).PixelsPerDip);


            if (ft.WidthIncludingTrailingWhitespace < 20)
            {
                return 55;
            }
            return ft.WidthIncludingTrailingWhitespace + 35;
        }


        public void InitCheckMixKeyOrSingleKey(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, string code)
        {
            // Restores a saved binding from its string form. Single-key widget types translate it
            // with KeyCodeMap.getKeyCode. Other types treat a string containing COMBINATION_SYMBOL
            // as a combination of two numeric codes, and anything else as one numeric code.
            if (this.m_element is GameHotKeyForDirection || this.m_element is GameHotKeyForFourViewSlide || this.m_element is GameHotKeyForTarget || this.m_element is GameHotKeyForViewingAngle || this.m_element is GameHotKeyForRightMouseMove || this.m_element is GameHotKeyForFire || this.m_element is GameHotKeyForViewSlide || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom || this.m_element is EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection || this.m_element is GameHotKeyForMouseIncremental)
            {
                int keyCode = KeyCodeMap.getKeyCode(code);
                this.keyInputCheck(inputWidget, keyCode);
            }
            else
            {
                //混合组合键
                if (code.Contains(EvlaZo.Common.GameHotkeyConstant.COMBINATION_SYMBOL))
                {
                    //code为组合键
                    string[] codes = code.Split('+');

                    // Splitting on '+' turns "17 + 18" into "17 " and " 18", which are trimmed and
                    // parsed to 17 and 18. Only the first two parts are used. Fewer than two
                    // parts, or an empty first or second part, ends the restore without changing
                    // anything.
                    if (codes.Length >= 2)
                    {
                        if (EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(codes[0])
                            || EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(codes[1]))
                        {
                            return;
                        }

                        int code1 = EvlaZo.Common.StringHelper.ParseInt(codes[0].Trim());
                        int code2 = EvlaZo.Common.StringHelper.ParseInt(codes[1].Trim());

                        // An invalid code in either half brings back the previous text through
                        // setText(oldText).
                        if (!KeyCodeMap.isValidKey(code1))
                        {
                            setText(this.oldText, inputWidget);
                            return;
                        }
                        if (!KeyCodeMap.isValidKey(code2))
                        {
                            setText(this.oldText, inputWidget);
                            return;
                        }


                        string aKey = KeyCodeMap.getKey(code1);
                        string bKey = KeyCodeMap.getKey(code2);

                        //比如 CTRL + F1 中有一个是系统热键，则是按键无效
                        if (m_setDlg.isSetSystemKey(aKey + " + " + bKey) || m_setDlg.isSetSystemKey(bKey + " + " + aKey))
                        {
                            // A combination registered as a system hot key, in either order, is
                            // refused with a warning and the previous text is brought back.
                            setText(this.oldText, inputWidget);
                            m_setDlg.warnLeftTip(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.warn.systemkey.conflict"));
                            return;
                        }
                        //先变换背景颜色
                        string mixKey = aKey + " + " + bKey;
                        // Unlike the keyboard paths, this path releases the old binding only when
                        // oldText is non-empty.
                        if ((this.oldText != null && this.oldText != string.Empty))
                        {
                            if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
                            {
                                if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(mixKey))
                                {
                                    m_setDlg.removeInputText(this.oldText, inputWidget);
                                }
                            }
                            else
                            {
                                m_setDlg.removeInputText(this.oldText, inputWidget);

                            }

                            // If exactly one widget is still listed under the old text after this
                            // one left it, that widget's background is reset through
                            // ResetWidgetBackGroundImage.
                            List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[this.oldText] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                            if (inputwidgt != null && inputwidgt.Count == 1)
                            {
                                m_setDlg.ResetWidgetBackGroundImage(inputwidgt[0], null, oldText);
                            }
                        }
                        // Passes 0 as the code because a combination has no single key code. The
                        // combined text is passed along for the default style.
                        this.ChangeBackgroundAndBorderByKeyCode(inputWidget, 0, mixKey);

                        // isExistText is asked before setText registers the text, so it reports
                        // whether the text was already in use. The text is applied either way;
                        // when it was in use, every widget listed under it in InputTextMap is
                        // marked red.
                        if (!m_setDlg.isExistText(mixKey))
                        {
                            // 将toolbox与data绑定

                            setText(mixKey, inputWidget);

                        }
                        else
                        {
                            setText(mixKey, inputWidget);

                            if (!EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(mixKey))
                            {
                                List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[mixKey] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                                if (inputwidgt != null && inputwidgt.Count > 0)
                                {

                                    foreach (EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget var in inputwidgt)
                                    {
                                        m_setDlg.SetWidgetBackGroundImageRed(var, mixKey);
                                    }
                                }
                            }
                        }


                    }
                }
                else
                {
                    // A string without the combination symbol is parsed as one numeric key code
                    // and bound as a single key.
                    int keyCode = EvlaZo.Common.StringHelper.ParseInt(code);
                    this.keyInputCheck(inputWidget, keyCode);
                }
            }
        }

        
        /// <summary>
        /// Single-key binding used by the keyboard, mouse and restore paths. An unknown code, or a
        /// code that is a system hot key, brings back oldText (with a warning for the system key).
        /// Otherwise the old text is released in the dialog, this widget is restyled, the new text
        /// is applied, and every widget sharing it is marked red.
        /// </summary>
        public void keyInputCheck(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, int keyCode)
        {

            if (!KeyCodeMap.isValidKey(keyCode))
            {
                setText(this.oldText, inputWidget);
                return;
            }


            string key = KeyCodeMap.getKey(keyCode);

            if (m_setDlg.isSetSystemKey(key))
            {
                setText(this.oldText, inputWidget);
                m_setDlg.warnLeftTip(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.warn.systemkey.conflict"));
                return;
            }
            //先变换背景颜色
            if (this.oldText != null)
            {
                // For right-click-move inputs, binding the right-mouse label keeps the old text
                // registered. This matches setText, which does not replace oldText with that
                // label.
                if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
                {
                    if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(key))
                    {
                        m_setDlg.removeInputText(this.oldText, inputWidget);
                    }
                }
                else
                {
                    m_setDlg.removeInputText(this.oldText, inputWidget);

                }

                // oldText may be empty here, because this path checks only for null before looking
                // it up in InputTextMap.
                List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[this.oldText] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                if (inputwidgt != null && inputwidgt.Count == 1)
                {
                    m_setDlg.ResetWidgetBackGroundImage(inputwidgt[0], null, oldText);
                }
            }
            this.ChangeBackgroundAndBorderByKeyCode(inputWidget, keyCode, key);

            // Same clash handling as in InitCheckMixKeyOrSingleKey: the text is always applied,
            // and the red marking happens only when the text was already in use.
            if (!m_setDlg.isExistText(key))
            {

                setText(key, inputWidget);
            }
            else
            {
                setText(key, inputWidget);

                if (!EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(key))
                {
                    List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[key] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                    if (inputwidgt != null && inputwidgt.Count > 0)
                    {

                        foreach (EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget var in inputwidgt)
                        {
                            m_setDlg.SetWidgetBackGroundImageRed(var, key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binding path for widgets that allow combinations. It runs only when the dialog, its main
        /// form and the key list all exist. With at most one held key it runs the single-key
        /// pipeline; with two or more held keys it joins the last two after a VIP check.
        /// </summary>
        public void keyInputCheckMixKey(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget, int keyCode)
        {
            if (m_setDlg != null && m_setDlg.getMainForm() != null && _keyHandleList != null)
            {
                // With one held key, the code worked out by CheckInputText is bound as a single
                // key, exactly as keyInputCheck would do it.
                if (_keyHandleList.Count <= 1)
                {

                    if (!KeyCodeMap.isValidKey(keyCode))
                    {
                        setText(this.oldText, inputWidget);
                        return;
                    }

                    string key = KeyCodeMap.getKey(keyCode);

                    if (m_setDlg.isSetSystemKey(key))
                    {
                        setText(this.oldText, inputWidget);
                        m_setDlg.warnLeftTip(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.warn.systemkey.conflict"));
                        return;
                    }
                    //先变换背景颜色
                    if (this.oldText != null)
                    {
                        if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
                        {
                            if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(key))
                            {
                                m_setDlg.removeInputText(this.oldText, inputWidget);
                            }

                        }
                        else
                        {
                            m_setDlg.removeInputText(this.oldText, inputWidget);

                        }

                        List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[this.oldText] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                        if (inputwidgt != null && inputwidgt.Count == 1)
                        {
                            m_setDlg.ResetWidgetBackGroundImage(inputwidgt[0], null, oldText);
                        }
                    }
                    this.ChangeBackgroundAndBorderByKeyCode(inputWidget, keyCode, key);
                    if (!m_setDlg.isExistText(key))
                    {

                        setText(key, inputWidget);
                    }
                    else
                    {
                        setText(key, inputWidget);

                        if (!EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(key))
                        {
                            List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[key] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                            if (inputwidgt != null && inputwidgt.Count > 0)
                            {

                                foreach (EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget var in inputwidgt)
                                {
                                    m_setDlg.SetWidgetBackGroundImageRed(var, key);
                                }
                            }
                        }
                    }

                }
                else
                {
                    if (_keyHandleList.Count > 1)
                    {
                        //组合键首先进行vip验证
                        if (!AppCenterConstant.checkIsVip(this.m_setDlg)) return;
                        // Only the last two entries are combined. Example: holding Ctrl, then
                        // Shift, then pressing A leaves three codes, and the combination is Shift
                        // + A. Their order in the list gives the order in the text.
                        int keyCode1 = _keyHandleList.ToList()[_keyHandleList.Count - 2];

                        int keyCode2 = _keyHandleList.ToList()[_keyHandleList.Count - 1];

                        // An invalid code in either position brings back the previous text without
                        // releasing it.
                        if (!KeyCodeMap.isValidKey(keyCode1))
                        {
                            setText(this.oldText, inputWidget);
                            return;
                        }
                        if (!KeyCodeMap.isValidKey(keyCode2))
                        {
                            setText(this.oldText, inputWidget);
                            return;
                        }

                        string aKey = KeyCodeMap.getKey(keyCode1);
                        string bKey = KeyCodeMap.getKey(keyCode2);

                        //比如 CTRL + F1 中有一个是系统热键，则是按键无效
                        if (m_setDlg.isSetSystemKey(aKey + " + " + bKey) || m_setDlg.isSetSystemKey(bKey + " + " + aKey))
                        {
                            // A combination registered as a system hot key, in either order, is
                            // refused with a warning.
                            setText(this.oldText, inputWidget);
                            m_setDlg.warnLeftTip(EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.hotkey.warn.systemkey.conflict"));
                            return;
                        }
                        //先变换背景颜色
                        string mixKey;
                        if (this.oldText != null)
                        {
                            if (GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString().ToUpper().Equals(inputWidget.Flag))
                            {
                                // Here the right-mouse exception compares only the second key, not
                                // the whole combination.
                                if (!CommonHelper.GetLanguageStr("tg.game.control.mouse.right").Equals(bKey))
                                {
                                    m_setDlg.removeInputText(this.oldText, inputWidget);
                                }
                            }
                            else
                            {
                                m_setDlg.removeInputText(this.oldText, inputWidget);

                            }

                            List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[this.oldText] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                            if (inputwidgt != null && inputwidgt.Count == 1)
                            {
                                m_setDlg.ResetWidgetBackGroundImage(inputwidgt[0], null, oldText);
                            }
                        }

                        mixKey = aKey + " + " + bKey;
                        // The code of the key that triggered this call is passed along with the
                        // combined text, so the style is chosen from that key's code.
                        this.ChangeBackgroundAndBorderByKeyCode(inputWidget, keyCode, mixKey);
                        if (!m_setDlg.isExistText(mixKey))
                        {
                            // 将toolbox与data绑定

                            setText(mixKey, inputWidget);

                        }
                        else
                        {
                            setText(mixKey, inputWidget);

                            if (!EvlaZo.Common.StringHelper.IsNullOrEmpty<string>(mixKey))
                            {
                                List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget> inputwidgt = m_setDlg.InputTextMap[mixKey] as List<EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget>;
                                if (inputwidgt != null && inputwidgt.Count > 0)
                                {

                                    foreach (EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget var in inputwidgt)
                                    {
                                        m_setDlg.SetWidgetBackGroundImageRed(var, mixKey);
                                    }
                                }
                            }
                        }



                      
                    }
                }
            }
        }

        /// <summary>
        /// 根据键盘键值来设置背景色与边框
        /// </summary>
        private void ChangeBackgroundAndBorderByKeyCode(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget,int code, string text)
        {
            // Chooses a style by code. The left-mouse style is used except on fire widgets, then
            // the middle-mouse style, then the right-mouse style except on right-mouse-move
            // widgets; the right-mouse style is applied to m_inputWidget. Every other case gets
            // the default style with the given text, so a left button on a fire widget gets the
            // default style.
            bool isGameHotKeyForFire = this.m_element is GameHotKeyForFire;
            bool isGameHotKeyForRightMouseMove = this.m_element is GameHotKeyForRightMouseMove;

            if (code == GameHotkeyConstant.CUSTOM_MOUSE_CODE_LEFT && (!isGameHotKeyForFire))
            {
                this.m_setDlg.ResetWidgetBackGroundImage(inputWidget, "GAME_HOT_KEY_ONE_KEY_MOUSE_LEFT_STYLE", EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.left"));
            }
            else if (code == GameHotkeyConstant.CUSTOM_MOUSE_CODE_MIDDLE)
            {
                this.m_setDlg.ResetWidgetBackGroundImage(inputWidget, "GAME_HOT_KEY_ONE_KEY_MOUSE_MIDDLE_STYLE", EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.middle"));
            }
            else if (code == GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT && (!isGameHotKeyForRightMouseMove))
            {
                this.m_setDlg.ResetWidgetBackGroundImage(this.m_inputWidget, "GAME_HOT_KEY_ONE_KEY_MOUSE_RIGHT_STYLE", EvlaZo.Helper.CommonHelper.GetLanguageStr("tg.game.control.mouse.right"));
            }
            else
            {
                this.m_setDlg.ResetWidgetBackGroundImage(inputWidget, "GAME_HOT_KEY_ONE_KEY_DEFUALT_STYLE", text);
            }
        }

        /// <summary>
        /// 显示检查z index 置顶底层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="canvas"></param>
        /// <param name="isTopOrBottom"></param>
        private void Check_ZIndex(object sender, Canvas canvas, bool isTopOrBottom)
        {
            // Bringing the element to the front puts it one above the highest Z-index among the
            // canvas's other children. Example: others at 0 and 3 put it at 4. With no other
            // children it stays as it is. Sending it back always sets 0, and a null canvas does
            // nothing.
            UIElement draggableElement = sender as UIElement;
            if (canvas != null)
            {
                if (isTopOrBottom)
                {
                    var items = canvas.Children.OfType<UIElement>().Where(x => x != sender);
                    if (items.Count() > 0)
                    {
                        int maxZi = items.Max(x => System.Windows.Controls.Panel.GetZIndex(x));
                        System.Windows.Controls.Panel.SetZIndex(draggableElement, maxZi + 1);
                    }
                }
                else
                {
                    System.Windows.Controls.Panel.SetZIndex(draggableElement, 0);
                }
            }
        }

        /// <summary>
        /// Exposes the width that ResizeGridWidget recorded while the grid widget was hidden, and
        /// lets callers set it.
        /// </summary>
        public double HotKeyLoadingWidth
        {
            get { return _hotKeyLoadingWidth; }
            set { _hotKeyLoadingWidth = value; }
        }

        /// <summary>
        /// Text last shown for this binding. setText updates it, except for the mouse labels on
        /// right-click-move and left-mouse-controller inputs.
        /// </summary>
        public string ShowText
        {
            get { return showText; }
            set { showText = value; }
        }

        /// <summary>
        /// Detaches from the instances given to the constructor, not from ones registered later
        /// through the public Register methods, and forgets the held keys. The widgets themselves
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.UnRegisterControlForInputWidget(inputWidgt);
            this.UnRegisterControlForImageWidget(element);
            if (_keyHandleList != null) _keyHandleList.Clear();
        }

        /// <summary>
        /// Returns the binding to an empty state. The input gets the default style and empty text;
        /// held keys, remembered texts, click times and drag anchors are zeroed; and the hidden
        /// width goes back to 55. Event handlers stay attached.
        /// </summary>
        public void Clear()
        {
            if (m_inputWidget != null)
            {
                this.m_setDlg.ResetWidgetBackGroundImage(m_inputWidget, "GAME_HOT_KEY_ONE_KEY_DEFUALT_STYLE", string.Empty);
                m_inputWidget.SetInputText(string.Empty);
            }
            _keyHandleList.Clear();
            this.showText = string.Empty;
            this.oldText = string.Empty;
            _inputClickTime = 0;
            _iamgeClickTime = 0;
            this.m_isDraggingForImageWidget = false;
            _mousePressPosImageWidget.X = 0;
            _mousePressPosImageWidget.Y = 0;
            _dragElementMousePressPos.X = 0;
            _dragElementMousePressPos.Y = 0;
            _hotKeyLoadingWidth = 55;
        }

    }
}
