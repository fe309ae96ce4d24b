/*
 * Lets the user resize a widget on a Canvas by dragging Thumb handles placed around it. The
 * constructor chooses which handles show and their colour, and stores the widget and a mode
 * string. DragStarted copies the widget's Canvas position into currentLocation and records isVip.
 * Each DragDelta then passes the drag to one of three resize routines, chosen by the mode string.
 * Each routine changes Width, Height and currentLocation, marks the widget as changed, and writes
 * the position back through SetLocation. DragStarted must run before any delta, because the
 * routines build on the position it captured, and DragCompleted clears the drag flag and hides the
 * image-seek magnifier.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Control.GameHotKey.Widget;
using EvlaZo.GameHotKey.Macro.MacroTools;
using EvlaZo.GameHotKey.Widget;

namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// ArrangementDragUI.xaml 的交互逻辑
    /// </summary>
    public partial class ArrangementDragUI : UserControl
    {
        /// <summary>
        /// Top-left position of the adorned element, captured at drag start. Every delta adjusts it
        /// in place and SetLocation writes it back, so it carries over from one delta to the next
        /// instead of being read again from the Canvas.
        /// </summary>
        private Point currentLocation;
        /// <summary>
        /// True from DragStarted until DragCompleted. TbMouseMove only moves the image-seek
        /// magnifier while this is set.
        /// </summary>
        public bool IsDraged { get;  set; } = false;
        /// <summary>
        /// Computed once per drag by CheckVipState when the drag starts. AimRectDragControl returns
        /// at once while it is false, so without a prior DragStarted the AIM modes never resize.
        /// </summary>
        private bool isVip = false;
        /// <summary>
        /// Mode string matched in ThumbDragDelta. A value that matches no case leaves the element
        /// untouched, but the delta is still marked handled.
        /// </summary>
        private string widgetControlMode = string.Empty;

        /// <summary>
        /// The element being resized, which all three resize routines and the magnifier calls act
        /// on. Its position is read and written through Canvas.Left/Top, so it is expected to be a
        /// Canvas child.
        /// </summary>
        private FrameworkElement _adornedElement = null;

        /// <summary>
        /// adornedElement is the widget to resize, handleCount selects the handle layout,
        /// controlWidget is the mode string used by ThumbDragDelta, and hubColor is the brush
        /// painted on every visible handle.
        /// </summary>
        public ArrangementDragUI(FrameworkElement adornedElement, int handleCount, string controlWidget,Brush hubColor)
        {
            // InitializeComponent creates the named thumbs, so it has to run before
            // InitDragThumbNumColorControl sets their visibility and background.
            InitializeComponent();
            // handleCount 8 shows all eight handles; any other value shows only the four corners.
            // Handles never made visible cannot be dragged.
            InitDragThumbNumColorControl(handleCount, hubColor);
            this.widgetControlMode = controlWidget;
            this._adornedElement = adornedElement;
        }

        /// <summary>
        /// Only ever sets handles to Visible and paints them. Any handle it does not touch keeps
        /// the visibility and background it already had.
        /// </summary>
        private void InitDragThumbNumColorControl(int handleCount ,Brush hubColor) {

            switch (handleCount)
            {
                // Eight-handle layout: the four corners and the four edge midpoints all show in
                // the hub colour.
                case 8:
                    {
                        leftTopthumb.Visibility = Visibility.Visible;
                        leftTopthumb.Background = hubColor;
                        rightTopThumb.Visibility = Visibility.Visible;
                        rightTopThumb.Background = hubColor;
                        leftBottomThumb.Visibility = Visibility.Visible;
                        leftBottomThumb.Background = hubColor;
                        rightBottomThumb.Visibility = Visibility.Visible;
                        rightBottomThumb.Background = hubColor;
                        topThumb.Visibility = Visibility.Visible;
                        topThumb.Background = hubColor;
                        bottomThumb.Visibility = Visibility.Visible;
                        bottomThumb.Background = hubColor;
                        leftThumb.Visibility = Visibility.Visible;
                        leftThumb.Background = hubColor;
                        rightThumb.Visibility = Visibility.Visible;
                        rightThumb.Background = hubColor;
                        break;
                    }
                // Any other count, for example 4, reaches this branch and shows only the corner
                // handles.
                default:
                    {
                        leftTopthumb.Visibility = Visibility.Visible;
                        leftTopthumb.Background = hubColor;
                        rightTopThumb.Visibility = Visibility.Visible;
                        rightTopThumb.Background = hubColor;
                        leftBottomThumb.Visibility = Visibility.Visible;
                        leftBottomThumb.Background = hubColor;
                        rightBottomThumb.Visibility = Visibility.Visible;
                        rightBottomThumb.Background = hubColor;
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the Canvas.Left/Top attached properties. WPF returns NaN for these when they were
        /// never set, and NaN then spreads through every position computed from it.
        /// </summary>
        protected virtual Point GetLocation(FrameworkElement element)
        {
            return new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
        }
        /// <summary>
        /// Writes the new position and then updates dependent visuals. Every resize routine ends
        /// here, so these updates run once per drag delta.
        /// </summary>
        protected virtual void SetLocation(FrameworkElement element, Point location)
        {
            Canvas.SetLeft(element, location.X);
            Canvas.SetTop(element, location.Y);
            //对绑定指针添加判断 2019年12月3日
            if (_adornedElement != null)
            {
                // An image-seek cut area moves its mask together with the rectangle, so the mask
                // stays aligned after each move or resize.
                if (_adornedElement is ImageSeekCutAreaWidget)
                {
                    ImageSeekCutAreaWidget image = _adornedElement as ImageSeekCutAreaWidget;
                    image.DragDlg.ChangeMaskLocation();
                }
                else
                {
                    // The test is on element, which is always the adorned element here.
                    // CheckVipState is called only for its side effect of refreshing the target's
                    // ellipse, and its return value is discarded.
                    if (element is GameHotKeyForTarget game)
                    {
                        CheckVipState(_adornedElement);
                    }
                }
            }
        }
        /// <summary>
        /// These four getters are virtual, so a subclass can change how position and size are read.
        /// </summary>
        protected virtual double GetX(FrameworkElement element)
        {
            return Canvas.GetLeft(element);
        }
        protected virtual double GetY(FrameworkElement element)
        {
            return Canvas.GetTop(element);
        }
        protected virtual double GetWidth(FrameworkElement element)
        {
            // Width is NaN when it was not set explicitly. A NaN width makes every range check
            // below fail, so no width change is accepted.
            return element.Width;
        }
        protected virtual double GetHeight(FrameworkElement element)
        {
            return element.Height;
        }

        /// <summary>
        /// 按比例可变大小
        /// </summary>
        /// <param name="element"></param>
        /// <param name="widthDelta"></param>
        /// <returns></returns>
        protected virtual bool IsWidthDeltaLegal(FrameworkElement element, double widthDelta)
        {
            // Adds the delta to the current width and requires the result to lie within [MinWidth,
            // MaxWidth]. For example, Width 100, MinWidth 40, delta -70 gives 30, which fails, and
            // the caller skips the step instead of clamping it to 40. MaxWidth defaults to
            // infinity, so by default only the minimum limits growth.
            double newWidth = GetWidth(element) + widthDelta;
            return IsInRange(element.MaxWidth, element.MinWidth, newWidth);
        }

        /// <summary>
        /// 按比例可变大小
        /// </summary>
        /// <param name="element"></param>
        /// <param name="heightDelta"></param>
        /// <returns></returns>
        protected virtual bool IsHeightDeltaLegal(FrameworkElement element, double heightDelta)
        {
            // Same check for height: for example, Height 80 and delta +30 give 110, which is
            // accepted only if MinHeight ≤ 110 ≤ MaxHeight.
            double newHeight = GetHeight(element) + heightDelta;
            return IsInRange(element.MaxHeight, element.MinHeight, newHeight);
        }
        /// <summary>
        /// 可改变大小
        /// </summary>
        /// <param name="element"></param>
        /// <param name="widthDelta"></param>
        /// <returns></returns>
        protected virtual bool IsWidthDeltaLegal(FrameworkElement element, double widthDelta, double max)
        {
            // Overload whose upper limit comes from the caller and not from the element's
            // MaxWidth; ImageSeekDragControl passes the container width. With max 0, only a new
            // width of 0 passes, and only when MinWidth is 0.
            double newWidth = GetWidth(element) + widthDelta;
            return IsInRange(max, element.MinWidth, newWidth);
        }

        /// <summary>
        /// 可改变 大小
        /// </summary>
        /// <param name="element"></param>
        /// <param name="heightDelta"></param>
        /// <returns></returns>
        protected virtual bool IsHeightDeltaLegal(FrameworkElement element, double heightDelta, double max)
        {
            double newHeight = GetHeight(element) + heightDelta;
            // For example, container height 300, Height 280 and delta +30 give 310, so the step is
            // rejected.
            return IsInRange(max, element.MinHeight, newHeight);
        }
        /// <summary>
        /// Inclusive on both ends. NaN compares false with everything, so a NaN value is never in
        /// range, and when minimum exceeds maximum no value is.
        /// </summary>
        private bool IsInRange(double maximum, double minimum, double value)
        {
            return value >= minimum && value <= maximum;
        }

        //对上下左右的控制边界
        private double CheckRight(FrameworkElement element, double offset)
        {
            // The right boundary is the element's own MaxWidth plus a 5 px margin. The offset is
            // trimmed so that X + Width stays within that boundary. For example, X 5, Width 200,
            // MaxWidth 300 gives a boundary of 305. An offset of +150 would reach 355, so 50 is
            // cut and 100 is returned. The value -1 means "already at the edge and moving out",
            // and callers take it as "skip".
            double wdMaxWidth = element.MaxWidth + 5;
            // Exact double comparison. It matches when an earlier trimmed step left the edge
            // exactly on the boundary.
            if (GetX(element) + GetWidth(element) == wdMaxWidth)
            {
                if (offset > 0)
                {
                    return -1;
                }
            }
            // Right edge after the move. Any overshoot past the boundary is removed from the
            // returned offset.
            double newWidth = GetX(element) + GetWidth(element) + offset;
            if (newWidth <= wdMaxWidth)
            {
                return offset;
            }
            else
            {
                double absCutWidth = newWidth - wdMaxWidth;
                return offset - absCutWidth;
            }
        }
        private double CheckBottom(FrameworkElement element, double offset)
        {
            // Mirror of CheckRight for the bottom edge, using MaxHeight + 5. For example, Y 10,
            // Height 100, MaxHeight 200 gives a boundary of 205. An offset of 120 would reach 230,
            // so 25 is cut and 95 is returned.
            double parentHeight = element.MaxHeight + 5;
            if (GetY(element) + GetHeight(element) == parentHeight)
            {
                if (offset > 0)
                {
                    return -1;
                }
            }
            double newHeight = GetY(element) + GetHeight(element) + offset;
            if (newHeight <= parentHeight)
            {
                return offset;
            }
            else
            {
                double absCutHeight = newHeight - parentHeight;
                return offset - absCutHeight;
            }
        }
        private double CheckLeft(FrameworkElement element, double offset)
        {
            // The left boundary is fixed at X = 5. The value -1 again means "at the edge and
            // moving further out".
            if (GetX(element) == 5)
            {
                if (offset < 0)
                {
                    return -1;
                }
            }
            // For example, X 20 and offset -30 give -10, which is 15 past the boundary. The method
            // returns -15, so X lands exactly on 5.
            double x = GetX(element) + offset;
            if (x >= 5)
            {
                return offset;
            }
            else
            {
                double absCut = 5 - x;
                return offset + absCut;
            }
        }
        private double CheckTop(FrameworkElement element, double offset)
        {
            // Same rule as CheckLeft for the top edge: for example, Y 8 and offset -10 give -2,
            // and -3 is returned so Y ends at 5.
            if (GetY(element) == 5)
            {
                if (offset < 0)
                {
                    return -1;
                }
            }
            double y = GetY(element) + offset;
            if (y >= 5)
            {
                return offset;
            }
            else
            {
                double absCut = 5 - y;
                return offset + absCut;
            }
        }

        /// <summary>
        /// Start of a drag on any handle. It sets up the state that the following DragDelta events
        /// build on.
        /// </summary>
        private void ThumbDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            if (sender is System.Windows.Controls.Primitives.Thumb thumb)
            {
                // Captures the position once per drag. The resize routines then adjust this copy
                // instead of reading the Canvas again on each delta.
                currentLocation = GetLocation(_adornedElement);
                double width = GetWidth(_adornedElement);
                double height = GetHeight(_adornedElement);
                IsDraged = true;
                //击中自己的时候需要对vip技能的相关资源做操作，也需要对预览区域详情设置面板做操作
                isVip = CheckVipState(_adornedElement);
                // Marking the event handled keeps this drag start from bubbling further up the
                // element tree.
                e.Handled = true;
                if (_adornedElement != null)
                {
                    if (_adornedElement is ImageSeekCutAreaWidget)
                    {
                        ImageSeekCutAreaWidget image = _adornedElement as ImageSeekCutAreaWidget;
                        // The magnifier shows for the length of the drag and is hidden again in
                        // ThumbDragCompleted.
                        image.DragDlg.ChangeMagnifierVisible(true);

                    }
                }

            }
        }

        /// <summary>
        /// Runs for every mouse movement during a drag and passes the change to a resize routine,
        /// chosen by the mode string.
        /// </summary>
        private void ThumbDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            if (sender is System.Windows.Controls.Primitives.Thumb thumb)
            {
                //需要对内部移动做判断,禁止跑外面去          
                if (_adornedElement != null && thumb != null)
                {
                    // The four direction-style modes keep the element a square around a fixed
                    // centre. AIM and MOUSE_INCREMENTAL resize a free rectangle inside fixed
                    // margins, and only when isVip is set. IMAGE_SEEK resizes inside the size of
                    // the macro settings panel.
                    switch (widgetControlMode)
                    {

                        case "DIRECTION":
                        case "RIGHT_MOUSE_CLICK_MOVE":
                        case "SLIDE_ATTACK":
                        case "VIRAIM":
                            {
                                DirectionDragControl(_adornedElement, thumb, e);
                                break;
                            }
                        case "AIM":
                        case "MOUSE_INCREMENTAL":
                            {
                                AimRectDragControl(_adornedElement, thumb, e);
                                break;
                            }
                        case "IMAGE_SEEK":
                            {
                                ImageSeekDragControl(_adornedElement, thumb, e);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    // Handled even when no case matched, so unmatched deltas stop here as well.
                    e.Handled = true;
                }
            }
        }

        private void ThumbDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Cleared first, so any later mouse move stops moving the magnifier.
            IsDraged = false;
            if (_adornedElement != null)
            {
                if (_adornedElement is ImageSeekCutAreaWidget)
                {
                    ImageSeekCutAreaWidget image = _adornedElement as ImageSeekCutAreaWidget;
                    // Hides the magnifier shown in ThumbDragStarted.
                    image.DragDlg.ChangeMagnifierVisible(false);
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// 右摇杆 右键视角 滑动模式 移动控制方法
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="thumb"></param>
        /// <param name="e"></param>
        private void DirectionDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            // The centre is saved before resizing. After the switch the position is rebuilt from
            // it, so the square grows or shrinks around the same point. For example, X 100, Y 100,
            // size 80 gives a centre of (140, 140). Dragging the bottom-right handle by +20 gives
            // size 100 and position (90, 90).
            double left = GetX(frameworkElement) + GetWidth(frameworkElement) / 2;
            double top = GetY(frameworkElement) + GetHeight(frameworkElement) / 2;
            // The top corners resize from vertical movement, where dragging up grows the square.
            // The left-bottom handle resizes from horizontal movement, where dragging left grows
            // it. The right-bottom handle grows when dragged right. Edge handles match no case, so
            // the size stays the same but the position is still rebuilt from the centre.
            switch (thumb.Name)
            {
                case "leftTopthumb":
                    Vector vec = new Vector(e.VerticalChange, e.VerticalChange);
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double newHeight = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = newHeight;
                        //控制器大小更改避免方向控制偏差问题 rack bottom left top
                        frameworkElement.Width = frameworkElement.Height;
                        currentLocation.Offset(0, e.VerticalChange);
                        // Tells the widget its size changed, so it counts as having unsaved
                        // changes.
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightTopThumb":
                    vec = new Vector(0, e.VerticalChange);
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double newHeight = GetHeight(frameworkElement) + -e.VerticalChange;
                        frameworkElement.Height = newHeight;
                        //控制器大小更改避免方向控制偏差问题 rack bottom left top
                        frameworkElement.Width = frameworkElement.Height;
                        currentLocation.Offset(0, e.VerticalChange);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftBottomThumb":
                    vec = new Vector(e.HorizontalChange, 0);

                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double newWidth = GetWidth(frameworkElement) + -e.HorizontalChange;
                        frameworkElement.Width = newWidth;
                        //控制器大小更改避免方向控制偏差问题 rack bottom left top
                        frameworkElement.Height = frameworkElement.Width;
                        currentLocation.Offset(e.HorizontalChange, 0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightBottomThumb":
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double newWidth = GetWidth(frameworkElement) + e.HorizontalChange;
                        frameworkElement.Width = newWidth;
                        //控制器大小更改避免方向控制偏差问题 rack bottom left top
                        frameworkElement.Height = frameworkElement.Width;
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
            }
            // X and Y are both set here from the saved centre and the new size, so the final
            // position depends only on those two values.
            currentLocation.X = left - GetWidth(frameworkElement) / 2;
            currentLocation.Y = top - GetHeight(frameworkElement) / 2;
            SetLocation(frameworkElement, currentLocation);
        }

        /// <summary>
        /// Resizes each axis separately, with the opposite edge held in place. Left and top changes
        /// shift currentLocation by the same offset, so the element keeps its right and bottom
        /// edges. Every new size is truncated to a whole number. The bounds come from CheckLeft/Top
        /// (5 px) and CheckRight/Bottom (MaxWidth/MaxHeight + 5).
        /// </summary>
        private void AimRectDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            //除了Vip角色，其他禁止拖动瞄准。
            if (!isVip)
            {
                return;
            }
            double left = GetX(frameworkElement) + GetWidth(frameworkElement) / 2;
            double top = GetY(frameworkElement) + GetHeight(frameworkElement) / 2;
            switch (thumb.Name)
            {
                // For example, Y 50, Height 100 and a drag of -20: CheckTop returns -20, the
                // height becomes 120 and Y becomes 30, so the bottom stays at 150.
                case "leftTopthumb":
                    //y Top
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double offset = CheckTop(frameworkElement, e.VerticalChange);
                        //需要控制该控件左右，使控件不能超出父界面
                        if (offset != -1)
                        {
                            double newHeight = GetHeight(frameworkElement) + -offset;

                            // The cast truncates toward zero, so a computed 120.7 becomes 120.
                            frameworkElement.Height = (int)(newHeight);
                            currentLocation.Offset(0, offset);
                            handleSizeChangeSavaState(frameworkElement);
                        }

                    }
                    //leftWidth
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        double offset = CheckLeft(frameworkElement, e.HorizontalChange);
                        // A -1 leaves the whole switch. Here it only ends this case, because the
                        // width step is the last one.
                        if (offset == -1) break;

                        double newWidth = GetWidth(frameworkElement) + -offset;
                        frameworkElement.Width = (int)(newWidth);
                        currentLocation.Offset(offset, 0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightTopThumb":
                    //y Top

                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        double offset = CheckTop(frameworkElement, e.VerticalChange);
                        //需要控制该控件左右，使控件不能超出父界面
                        if (offset != -1)
                        {
                            double newHeight = GetHeight(frameworkElement) + -offset;
                            frameworkElement.Height = (int)(newHeight);


                            currentLocation.Offset(0, offset);
                            handleSizeChangeSavaState(frameworkElement);
                        }
                    }
                    //rightWidth
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        // The right edge moves while the left edge stays fixed, so the width grows
                        // but currentLocation is left unchanged.
                        double offset = CheckRight(frameworkElement, e.HorizontalChange);
                        if (offset == -1) break;
                        double newWidth = GetWidth(frameworkElement) + offset;
                        frameworkElement.Width = (int)(newWidth);

                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftBottomThumb":
                    //y Bottom
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {

                        double offset = CheckLeft(frameworkElement, e.HorizontalChange);
                        // A -1 here leaves the switch, so the bottom-edge step after it is skipped
                        // for this delta.
                        if (offset == -1) break;
                        double newWidth = GetWidth(frameworkElement) + -offset;
                        frameworkElement.Width = (int)(newWidth);
                        currentLocation.Offset(offset, 0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        // Bottom-edge growth changes only the height, because the top edge and Y
                        // stay put.
                        double offset = CheckBottom(frameworkElement, e.VerticalChange);
                        if (offset == -1) break;
                        double newHeight = GetHeight(frameworkElement) + offset;
                        frameworkElement.Height = (int)(newHeight);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightBottomThumb":
                    //y Bottom
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double offset = CheckRight(frameworkElement, e.HorizontalChange);
                        // A -1 from the width step leaves the switch, so the height step below
                        // does not run for this delta.
                        if (offset == -1) break;
                        double newWidth = GetWidth(frameworkElement) + offset;
                        frameworkElement.Width = (int)(newWidth);
                        handleSizeChangeSavaState(frameworkElement);

                    }

                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double offset = CheckBottom(frameworkElement, e.VerticalChange);
                        if (offset == -1) break;
                        double newHeight = GetHeight(frameworkElement) + offset;
                        frameworkElement.Height = (int)(newHeight);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "leftThumb":

                    //leftWidth
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange))
                    {
                        // Moving the left edge changes Width and X by opposite amounts. For
                        // example, offset -10 adds 10 to the width and subtracts 10 from X.
                        double offset = CheckLeft(frameworkElement, e.HorizontalChange);
                        if (offset == -1) break;
                        double newWidth = GetWidth(frameworkElement) + -offset;
                        frameworkElement.Width = (int)(newWidth);
                        currentLocation.Offset(offset, 0);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "rightThumb":
                    //rightWidth
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange))
                    {
                        double offset = CheckRight(frameworkElement, e.HorizontalChange);
                        if (offset == -1) break;
                        double newWidth = GetWidth(frameworkElement) + offset;
                        frameworkElement.Width = (int)(newWidth);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "topThumb":
                    //y Top
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange))
                    {
                        // Same top-edge rule as the corner cases, but a -1 here leaves the switch
                        // because nothing follows it.
                        double offset = CheckTop(frameworkElement, e.VerticalChange);
                        //需要控制该控件左右，使控件不能超出父界面
                        if (offset == -1) break;

                        double newHeight = GetHeight(frameworkElement) + -offset;
                        frameworkElement.Height = (int)(newHeight);
                        currentLocation.Offset(0, offset);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
                case "bottomThumb":
                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange))
                    {
                        double offset = CheckBottom(frameworkElement, e.VerticalChange);
                        if (offset == -1) break;
                        double newHeight = GetHeight(frameworkElement) + offset;
                        frameworkElement.Height = (int)(newHeight);
                        handleSizeChangeSavaState(frameworkElement);
                    }
                    break;
            }

            // Runs even when no size changed. For a target widget, SetLocation then refreshes its
            // ellipse.
            SetLocation(frameworkElement, currentLocation);
        }

        /// <summary>
        /// Resizes an image-seek cut area inside the macro settings panel. The panel's width and
        /// height serve as upper limits for the size checks and as the far edges. Left and top
        /// moves are limited at 0, and right and bottom growth is allowed only while it stays
        /// inside the panel.
        /// </summary>
        private void ImageSeekDragControl(FrameworkElement frameworkElement, Thumb thumb, DragDeltaEventArgs e)
        {
            #region 控制坐标
            // These stay 0 when there is no settings panel. The size checks then reject any
            // growth.
            double contanerWidth = 0;
            double contanerHight = 0;
            ImageSeekCutAreaWidget image = frameworkElement as ImageSeekCutAreaWidget;
            if (image.DragDlg.MarcoSetPanel != null)
            {
                contanerWidth = image.DragDlg.MarcoSetPanel.Width;
                contanerHight = image.DragDlg.MarcoSetPanel.Height;
            }
            #endregion
            switch (thumb.Name)
            {
                // The position is moved first. If Y would go below 0, Y is set to 0 and the height
                // for this delta is not applied. For example, Y 5, Height 50 and a change of -8
                // give Y -3, so the element ends at Y 0 with height 50. Otherwise the new height
                // is applied.
                case "leftTopthumb":                
                    //y Top                
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange, contanerHight))
                    {
                        double newHeight = GetHeight(frameworkElement) + -e.VerticalChange;                      
                        currentLocation.Offset(0, e.VerticalChange);
                        //这样虽然能控制范围，却不能让左右对角抛弃越界点，所以要去offset 和size change交流
                        if(currentLocation.Y<0d)
                        {                           
                            currentLocation.Y = 0d;
                        }
                        else
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    //leftWidth
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange, contanerWidth))
                    {                        
                        double newWidth = GetWidth(frameworkElement) + -e.HorizontalChange;
                        currentLocation.Offset(e.HorizontalChange, 0);
                        if(currentLocation.X<0d)
                        {
                            currentLocation.X = 0d;
                        }
                        else
                        {
                            frameworkElement.Width = newWidth;
                        }                       
                    }
                    break;
                case "rightTopThumb":
                    //y Top
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange, contanerHight))
                    {
                        double newHeight = GetHeight(frameworkElement) + -e.VerticalChange;
                        currentLocation.Offset(0, e.VerticalChange);
                        if (currentLocation.Y < 0d)
                        {
                            currentLocation.Y = 0d;
                        }
                        else
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    //rightWidth
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange, contanerWidth))
                    {
                        double newWidth = GetWidth(frameworkElement) + e.HorizontalChange;
                        // Growth to the right is accepted only if it fits the panel, with no
                        // trimming. For example, panel width 400, X 350, Width 40 and +20 give a
                        // right edge of 410, so the width stays 40.
                        if (currentLocation.X + newWidth <= contanerWidth)
                        {
                            frameworkElement.Width = newWidth;
                        }


                    }
                    break;
                case "leftBottomThumb":
                    //y Bottom
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange, contanerWidth))
                    {
                        double newWidth = GetWidth(frameworkElement) + -e.HorizontalChange;
                        currentLocation.Offset(e.HorizontalChange, 0);
                        if (currentLocation.X < 0d)
                        {
                            currentLocation.X = 0d;
                        }
                        else
                        {
                            frameworkElement.Width = newWidth;
                        }
                    }
                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange, contanerHight))
                    {
                        double newHeight = GetHeight(frameworkElement) + e.VerticalChange;
                        // Same fit test for the bottom edge: Y plus the new height must not exceed
                        // the panel height, otherwise this delta changes nothing vertically.
                        if (currentLocation.Y + newHeight <= contanerHight)
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    break;
                case "rightBottomThumb":
                    //y Bottom
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange, contanerWidth))
                    {
                        double newWidth = GetWidth(frameworkElement) + e.HorizontalChange;
                        if (currentLocation.X + newWidth <= contanerWidth)
                        {
                            frameworkElement.Width = newWidth;
                        }
                    }

                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange, contanerHight))
                    {
                        double newHeight = GetHeight(frameworkElement) + e.VerticalChange;
                        if (currentLocation.Y + newHeight <= contanerHight)
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    break;
                case "leftThumb":

                    //leftWidth
                    if (IsWidthDeltaLegal(frameworkElement, -e.HorizontalChange, contanerWidth))
                    {
                        // Moving only the left edge: the new X is checked against 0 before the
                        // width is applied, as in the corner cases.
                        double newWidth = GetWidth(frameworkElement) + -e.HorizontalChange;
                        currentLocation.Offset(e.HorizontalChange, 0);
                        if (currentLocation.X < 0d)
                        {
                            currentLocation.X = 0d;
                        }
                        else
                        {
                            frameworkElement.Width = newWidth;
                        }
                    }
                    break;
                case "rightThumb":
                    //rightWidth
                    if (IsWidthDeltaLegal(frameworkElement, e.HorizontalChange, contanerWidth))
                    {
                        double newWidth = GetWidth(frameworkElement) + e.HorizontalChange;
                        if (currentLocation.X + newWidth <= contanerWidth)
                        {
                            frameworkElement.Width = newWidth;
                        }
                    }
                    break;
                case "topThumb":
                    //y Top
                    if (IsHeightDeltaLegal(frameworkElement, -e.VerticalChange, contanerHight))
                    {
                        // Moving only the top edge, with the same limit at Y = 0 as the top
                        // corners.
                        double newHeight = GetHeight(frameworkElement) + -e.VerticalChange;
                        currentLocation.Offset(0, e.VerticalChange);
                        if (currentLocation.Y < 0d)
                        {
                            currentLocation.Y = 0d;
                        }
                        else
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    break;
                case "bottomThumb":
                    //rightWidth
                    if (IsHeightDeltaLegal(frameworkElement, e.VerticalChange, contanerHight))
                    {
                        double newHeight = GetHeight(frameworkElement) + e.VerticalChange;
                        if (currentLocation.Y + newHeight <= contanerHight)
                        {
                            frameworkElement.Height = newHeight;
                        }
                    }
                    break;
            }



            // Writes the position, which also moves the image-seek mask in SetLocation.
            SetLocation(frameworkElement, currentLocation);


        }

        /// <summary>
        /// Calls HotKeySaveStateChanged(true) on whichever of the listed widget types the element
        /// is, and does nothing for other types. It runs after every accepted size step, so a
        /// corner drag can call it twice for one delta.
        /// </summary>
        private void handleSizeChangeSavaState(FrameworkElement element)
        {
            if (element is GameHotKeyForDirection)
            {
                GameHotKeyForDirection temp = element as GameHotKeyForDirection;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForRightMouseMove)
            {
                GameHotKeyForRightMouseMove temp = element as GameHotKeyForRightMouseMove;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForSlideAttack)
            {
                GameHotKeyForSlideAttack temp = element as GameHotKeyForSlideAttack;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForPinchZoom)
            {
                GameHotKeyForPinchZoom temp = element as GameHotKeyForPinchZoom;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForRouletteSelection)
            {
                GameHotKeyForRouletteSelection temp = element as GameHotKeyForRouletteSelection;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForTarget)
            {
                GameHotKeyForTarget temp = element as GameHotKeyForTarget;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForMouseIncremental)
            {
                GameHotKeyForMouseIncremental temp = element as GameHotKeyForMouseIncremental;
                temp.HotKeySaveStateChanged(true);
            }
            else if (element is GameHotKeyForVirtualAim)
            {
                GameHotKeyForVirtualAim temp = element as GameHotKeyForVirtualAim;
                temp.HotKeySaveStateChanged(true);
            }
        }
        /// <summary>
        /// 判断该技能所属角色是否是Vip
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool CheckVipState(FrameworkElement element)
        {
            if (element is GameHotKeyForTarget temp)
            {
                temp.RefreshAppandEllipse();
                return true;
            }
            else if (element is GameHotKeyForMouseIncremental temp1)
            {
                return temp1.CheckVip(); ;
            }
            return false;
        }

        /// <summary>
        /// Marking the press handled keeps it from reaching the widget and other handlers further
        /// up the tree.
        /// </summary>
        private void TbMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void TbMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// During an image-seek drag, the magnifier follows the mouse and the mask moves with it.
        /// Outside a drag, the move is only marked handled.
        /// </summary>
        private void TbMouseMove(object sender, MouseEventArgs e)
        {
            if (IsDraged && _adornedElement != null)
            {
                if (_adornedElement is ImageSeekCutAreaWidget)
                {
                    ImageSeekCutAreaWidget image = _adornedElement as ImageSeekCutAreaWidget;
                    image.DragDlg.ChangeMagnifierLocation(e);
                    image.DragDlg.ChangeMaskLocation();
                }
            }
            e.Handled = true;
        }
    }
}
