/*
 * Draws small square resize handles around a FrameworkElement that sits on a Canvas, and turns
 * dragging a handle into changes of the element's size and position. The constructor builds four
 * corner handles, plus four edge handles when the count is 8. It keeps them in a visual collection
 * that the adorner reports as its children and lays out in ArrangeOverride. At drag start the
 * current location and size are captured, and each drag step goes, by the control-mode string, to
 * one of three resize routines. Each routine changes Width and Height within the Min/Max limits
 * and then writes the position back through the abstract SetLocation. At drag end the
 * ArrangementChanged event reports the captured rectangle and the final rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// 缩放调整的调整器
    /// </summary>
    public abstract class ArrangementAdornerCustomize : Adorner
    {
        /// <summary>
        /// Half of this side, 3, is the offset ArrangeOverride uses so that each handle's centre
        /// sits exactly on the element's corner or edge.
        /// </summary>
        private const double ThumbSideLength = 6;//缩放点大小

        /// <summary>
        /// Makes the handles visual children of the adorner; VisualChildrenCount and GetVisualChild
        /// read it, so a handle not added here is neither drawn nor hit-tested.
        /// </summary>
        private readonly VisualCollection visualCollection;//缩放点集合
        /// <summary>
        /// Bit set of allowed directions; a handle is created only when every bit of its own
        /// direction value is present here.
        /// </summary>
        private readonly ArrangementDirection direction;
        /// <summary>
        /// Each handle field stays null when its direction is not allowed or, for the four edge
        /// handles, when the count is not 8; ArrangeThumbIfNeeded skips null handles.
        /// </summary>
        private readonly Thumb topThumb;
        private readonly Thumb leftTopthumb;
        private readonly Thumb rightTopThumb;
        private readonly Thumb righThumb;
        private readonly Thumb rightBottomThumb;
        private readonly Thumb bottomThumb;
        private readonly Thumb leftBottomThumb;
        private readonly Thumb leftThumb;

        /// <summary>
        /// Working position during a drag: set at drag start, shifted by the resize routines, then
        /// passed to SetLocation after each step.
        /// </summary>
        private Point currentLocation;//当前元素的位置
        /// <summary>
        /// The old size and the old left and top are captured once at drag start and only read at
        /// drag completion, to build the old rectangle for ArrangementChanged.
        /// </summary>
        private Size oldSize;//旧的大小
        private double oldLeft, oldTop;//旧的x位置，旧的y位置

        /// <summary>
        /// 获取当前元素的位置delegate
        /// </summary>
        protected abstract Point GetLocation(FrameworkElement element);
        /// <summary>
        /// 设置元素的位置delegate
        /// </summary>
        protected abstract void SetLocation(FrameworkElement element, Point location);

        /// <summary>
        /// Handle count from the constructor; 8 adds the edge handles, and any other value leaves
        /// only the four corners.
        /// </summary>
        private int tNum = 4;
        /// <summary>
        /// Recomputed at each drag start by CheckVipState; while it is false, the AIM and
        /// MOUSE_INCREMENTAL modes ignore drag steps.
        /// </summary>
        private bool isVip = false;
        /// <summary>
        /// Chooses the resize routine in ThumbDragDelta; a value that matches none of its cases
        /// makes dragging do nothing.
        /// </summary>
        private string widgetControlMode = string.Empty;
        /// <summary>
        /// True from drag start until drag completion.
        /// </summary>
        private bool isDraged = false;

        /// <summary>
        /// The direction flags decide which corner handles exist, and num equal to 8 also asks for
        /// the edge handles, which still pass through the same flag test. hubColor becomes the fill
        /// and stroke of every handle.
        /// </summary>
        protected ArrangementAdornerCustomize(FrameworkElement adornedElement, int num, string controlWidget, Brush hubColor, ArrangementDirection arrangementDirection = ArrangementDirection.All)
          : base(adornedElement)
        {
            // direction and visualCollection must be set before the AddThumbIfNeeded calls, which
            // test the first and add to the second.
            this.direction = arrangementDirection;
            this.visualCollection = new VisualCollection(this);
            this.tNum = num;
            this.widgetControlMode = controlWidget;
            AddThumbIfNeeded(ref leftTopthumb, ArrangementDirection.LeftTop, HorizontalAlignment.Left, VerticalAlignment.Top, Cursors.SizeNWSE, "leftTopthumb", hubColor);
            AddThumbIfNeeded(ref rightTopThumb, ArrangementDirection.RightTop, HorizontalAlignment.Right, VerticalAlignment.Top, Cursors.SizeNESW, "rightTopThumb", hubColor);
            AddThumbIfNeeded(ref rightBottomThumb, ArrangementDirection.RightBottom, HorizontalAlignment.Right, VerticalAlignment.Bottom, Cursors.SizeNWSE, "rightBottomThumb", hubColor);
            AddThumbIfNeeded(ref leftBottomThumb, ArrangementDirection.LeftBottom, HorizontalAlignment.Left, VerticalAlignment.Bottom, Cursors.SizeNESW, "leftBottomThumb", hubColor);
            if (num == 8)
            {
                // Edge handles stretch along their edge, and ArrangeThumbIfNeeded reads that to
                // leave Width or Height unset on that axis.
                AddThumbIfNeeded(ref topThumb, ArrangementDirection.Top, HorizontalAlignment.Stretch, VerticalAlignment.Top, Cursors.SizeNS, "topThumb", hubColor);
                AddThumbIfNeeded(ref righThumb, ArrangementDirection.Right, HorizontalAlignment.Right, VerticalAlignment.Stretch, Cursors.SizeWE, "righThumb", hubColor);
                AddThumbIfNeeded(ref bottomThumb, ArrangementDirection.Bottom, HorizontalAlignment.Stretch, VerticalAlignment.Bottom, Cursors.SizeNS, "bottomThumb", hubColor);
                AddThumbIfNeeded(ref leftThumb, ArrangementDirection.Left, HorizontalAlignment.Left, VerticalAlignment.Stretch, Cursors.SizeWE, "leftThumb", hubColor);
            }
        }

        /// <summary>
        /// Raised once per completed drag, and only when a handler is attached.
        /// </summary>
        public event EventHandler<ArrangementChangedEventArgs> ArrangementChanged;

        /// <summary>
        /// Reports the handles in the visual collection, so WPF renders them as the adorner's
        /// children.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return this.visualCollection.Count;
            }
        }

        /// <summary>
        /// Places each existing handle as a 6 by 6 square centred on a corner or edge midpoint of
        /// finalSize. For a 100 by 40 size the right-top handle spans x 97 to 103 and y -3 to 3.
        /// The top edge handle starts at x (100 - 6) / 2 = 47, centred on 50.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // 确定每个缩放点的位置
            ArrangeThumbIfNeeded(this.leftTopthumb, new Point(-3, -3), new Size(ThumbSideLength, ThumbSideLength));
            ArrangeThumbIfNeeded(this.rightTopThumb, new Point(finalSize.Width - 3, -3), new Size(ThumbSideLength, ThumbSideLength));
            ArrangeThumbIfNeeded(this.rightBottomThumb, new Point(finalSize.Width - 3, finalSize.Height - 3), new Size(ThumbSideLength, ThumbSideLength));
            ArrangeThumbIfNeeded(this.leftBottomThumb, new Point(-3, finalSize.Height - 3), new Size(ThumbSideLength, ThumbSideLength));
            if (tNum == 8)
            {
                ArrangeThumbIfNeeded(this.topThumb, new Point((finalSize.Width - ThumbSideLength) / 2, -3), new Size(ThumbSideLength, ThumbSideLength));
                ArrangeThumbIfNeeded(this.righThumb, new Point(finalSize.Width - 3, (finalSize.Height - ThumbSideLength) / 2), new Size(ThumbSideLength, ThumbSideLength));
                ArrangeThumbIfNeeded(this.bottomThumb, new Point((finalSize.Width - ThumbSideLength) / 2, finalSize.Height - 3), new Size(ThumbSideLength, ThumbSideLength));
                ArrangeThumbIfNeeded(this.leftThumb, new Point(-3, (finalSize.Height - ThumbSideLength) / 2), new Size(ThumbSideLength, ThumbSideLength));
            }
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// The index goes straight to the visual collection, so it must be below
        /// VisualChildrenCount.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return this.visualCollection[index];
        }

        /// <summary>
        /// 创建调整大小的Thumb
        /// </summary>
        protected virtual Thumb CreateResizeThumb(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, Cursor cursor, string name, Brush backColor)
        {
            // The resize routines switch on this Name, so an override must keep Name set to the
            // value passed in.
            Thumb thumb = new Thumb
            {
                Name = name,
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,
                Cursor = cursor,
                Template = GetResizeThumbControlTemplate(backColor)
            };
            return thumb;
        }
        public bool IsDraged { get { return this.isDraged; } }
        /// <summary>
        /// 获取宽度的delegate
        /// </summary>
        protected virtual double GetWidth(FrameworkElement element)
        {
            // An element sized automatically has a NaN Width; the legality checks then fail and no
            // resize takes place.
            return element.Width;
        }
        /// <summary>
        /// 获取高度的delegate
        /// </summary>
        protected virtual double GetHeight(FrameworkElement element)
        {
            return element.Height;
        }
        /// <summary>
        /// 获取x的delegate
        /// </summary>
        protected virtual double GetX(FrameworkElement element)
        {
            // Canvas.GetLeft yields NaN when the attached property is unset, and that NaN would
            // carry into the centre arithmetic of the resize routines.
            return Canvas.GetLeft(element);
        }
        /// <summary>
        /// 获取y的delegate
        /// </summary>
        protected virtual double GetY(FrameworkElement element)
        {
            return Canvas.GetTop(element);
        }
        /// <summary>
        /// 宽度差（改变后的值 - 现有的值）是否合法的delegate
        /// </summary>
        protected virtual bool IsWidthDeltaLegal(FrameworkElement element, double widthDelta)
        {
            // The proposed width is the current width plus the delta. For example, width 40 with
            // delta -5 is legal when MinWidth is at most 35; with WPF's defaults of 0 and
            // infinity, only results below zero are refused.
            double width = GetWidth(element) + widthDelta;
            return IsInRange(element.MaxWidth, element.MinWidth, width);
        }
        /// <summary>
        /// 高度差（改变后的值 - 现有的值）是否合法的delegate
        /// </summary>
        protected virtual bool IsHeightDeltaLegal(FrameworkElement element, double heightDelta)
        {
            // Same rule for height: the current height plus the delta must lie between MinHeight
            // and MaxHeight, bounds included.
            double height = GetHeight(element) + heightDelta;
            return IsInRange(element.MaxHeight, element.MinHeight, height);
        }
        /// <summary>
        /// 设置width增量的delegate
        /// </summary>
        protected virtual void SetWidthDelta(FrameworkElement element, double widthDelta)
        {
            element.Width += widthDelta;
        }
        /// <summary>
        /// 设置height增量的delegate
        /// </summary>
        protected virtual void SetHeightDelta(FrameworkElement element, double heightDelta)
        {
            element.Height += heightDelta;
        }

        private void AddThumbIfNeeded(ref Thumb thumb, ArrangementDirection arrangementDirection, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, Cursor cursor, string name, Brush backColor)
        {
            // A handle whose direction is not allowed is never created, so its field stays null.
            if (HasDirectionFlagSet(arrangementDirection))
            {
                thumb = CreateResizeThumb(horizontalAlignment, verticalAlignment, cursor, name, backColor);
                // All handles share these three handlers, which tell them apart by the sender and
                // its Name.
                thumb.DragStarted += ThumbDragStarted;
                thumb.DragDelta += ThumbDragDelta;
                thumb.DragCompleted += ThumbDragCompleted;
                // Without this Add the handle would be neither a visual child nor draggable.
                this.visualCollection.Add(thumb);
            }
        }

        private bool HasDirectionFlagSet(ArrangementDirection arrangementDirection)
        {
            // True only when all bits of the requested value are present in direction, so a
            // combined request needs every one of its bits.
            return (this.direction & arrangementDirection) == arrangementDirection;
        }

        private ControlTemplate GetResizeThumbControlTemplate(object val)
        {
            // The handle's whole look is a single Rectangle, painted with the same brush inside
            // and on its border.
            FrameworkElementFactory template = new FrameworkElementFactory(typeof(System.Windows.Shapes.Rectangle));
            if (val != null)
            {
                template.SetValue(System.Windows.Shapes.Rectangle.FillProperty, val);
                template.SetValue(System.Windows.Shapes.Rectangle.StrokeProperty, val);
            }
            else
            {
                // A null brush falls back to white for both fill and stroke.
                template.SetValue(System.Windows.Shapes.Rectangle.FillProperty, Brushes.White);
                template.SetValue(System.Windows.Shapes.Rectangle.StrokeProperty, Brushes.White);
            }
            ControlTemplate controlTemplate = new ControlTemplate
            {
                TargetType = typeof(Thumb),
                VisualTree = template
            };

            return controlTemplate;
        }

        private void ArrangeThumbIfNeeded(Thumb thumb, Point location, Size size)
        {
            if (thumb != null)
            {
                // A stretched handle keeps Width unset so alignment governs that axis; the arrange
                // rectangle is still size by size.
                if (thumb.HorizontalAlignment != HorizontalAlignment.Stretch)
                {
                    thumb.Width = size.Width;
                }
                if (thumb.VerticalAlignment != VerticalAlignment.Stretch)
                {
                    thumb.Height = size.Height;
                }
                // The location is relative to the adorner, so the -3 offsets put half of a handle
                // outside the adorned element.
                thumb.Arrange(new Rect(location, size));
            }
        }

        private bool IsInRange(double maximum, double minimum, double value)
        {
            // Bounds are inclusive; a NaN value fails both tests and counts as out of range.
            return value >= minimum && value <= maximum;
        }

        private void ThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            // Position and size are captured once per drag; they become the old rectangle at
            // completion and the start point that the edge-keeping routine offsets.
            FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
            currentLocation = GetLocation(frameworkElement);
            oldLeft = currentLocation.X;
            oldTop = currentLocation.Y;
            double width = GetWidth(frameworkElement);
            double height = GetHeight(frameworkElement);
            oldSize = new Size(width, height);
            isDraged = true;
            // Evaluated once per drag rather than per step, so the check, and the refresh call for
            // one widget type, runs once.
            this.isVip = CheckVipState(frameworkElement);
        }

        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;
            Thumb thumb = sender as Thumb;
            // Steps are handled only when the adorned element sits directly in a Canvas, where the
            // Canvas-based position readers apply.
            if (frameworkElement != null && thumb != null && frameworkElement.Parent is Canvas) {
                // DIRECTION and RIGHT_MOUSE_CLICK_MOVE keep the element square around its centre,
                // AIM and MOUSE_INCREMENTAL resize each axis around the centre, and IMAGE_SEEK
                // keeps the opposite edge fixed.
                switch (widgetControlMode)
                {
                    case "DIRECTION":
                    case "RIGHT_MOUSE_CLICK_MOVE":
                        DirectionDragControl(frameworkElement, thumb, e);
                        break;
                    case "AIM":
                    case "MOUSE_INCREMENTAL":
                        AimRectDragControl(frameworkElement, thumb, e);
                        break;
                    case "IMAGE_SEEK":
                        ImageSeekDragControl(frameworkElement, thumb, e);
                        break;
                }
            }
        }

        private void ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The old rectangle comes from the drag-start capture, and the new one is read now, so
            // it reflects every step applied during the drag.
            if (this.ArrangementChanged != null)
            {
                FrameworkElement frameworkElement = this.AdornedElement as FrameworkElement;

                Rect oldArrangement = new Rect(new Point(oldLeft, oldTop), oldSize);
                Rect newArrangement = new Rect(GetLocation(frameworkElement), new Size(GetWidth(frameworkElement), GetHeight(frameworkElement)));
                this.ArrangementChanged(this, new ArrangementChangedEventArgs(oldArrangement, newArrangement));
            }
            // Reset even when no handler is attached.
            isDraged = false;
        }

        private void DirectionDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            Grid parent;
            if ((parent = (frameworkElement.Parent as Grid)) != null)
            {
                frameworkElement = parent;
            }
            // The centre is taken before resizing, and the location is recomputed from it at the
            // end, so the element grows or shrinks equally on both sides.
            double centerX = GetX(frameworkElement) + GetWidth(frameworkElement) / 2.0;
            double centerY = GetY(frameworkElement) + GetHeight(frameworkElement) / 2.0;
            // Top corners follow vertical movement and bottom corners follow horizontal movement;
            // the other dimension is copied so the element stays square. Only the driving
            // dimension is compared with its limits, and edge handles have no case here.
            switch (thumb.Name)
            {
                case "leftTopthumb":
                    // Dragging up gives a negative VerticalChange, and its negation grows the
                    // height: a 40 by 40 element dragged 5 up becomes 45 by 45.
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height12 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height12;
                        frameworkElement.Width = frameworkElement.Height;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightTopThumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height13 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height13;
                        frameworkElement.Width = frameworkElement.Height;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width10 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width10;
                        frameworkElement.Height = frameworkElement.Width;
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightBottomThumb":
                    // Right-bottom uses the horizontal change as it is, so dragging right grows
                    // the element; left-bottom negates it, so dragging left does.
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width11 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width11;
                        frameworkElement.Height = frameworkElement.Width;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
            }
            // Recentring on the earlier centre: X 100 with width 40 gives centre 120, and after
            // growing to 50 the new X is 120 - 25 = 95, so each side moves out by 5. This replaces
            // the offsets applied to currentLocation in the cases above.
            currentLocation.X = centerX - GetWidth(frameworkElement) / 2.0;
            currentLocation.Y = centerY - GetHeight(frameworkElement) / 2.0;
            SetLocation(frameworkElement, currentLocation);
        }

        private void AimRectDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            // Without the flag set at drag start, drag steps change nothing.
            if (!this.isVip)
            {
                return;
            }
            Grid parent;
            if ((parent = (frameworkElement.Parent as Grid)) != null)
            {
                frameworkElement = parent;
            }
            double centerX = GetX(frameworkElement) + GetWidth(frameworkElement) / 2.0;
            double centerY = GetY(frameworkElement) + GetHeight(frameworkElement) / 2.0;
            // Each axis is checked and applied on its own, so at a corner one axis can change
            // while the other is refused at its limit. Left and top handles negate the change;
            // right and bottom handles use it as it is.
            switch (thumb.Name)
            {
                case "leftTopthumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height16 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height16;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        // The save-state notice runs after each applied axis, so a corner step
                        // that changes both axes sends it twice.
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width19 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width19;
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightTopThumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height17 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height17;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width20 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width20;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width21 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width21;
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    // For left-bottom the height uses the vertical change as it is, so dragging
                    // down makes it taller.
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double height18 = GetHeight(frameworkElement) + e.VerticalChange;
                        frameworkElement.Height = height18;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width22 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width22;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double height19 = GetHeight(frameworkElement) + e.VerticalChange;
                        frameworkElement.Height = height19;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                // An edge handle changes only its own axis. With recentring, a left-handle change
                // of -4 on width 60 gives width 64, with each side moving out by 2.
                case "leftThumb":
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width23 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width23;
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "righThumb":
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width24 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width24;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "topThumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height20 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height20;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "bottomThumb":
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double height21 = GetHeight(frameworkElement) + e.VerticalChange;
                        frameworkElement.Height = height21;
                        frameworkElement.Width = frameworkElement.Width;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
            }
            // Recentres on the centre taken before this step, so the centre stays fixed for all
            // eight handles.
            currentLocation.X = centerX - GetWidth(frameworkElement) / 2.0;
            currentLocation.Y = centerY - GetHeight(frameworkElement) / 2.0;
            SetLocation(frameworkElement, currentLocation);
        }

        private void ImageSeekDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            Grid parent;
            if ((parent = frameworkElement.Parent as Grid) != null)
            {
                frameworkElement = parent;
            }
            // No recentring here. Left and top handles shift currentLocation by the drag change so
            // the opposite edge stays put, and right and bottom handles only change size. At a
            // corner the second axis is tried only after the first has passed its check.
            switch (thumb.Name)
            {
                case "leftTopthumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height7 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height7;
                        // Dragging the top 5 up moves Y by -5 while the height grows by 5, so the
                        // bottom edge stays where it was.
                        currentLocation.Offset(0.0, e.VerticalChange);
                        if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                        {
                            double width3 = GetWidth(frameworkElement) + -e.HorizontalChange;
                            frameworkElement.Width = width3;
                            currentLocation.Offset(e.HorizontalChange, 0.0);
                        }
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightTopThumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height8 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height8;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                        {
                            double width4 = GetWidth(frameworkElement) + e.HorizontalChange;
                            frameworkElement.Width = width4;
                        }
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width5 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width5;
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                        {
                            double height9 = GetHeight(frameworkElement) + e.VerticalChange;
                            frameworkElement.Height = height9;
                        }
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width6 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width6;
                        if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                        {
                            double height10 = GetHeight(frameworkElement) + e.VerticalChange;
                            frameworkElement.Height = height10;
                        }
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftThumb":
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double width7 = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = width7;
                        // Example: X 100, width 60 and change -4 give width 64 and X 96, keeping
                        // the right edge at 160.
                        currentLocation.Offset(e.HorizontalChange, 0.0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "righThumb":
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double width8 = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = width8;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "topThumb":
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double height11 = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = height11;
                        currentLocation.Offset(0.0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "bottomThumb":
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double height12 = GetHeight(frameworkElement) + e.VerticalChange;
                        frameworkElement.Height = height12;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
            }
            // Runs on every step, even one where every check failed; the position written is then
            // the same as after the previous step.
            SetLocation(frameworkElement, currentLocation);
        }
        /// <summary>
        /// Tells the four known widget types that their size changed by calling
        /// HotKeySaveStateChanged(true); any other element type is left alone.
        /// </summary>
        private void handleSizeChangeSavaState(FrameworkElement element) {
            if (element is GameHotKeyForDirection)
            {
                GameHotKeyForDirection gameHotKey = element as GameHotKeyForDirection;
                gameHotKey.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForRightMouseMove)
            {
                GameHotKeyForRightMouseMove gameHotKey = element as GameHotKeyForRightMouseMove;
                gameHotKey.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForTarget)
            {
                GameHotKeyForTarget gameHotKey = element as GameHotKeyForTarget;
                gameHotKey.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForMouseIncremental)
            {
                GameHotKeyForMouseIncremental gameHotKey = element as GameHotKeyForMouseIncremental;
                gameHotKey.HotKeySaveStateChanged(true);
            }
        }

        /// <summary>
        /// Decides whether the AIM and MOUSE_INCREMENTAL routines may resize. GameHotKeyForTarget
        /// always qualifies after its RefreshAppandEllipse call, GameHotKeyForMouseIncremental
        /// defers to its CheckVip, and every other type gets false.
        /// </summary>
        private bool CheckVipState(FrameworkElement element) {
            if(element is GameHotKeyForTarget)
            {
                GameHotKeyForTarget gameHotKey = element as GameHotKeyForTarget;
                gameHotKey.RefreshAppandEllipse();
                return true;
            }
            else if(element is GameHotKeyForMouseIncremental)
            {
                GameHotKeyForMouseIncremental gameHotKey = element as GameHotKeyForMouseIncremental;
                return gameHotKey.CheckVip();
            }
            return false;
        }
    }
}
