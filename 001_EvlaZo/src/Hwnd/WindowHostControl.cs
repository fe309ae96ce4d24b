/*
 * Hosts a child Win32 window whose WPF content is a black Grid showing the mirrored device screen,
 * and turns mouse input on that grid into device events. BuildWindowCore creates the child
 * HwndSource, builds RootGrid, wires its mouse, wheel, enter/leave and drop handlers, and stores
 * the handle that DestroyWindowCore later destroys. The handlers share the left/right button flags
 * and WPFMoveSendPoint, the last pointer position converted to device pixels. Moves are throttled
 * to one per 8 ms, scaled by Converter2MobilePoint, and passed to the device window, the
 * GameMouseKeyManager and the MOBA receivers. While the aim receiver's mouse sender is locked,
 * moves are dropped and button bookkeeping is skipped, but presses and releases still reach the
 * GameMouseKeyManager.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.Main;

namespace EvlaZo.Hwnd
{
    /// <summary>
    /// 承载投屏画面的子窗口，并把鼠标事件转发到手机
    /// </summary>
    [ContentProperty("Child")]
    public class WindowHostControl : HwndHost
    {
        /// <summary>
        /// Styles for the hosted window: a visible child that clips overlapping sibling windows
        /// instead of painting over them.
        /// </summary>
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_CLIPSIBLINGS = 0x04000000;

        private DevicesMainWindow _devicesMain;
        /// <summary>
        /// Enter, leave and right-button release report this stored point, so they carry the
        /// position from the most recent throttled move rather than recomputing it.
        /// </summary>
        private System.Drawing.Point _wpfMoveSendPoint;

        public GameMouseKeyManager GameMouseKeyManager { get; set; }

        public System.Drawing.Point WPFMoveSendPoint
        {
            get { return _wpfMoveSendPoint; }
            set { _wpfMoveSendPoint = value; }
        }

        public Grid RootGrid { get; private set; }

        /// <summary>
        /// A release only counts when the matching press on this grid was recorded; leaving the
        /// grid clears both flags.
        /// </summary>
        private bool _isWPFMouseRightDown = false;
        private bool _isWPFMouseLeftDown = false;
        /// <summary>
        /// Time in ms of the last forwarded move, compared against _mouseSpeedRate.
        /// </summary>
        private long _sendtime = 0L;
        /// <summary>
        /// Minimum gap in ms between forwarded moves; at 8 this allows at most about 125 moves per
        /// second.
        /// </summary>
        private int _mouseSpeedRate = 8;

        /// <summary>
        /// Hides HwndHost.Handle with a settable property; BuildWindowCore fills it, and
        /// DestroyWindowCore checks it.
        /// </summary>
        public new IntPtr Handle { get; set; } = IntPtr.Zero;

        /// <summary>
        /// When true, a press drags the device window and nothing is forwarded.
        /// </summary>
        public bool IsDragMove { get; set; } = false;

        public WindowHostControl(DevicesMainWindow devicesMain)
        {
            _devicesMain = devicesMain;
            GameMouseKeyManager = new GameMouseKeyManager(devicesMain);
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The child sits at the parent's origin and takes the control's Width and Height as
            // they are when the window is built.
            HwndSourceParameters parameters = new HwndSourceParameters("Mirror")
            {
                WindowStyle = WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS,
                PositionX = 0,
                PositionY = 0,
                Width = (int)this.Width,
                Height = (int)this.Height,
                ParentWindow = hwndParent.Handle,
                UsesPerPixelOpacity = false
            };
            HwndSource source = new HwndSource(parameters);

            // A non-null background makes the whole grid area hit-testable, so mouse events arrive
            // even where nothing is drawn.
            RootGrid = new Grid() { Background = Brushes.Black };
            RootGrid.MouseDown += RootGrid_MouseDown;
            RootGrid.MouseUp += RootGrid_MouseUp;
            RootGrid.MouseMove += RootGrid_MouseMove;
            RootGrid.MouseWheel += RootGrid_MouseWheel;
            RootGrid.MouseEnter += RootGrid_MouseEnter;
            RootGrid.MouseLeave += RootGrid_MouseLeave;
            RootGrid.Cursor = Constants.CURSOR_STYLE;
            // The mirror window takes drops itself; they go to the same transfer as the device window's.
            RootGrid.AllowDrop = !Constants.International;
            RootGrid.Drop += (s, e) => EvlaZo.Main.FileTransfer.WindowFileTransferHelper.Device_File_Drop(s, e, _devicesMain);

            // The grid becomes the child window's content, and its handle is handed back to
            // HwndHost.
            source.RootVisual = RootGrid;
            Handle = source.Handle;
            return new HandleRef(this, Handle);
        }

        private void RootGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reports leaving (second argument true) at the last sent point, then clears both
            // flags so a release outside the grid cannot leave a button marked down.
            _devicesMain.handleDeviceFloatingMouseEvent(WPFMoveSendPoint, true, false);
            _isWPFMouseRightDown = false;
            _isWPFMouseLeftDown = false;
        }

        private void RootGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            _devicesMain.handleDeviceFloatingMouseEvent(WPFMoveSendPoint, false, false);
        }

        private void RootGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            GameMouseKeyManager?.HandleMouseWheel(e, RootGrid);
        }

        private void RootGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Drag mode returns before any flag, capture or forwarding.
            if (IsDragMove)
            {
                _devicesMain.DragMove();
                return;
            }

            // When locked, flags and capture are left untouched, but the press still reaches
            // GameMouseKeyManager below.
            if (!_devicesMain.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
            {
                // Right takes precedence: if one event shows both buttons newly pressed, only the
                // right flag is set.
                if (e.RightButton == MouseButtonState.Pressed && !_isWPFMouseRightDown)
                {
                    _isWPFMouseRightDown = true;
                    // The right-click cursor is used only if the incremental-mouse object exists
                    // and isn't pressed, and never replaces a hidden cursor.
                    if (_devicesMain.getGameControlMode().getMouseIncremental() != null && !_devicesMain.getGameControlMode().getMouseIncremental().Pressed)
                    {
                        if (RootGrid.Cursor != Cursors.None)
                        {
                            RootGrid.Cursor = Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK;
                        }
                    }
                }
                else if (e.LeftButton == MouseButtonState.Pressed && !_isWPFMouseLeftDown)
                {
                    _isWPFMouseLeftDown = true;
                }

                // Capturing the grid keeps moves and the release coming if the pointer leaves
                // while a button is held; an existing capture is not taken over.
                if (Mouse.Captured == null)
                {
                    Mouse.Capture(RootGrid);
                }
            }

            // GameMouseKeyManager gets grid coordinates, not device coordinates.
            Point position = e.GetPosition(RootGrid);
            GameMouseKeyManager?.HandleMouseDownUp(e, position, GameMouseStates.DOWN);
        }

        private void RootGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Returns before throttling, so nothing at all is forwarded while locked.
            if (_devicesMain.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
            {
                return;
            }

            long now = Constants.getCurrentTimeMillis();
            // Example: last send at 1000 ms; a move at 1005 is dropped (5 < 8), a move at 1008
            // passes and becomes the new send time.
            if (now - _sendtime < _mouseSpeedRate)
            {
                return;
            }

            _sendtime = Constants.getCurrentTimeMillis();
            Point position = e.GetPosition(RootGrid);
            // Passes the backing field by ref because a property can't be, so WPFMoveSendPoint is
            // updated in place.
            Converter2MobilePoint(ref _wpfMoveSendPoint, position);

            // Carries the left-button state, so the device sees a drag while left is held.
            _devicesMain.handleDeviceFloatingMouseEvent(WPFMoveSendPoint, false, _isWPFMouseLeftDown);

            GameMouseKeyManager?.HandleMouseMove(e, position);

            if (_devicesMain.getGameControlMode() != null)
            {
                // Each MOBA receiver gets the device-space point only if it exists.
                _devicesMain.getGameControlMode().GameMobaCastReceiver?.Move(WPFMoveSendPoint);
                _devicesMain.getGameControlMode().GameMobaMoveReceiver?.Move(WPFMoveSendPoint);
            }
        }

        private void RootGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_devicesMain.getGameControlMode().GameAimReceiver.MouseSender.IsLocked)
            {
                if (e.RightButton == MouseButtonState.Released && _isWPFMouseRightDown)
                {
                    _isWPFMouseRightDown = false;
                    if (_devicesMain.getGameControlMode().getMouseIncremental() != null && !_devicesMain.getGameControlMode().getMouseIncremental().Pressed)
                    {
                        if (RootGrid.Cursor != Cursors.None)
                        {
                            RootGrid.Cursor = Constants.CURSOR_STYLE;
                        }
                    }
                    // On right release the cursor is restored and the device gets a non-left event
                    // at the last point.
                    _devicesMain.handleDeviceFloatingMouseEvent(WPFMoveSendPoint, false, false);
                }
                else if (e.LeftButton == MouseButtonState.Released && _isWPFMouseLeftDown)
                {
                    _isWPFMouseLeftDown = false;
                }
                // Capture is released on any unlocked release, even if the other button is still
                // held.
                Mouse.Capture(null);
            }

            Point position = e.GetPosition(RootGrid);
            // Releases reach GameMouseKeyManager whether or not the sender is locked.
            GameMouseKeyManager?.HandleMouseDownUp(e, position, GameMouseStates.UP);
        }

        /// <summary>
        /// 把画面上的坐标换算成手机上的坐标
        /// </summary>
        public void Converter2MobilePoint(ref System.Drawing.Point targetPos, Point point)
        {
            // Without a ConnectControlManager the target keeps its previous value. Example: grid
            // 540 wide, device 1080 wide, X = 270 gives 270 * 1080 / 540 = 540; the int cast
            // truncates.
            if (_devicesMain.ConnectControlManager != null)
            {
                targetPos.X = (int)(point.X * _devicesMain.getGameControlMode().MobileWidth / this.ActualWidth);
                targetPos.Y = (int)(point.Y * _devicesMain.getGameControlMode().MobileHeight / this.ActualHeight);
            }
        }

        /// <summary>
        /// A null cursor means the default style. The change is queued on the dispatcher, so
        /// callers on any thread may use it, and it applies after this returns.
        /// </summary>
        public void ShowCursor(Cursor cursor = null)
        {
            if (cursor == null)
            {
                cursor = Constants.CURSOR_STYLE;
            }
            this.Dispatcher.InvokeAsync(new Action(() =>
            {
                RootGrid.Cursor = cursor;
            }));
        }

        /// <summary>
        /// Queued like ShowCursor; Cursors.None hides the pointer over the grid.
        /// </summary>
        public void HideCursor()
        {
            this.Dispatcher.InvokeAsync(new Action(() =>
            {
                RootGrid.Cursor = Cursors.None;
            }));
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // Skips destruction when no window was built and no handle stored.
            if (Handle != IntPtr.Zero)
            {
                Win32Api.DestroyWindow(Handle);
            }
        }
    }
}
