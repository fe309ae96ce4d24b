/*
 * Draws a guide overlay that dims everything except one target element. A panel is clipped to the
 * overlay's full rectangle minus a hole around the element, a border rectangle outlines the hole,
 * and a tip is placed next to it. Show measures the target in its window's coordinates and builds
 * the clip; UpdateTipPosition places the tip once it has a size.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// UserGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class UserGuideView : UserControl
    {
        public UserGuideView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reused across calls; uniting it with the full back rectangle first fills any earlier
        /// hole, so each Show leaves only the newest one.
        /// </summary>
        PathGeometry _maskGeometry = new PathGeometry();
        RectangleGeometry _backRectGeometry = new RectangleGeometry();
        RectangleGeometry _rangeRectGeometry = new RectangleGeometry();

        Rect _backRect = new Rect();
        Rect _rangeRect = new Rect();

        public void Show(FrameworkElement fe)
        {
            if (fe == null)
                return;

            if (!fe.IsVisible)
                return;

            // The target's top-left in its window's coordinates; the mask is built from 0,0, so it
            // lines up only when the overlay shares the window's origin.
            Point point = fe.TransformToAncestor(Window.GetWindow(fe)).Transform(new Point(0, 0));

            // The hole is padded 2 px on each side: a target at (100, 50) sized 80×30 gives a hole
            // at (98, 48) sized 84×34.
            double rangeX = point.X - 2;
            double rangeY = point.Y - 2;
            double rangeW = fe.ActualWidth + 4;
            double rangeH = fe.ActualHeight + 4;

            _backRect.X = 0;
            _backRect.Y = 0;
            _backRect.Width = Width;
            _backRect.Height = Height;
            _backRectGeometry.Rect = _backRect;
            _maskGeometry = PathGeometry.Combine(_maskGeometry, _backRectGeometry, GeometryCombineMode.Union, transform: null);
            PART_Panel.Clip = _maskGeometry;

            _rangeRect.X = rangeX;
            _rangeRect.Y = rangeY;
            _rangeRect.Width = rangeW;
            _rangeRect.Height = rangeH;
            _rangeRectGeometry.Rect = _rangeRect;
            _maskGeometry = PathGeometry.Combine(_maskGeometry, _rangeRectGeometry, GeometryCombineMode.Exclude, transform: null);
            PART_Panel.Clip = _maskGeometry;

            // The border sits 1 px outside the hole, here at (97, 47) sized 86×36.
            rangeX -= 1;
            rangeY -= 1;
            rangeW += 2;
            rangeH += 2;

            Canvas.SetLeft(PART_BorderRect, rangeX);
            Canvas.SetTop(PART_BorderRect, rangeY);
            PART_BorderRect.Width = rangeW;
            PART_BorderRect.Height = rangeH;

            // An unmeasured tip would report zero size, so positioning waits for its Loaded event.
            if (PART_Tip.ActualWidth == 0 || PART_Tip.ActualHeight == 0)
            {
                PART_Tip.Loaded += (e, s) =>
                {
                    UpdateTipPosition(rangeX, rangeY, rangeW, rangeH);
                };
            }
            else
            {
                UpdateTipPosition(rangeX, rangeY, rangeW, rangeH);
            }
        }

        private void UpdateTipPosition(double rangeX, double rangeY, double rangeW, double rangeH)
        {
            PART_Tip.UpdateLayout();

            double tipX = rangeX;
            // If the tip would pass the right edge, its right edge is aligned with the overlay's
            // width.
            if ((rangeX + PART_Tip.ActualWidth) >= Width)
            {
                tipX = Width - PART_Tip.ActualWidth;
            }
            Canvas.SetLeft(PART_Tip, tipX);

            double tipY = (rangeY + rangeH) + 5;
            if ((tipY + PART_Tip.ActualHeight) >= Height)
            {
                // Moves the tip above the border with a 5 px gap: in the example tipY = 47 + 36 +
                // 5 = 88, and if that does not fit it becomes 88 - tipHeight - 36 - 10 = 42 -
                // tipHeight.
                tipY = tipY - PART_Tip.ActualHeight - rangeH - 10;
            }
            Canvas.SetTop(PART_Tip, tipY);
        }
    }
}
