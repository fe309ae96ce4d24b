/*
 * Attaches a left-button handler to a Grid so that a quick double click toggles the owning window
 * between maximized and normal, while any other press starts a drag move of the window.
 * UnRegisteredEvent detaches the same handler and needs the Grid that was passed to the
 * constructor.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.BaseWindow.DragMoveControl
{
    public class DragMoveWindow
    {
        private DevicesMainWindow _controlWindow = null;

        public DragMoveWindow(DevicesMainWindow window, Grid widget)
        {
            this._controlWindow = window;
            RegisteredEvent(widget);
        }

        private void RegisteredEvent(Grid widget)
        {
            // 向无框架窗体添加鼠标左键按下事件 用以窗体移动
            if (widget != null)
            {
                widget.MouseLeftButtonDown += PreviewMouseLeftButtonDown;
            }
        }

        public void UnRegisteredEvent(Grid widget)
        {
            if (widget != null)
            {
                widget.MouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Timestamp of the previous press in milliseconds, kept to measure the gap to the current
        /// press.
        /// </summary>
        private int _clickTime = 0;


        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Grid)
            {
                try
                {
                    Grid tmpGrid = sender as Grid;

                    var nowClickTime = e.Timestamp;
                    // Example: a previous press at 1000 and the current one at 1180 give 180,
                    // which is under the 250 limit, so with ClickCount 2 the window toggles its
                    // size.
                    var dValue = nowClickTime - this._clickTime;
                    this._clickTime = nowClickTime;

                    /// (鼠标双击事件)与(非右侧功能区处)。
                    if (this._controlWindow != null && e.ClickCount == 2 && dValue < 250 && !tmpGrid.Name.Equals("_rightBarPanel"))
                    {
                        this._controlWindow.ControlWindowMaxNormolChanged();
                    }
                    else
                    {
                        // A second press slower than 250 ms, or a press on the grid named
                        // _rightBarPanel, falls through to DragMove.
                        this._controlWindow.DragMove();
                    }

                    // Marking the event handled stops it from bubbling to parent elements.
                    e.Handled = true;

                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

    }
}
