/*
 * Supplies the position side of the resize adorner for elements on a Canvas: the location is read
 * from and written to the Canvas.Left and Canvas.Top attached properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey.DragControl
{
    public  class CanvasArrangementAdornerCustomize : ArrangementAdornerCustomize
    {
        public CanvasArrangementAdornerCustomize(FrameworkElement adornedElement, int num, string controlWidget, Brush hubColor, ArrangementDirection arrangementDirection = ArrangementDirection.All)
         : base(adornedElement, num, controlWidget,hubColor,arrangementDirection)
        {
        }

        protected override Point GetLocation(FrameworkElement element)
        {
            // Unset attached values come back as NaN, which then enters the drag-start capture and
            // the resize arithmetic.
            return new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
        }

        protected override void SetLocation(FrameworkElement element, Point location)
        {
            Canvas.SetLeft(element, location.X);
            Canvas.SetTop(element, location.Y);
        }
    }
}
