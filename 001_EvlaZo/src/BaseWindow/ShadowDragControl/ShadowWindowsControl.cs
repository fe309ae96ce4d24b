/*
 * Turns drag gestures on a shadow window's Thumb into size and position changes of the main device
 * window. The constructor subscribes to four Thumb events. Mouse movement sets the cursor.
 * DragStarted parses the resize direction from the thumb's name and tells the main window which
 * edge is being dragged. DragDelta applies the change axis by axis within the main window's
 * minimum and maximum sizes. DragCompleted restores the main window's elements. The direction
 * saved at DragStarted is the state that DragDelta reads, so the two must arrive in that order,
 * which is the order in which a Thumb raises them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HandyControl.Controls;
using Window = System.Windows.Window;

namespace EvlaZo.BaseWindow.ShadowDragControl
{
    public class ShadowWindowsControl
    {
        /// <summary>
        /// Shadow window that holds the thumb; only its cursor and its concrete type are used.
        /// </summary>
        private Window _controlWindow;
        /// <summary>
        /// Window whose Top, Left, Width and Height are changed; the drag handlers do nothing when
        /// it is null.
        /// </summary>
        private DevicesMainWindow _mianlWindow;

        /// <summary>
        /// Cursor for each direction; if a direction parsed from a thumb name has no entry, the
        /// indexer throws.
        /// </summary>
        private Dictionary<ResizeDirectionEnum, Cursor> _cursors;

        /// <summary>
        /// Set in ThumbDragStarted and read by ThumbDragDelta. Its default of 0 matches no member,
        /// so a delta that arrives before any drag start changes nothing.
        /// </summary>
        private ResizeDirectionEnum _direction;

        /// <summary>
        /// A null thumb leaves the instance with no handlers. Once subscribed, the thumb's
        /// delegates keep this instance alive, so callers need not hold a reference to it.
        /// </summary>
        public ShadowWindowsControl(DevicesMainWindow baseWindow,Window window,Thumb thumb,Dictionary<ResizeDirectionEnum, Cursor> cursors)
        {
            this._controlWindow = window;
            this._mianlWindow = baseWindow;
            this._cursors = cursors;
            if (thumb != null)
            {
                thumb.MouseMove += new MouseEventHandler(this.ThumbMouseMoved);
                thumb.DragStarted +=new DragStartedEventHandler(this.ThumbDragStarted);
                thumb.DragDelta +=new DragDeltaEventHandler(this.ThumbDragDelta);
                thumb.DragCompleted += new DragCompletedEventHandler(this.ThumbDragCompleted);
            }
        }

        private void ThumbMouseMoved(Object sender, MouseEventArgs e)
        {
            FrameworkElement tb = sender as FrameworkElement;
            // The thumb name minus "Resize" must equal an enum member name; for example,
            // ResizeBottomLeft gives BottomLeft. Any other name makes Enum.Parse throw.
            ResizeDirectionEnum direction = (ResizeDirectionEnum)System.Enum.Parse(typeof(ResizeDirectionEnum), tb.Name.Replace("Resize", ""));
            _controlWindow.Cursor = _cursors[direction];
        }

        private void ThumbDragStarted(Object sender, DragStartedEventArgs e)
        {
            if (_mianlWindow != null)
            {
                FrameworkElement tb = sender as FrameworkElement;
                // Stored for the whole drag, so every DragDelta in this gesture uses the same
                // direction.
                _direction = (ResizeDirectionEnum)System.Enum.Parse(typeof(ResizeDirectionEnum), tb.Name.Replace("Resize", ""));
                _controlWindow.Cursor = this._cursors[_direction];

                // The shadow window's type picks which one of the last four flags is true: second
                // for top, third for bottom, fourth for left and fifth for right. The first flag
                // is false in every branch.
                if (_controlWindow is TopShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(false, true, false, false, false);

                }
                else if (_controlWindow is BottomShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(false, false, true, false, false);
                }
                else if (_controlWindow is LeftShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(false, false, false, true, false);
                }
                else if (_controlWindow is RightShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(false, false, false, false, true);
                }
                // Runs after the flags are set, and also when the window is none of the four
                // types.
                _mianlWindow.ResizeDragStartedCheckSize();
            }
        }

        private void ThumbDragDelta(Object sender,DragDeltaEventArgs e)
        {
            if(_mianlWindow != null)
            {
                // Edges on the top or left move the window's origin as well as its size, so the
                // opposite edge stays where it is; edges on the bottom or right change only Width
                // or Height.
                if (_direction.Equals(ResizeDirectionEnum.Top))
                {
                    // Dragging the top edge up gives a negative VerticalChange, so the size test
                    // uses its negation. Example: Height 500 and change -20 test 520; if that fits
                    // the limits, Top drops by 20 and Height becomes 520.
                    if (IsHeightDeltaLegal(_mianlWindow, -e.VerticalChange))
                    {
                        _mianlWindow.Top += e.VerticalChange;
                        _mianlWindow.Height -= e.VerticalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.TopLeft))
                {
                    if (IsHeightDeltaLegal(_mianlWindow, -e.VerticalChange))
                    {
                        _mianlWindow.Top += e.VerticalChange;
                        _mianlWindow.Height -= e.VerticalChange;
                    }
                    // Height and width are checked separately, so a corner drag can still move
                    // along one axis when the other axis is at its limit.
                    if (IsWidthDeltaLegal(_mianlWindow, -e.HorizontalChange))
                    {
                        _mianlWindow.Width -= e.HorizontalChange;
                        _mianlWindow.Left += e.HorizontalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.TopRight))
                {
                    if (IsHeightDeltaLegal(_mianlWindow, -e.VerticalChange))
                    {
                        _mianlWindow.Top += e.VerticalChange;
                        _mianlWindow.Height -= e.VerticalChange;
                    }
                    if (IsWidthDeltaLegal(_mianlWindow, e.HorizontalChange))
                    {
                        _mianlWindow.Width += e.HorizontalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.Bottom))
                {
                    if (IsHeightDeltaLegal(_mianlWindow, e.VerticalChange))
                    {
                        _mianlWindow.Height += e.VerticalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.BottomLeft))
                {
                    // Example: Left 100, Width 400, HorizontalChange 30 tests 370; if legal, Left
                    // becomes 130 and Width 370, keeping the right edge at 500.
                    if (IsWidthDeltaLegal(_mianlWindow, -e.HorizontalChange))
                    {
                        _mianlWindow.Left += e.HorizontalChange;
                        _mianlWindow.Width -= e.HorizontalChange;
                    }
                    if (IsHeightDeltaLegal(_mianlWindow, e.VerticalChange))
                    {
                        _mianlWindow.Height += e.VerticalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.BottomRight))
                {
                    if (IsHeightDeltaLegal(_mianlWindow, e.VerticalChange))
                    {
                        _mianlWindow.Height += e.VerticalChange;
                    }
                    if (IsWidthDeltaLegal(_mianlWindow, e.HorizontalChange))
                    {
                        _mianlWindow.Width += e.HorizontalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.Left))
                {
                    if (IsWidthDeltaLegal(_mianlWindow, -e.HorizontalChange))
                    {
                        _mianlWindow.Width -= e.HorizontalChange;
                        _mianlWindow.Left += e.HorizontalChange;
                    }
                }
                else if (_direction.Equals(ResizeDirectionEnum.Right))
                {
                    // The right edge changes only Width, because Left and the left edge stay
                    // fixed.
                    if (IsWidthDeltaLegal(_mianlWindow, e.HorizontalChange)) _mianlWindow.Width += e.HorizontalChange;
                }
            }
        }

        private void ThumbDragCompleted(Object sender, DragCompletedEventArgs e)
        {
            if (_mianlWindow != null)
            {
                if (_controlWindow is TopShadowWindow)
                {
                    // All four window types pass the same five true flags, so the type test only
                    // decides whether the call is made at all.
                    _mianlWindow.DragShowOrHideUIElements(true, true, true, true, true);
                }
                else if (_controlWindow is BottomShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(true, true, true, true, true);
                }
                else if (_controlWindow is LeftShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(true, true, true, true, true);
                }
                else if (_controlWindow is RightShadowWindow)
                {
                    _mianlWindow.DragShowOrHideUIElements(true, true, true, true, true);
                }
                // Runs even when the window matched none of the four types.
                _mianlWindow.ResizeDragCompletedCheckSize();
            }
        }

        /// <summary>
        /// Virtual so that a subclass can replace the limit test. It checks the width the window
        /// would have after the change, not the change itself.
        /// </summary>
        protected virtual bool IsWidthDeltaLegal(Window window, Double widthDelta)
        {
            Double testWidth = window.Width + widthDelta;
            return IsInRange(window.MaxWidth, window.MinWidth, testWidth);
        }

        /// <summary>
        /// Same test as for width, using Height, MinHeight and MaxHeight.
        /// </summary>
        protected virtual bool IsHeightDeltaLegal(Window window, Double heightDelta)
        {
            Double testHeight = window.Height + heightDelta;
            return IsInRange(window.MaxHeight, window.MinHeight, testHeight);
        }

        /// <summary>
        /// Both bounds are inclusive, so a value exactly at the minimum or maximum counts as legal.
        /// </summary>
        private bool IsInRange(Double maximum, Double minimum, Double value)
        {
            return value >= minimum && value <= maximum;
        }
    }

    /// <summary>
    /// Only the member names matter to the handlers, because directions come from Enum.Parse on
    /// thumb names. The numbers start at 1, so 0 is not a member.
    /// </summary>
    public enum ResizeDirectionEnum
    {
        Left = 1,
        Right = 2,
        Top = 3,
        TopLeft = 4,
        TopRight = 5,
        Bottom = 6,
        BottomLeft = 7,
        BottomRight = 8,
    }
}
