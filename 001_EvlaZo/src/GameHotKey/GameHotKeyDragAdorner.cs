/*
 * Draws a translucent copy of a dragged element, centred on the mouse cursor, in the adorner layer
 * above its parent. OnRender reads the screen cursor through Win32.GetCursorPos and converts it
 * into this adorner's coordinates. It then paints the element through a VisualBrush at 75%
 * opacity, so each re-render moves the copy to where the cursor is. Nothing is drawn until
 * DraggedElement is set. Clear drops the rect, brush, pen and element when the drag is over.
 */
using System;
using System.Windows;
using System.Windows.Media;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// 为拖拽时的被拖拽元素图片添加装饰
    /// </summary>
    public class GameHotKeyDragAdorner : System.Windows.Documents.Adorner
    {
        #region Public Properties

        /// <summary>
        /// dragged data!
        /// </summary>
        public System.Windows.FrameworkElement DraggedElement
        {
            set
            {
                mDraggedElement = value;
            }
            get
            {
                return mDraggedElement;
            }
        }

        #endregion

        #region Private records

        /// <summary>
        /// _scPos receives the raw screen cursor from Win32, and _screenPos holds the same values
        /// as a WPF Point for PointFromScreen.
        /// </summary>
        private Point _screenPos;
        private Win32.POINT _scPos;

        private System.Windows.Rect _rectForDragImg = System.Windows.Rect.Empty; //dragged image's rendered rect
        private System.Windows.Media.VisualBrush _dragVB = null; //to store the visual brush for dragging image!
        private System.Windows.Media.Pen _dragDrawPen = null;//The dragging image's border pen!
        private System.Windows.FrameworkElement mDraggedElement = null; //dragged element!

        #endregion

        #region Constructor

        /// <summary>
        /// constructor!
        /// </summary>
        /// <param name="parent"></param>
        public GameHotKeyDragAdorner(System.Windows.UIElement parent)
                            : base(parent)
        {
            // Hit testing is off so the adorner does not catch the mouse events that drive the
            // drag underneath it.
            this.IsHitTestVisible = false;
            if (mDraggedElement != null)
            {
                mDraggedElement = parent as System.Windows.FrameworkElement;
            }

            _rectForDragImg = new Rect();
            _dragVB = new VisualBrush();
            _scPos = new Win32.POINT();
            // A transparent, zero-width pen, so the copy is drawn without a visible border.
            _dragDrawPen = new Pen(Brushes.Transparent, 0.0d);
        }
        #endregion

        #region Override Functions

        /// <summary>
        /// override record!
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (mDraggedElement != null)
            {
                try
                {
                    bool result = Win32.GetCursorPos(ref _scPos);
                    // If the cursor position can't be read, nothing is drawn for this pass.
                    if (result)
                    {
                        _screenPos.X = _scPos.X;
                        _screenPos.Y = _scPos.Y;

                        Point realPos = PointFromScreen(this._screenPos);

                        // Centres the rect on the cursor. For example, a 100x40 element with the
                        // cursor at (300,200) is drawn from (250,180) to (350,220).
                        _rectForDragImg.X = realPos.X - (mDraggedElement.ActualWidth * 0.5);
                        _rectForDragImg.Y = realPos.Y - (mDraggedElement.ActualHeight * 0.5);
                        _rectForDragImg.Width = mDraggedElement.ActualWidth;
                        _rectForDragImg.Height = mDraggedElement.ActualHeight;

                        drawingContext.PushOpacity(0.75);//set opacity

                        // The brush paints the element's current visual, so the copy shows how the
                        // element looks right now.
                        _dragVB.Visual = mDraggedElement;
                        drawingContext.DrawRectangle(_dragVB, _dragDrawPen, _rectForDragImg);
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr(SysConstant.MODULE_VIEW, this.GetType().Name, "", "Game Hot Key Drag Adorner Drag Down Handle Err. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 释放变量
        /// </summary>
        public void Clear()
        {
            _ = _rectForDragImg;

            // Once mDraggedElement is nulled below, OnRender skips all drawing, because it checks
            // that field first.
            _rectForDragImg = System.Windows.Rect.Empty;

            if (_dragVB != null) _dragVB = null;

            if (_dragDrawPen != null) _dragDrawPen = null;

            if (mDraggedElement != null) mDraggedElement = null;
        }
        #endregion
    }
}
