/*
 * Extends the WPF Expander with dependency properties for the header height, two icon geometries
 * and their size, margin, alignment, stroke, fill and line thickness, and foreground and
 * background brushes for the checked, hover and pressed states, plus a type tag. The class only
 * stores these values; they take effect when a style or template binds to them. The static
 * constructor points the default style lookup at this type, so that style comes from a resource
 * keyed by PublicExpander. Each CLR property wraps GetValue and SetValue on its registered field,
 * so styles, bindings and triggers can set the same values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.PublicComponents
{
    public class PublicExpander : Expander
    {

        /// <summary>
        /// The default is written as 13.0 because Register checks the default against
        /// typeof(double). An int literal 13 would throw when the type is first initialized.
        /// </summary>
        public static readonly DependencyProperty HeadHeightProperty =
            DependencyProperty.Register("HeadHeight", typeof(double), typeof(PublicExpander),
            new PropertyMetadata(13.0));

     


        /// <summary>
        /// An empty PropertyMetadata gives no default, so UnCheckIcon and CheckedIcon stay null
        /// until a style or the caller sets a Geometry.
        /// </summary>
        public static readonly DependencyProperty UnCheckIconProperty =
           DependencyProperty.Register("UnCheckIcon", typeof(Geometry), typeof(PublicExpander),
           new PropertyMetadata());



        public static readonly DependencyProperty CheckedIconProperty =
           DependencyProperty.Register("CheckedIcon", typeof(Geometry), typeof(PublicExpander),
           new PropertyMetadata());



        /// <summary>
        /// The registered name "IconWdith" and the wrapper name must be spelled the same, because
        /// XAML resolves the property through the registered name. Change both together or neither.
        /// </summary>
        public static readonly DependencyProperty IconWdithProperty =
           DependencyProperty.Register("IconWdith", typeof(double), typeof(PublicExpander),
           new PropertyMetadata((double)(13.0)));



        public static readonly DependencyProperty IconHeightProperty =
           DependencyProperty.Register("IconHeight", typeof(double), typeof(PublicExpander),
           new PropertyMetadata((double)(13.0)));



        /// <summary>
        /// The default reserves 5 units on the left and right of the icon and none on the top or
        /// bottom.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
           DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(PublicExpander),
           new PropertyMetadata(new Thickness(5.0,0.0,5.0,0.0)));

        /// <summary>
        /// Both icon alignments default to Stretch, so the icon fills its slot unless IconWdith or
        /// IconHeight constrain it.
        /// </summary>
        public static readonly DependencyProperty IconHorizontalAlignmentProperty =
         DependencyProperty.Register("IconHorizontalAlignment", typeof(HorizontalAlignment), typeof(PublicExpander),
         new PropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty IconVerticalAlignmentProperty =
       DependencyProperty.Register("IconVerticalAlignment", typeof(VerticalAlignment), typeof(PublicExpander),
       new PropertyMetadata(VerticalAlignment.Stretch));

        /// <summary>
        /// Both a bare null here and the cast null on IconFill resolve to the
        /// PropertyChangedCallback overload. Neither sets a default value, so both brushes start as
        /// null.
        /// </summary>
        public static readonly DependencyProperty IconStrokeProperty =
         DependencyProperty.Register("IconStroke", typeof(Brush), typeof(PublicExpander),
         new PropertyMetadata((null)));

        public static readonly DependencyProperty IconFillProperty =
    DependencyProperty.Register("IconFill", typeof(Brush), typeof(PublicExpander),
    new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// A double literal is needed here for the same type check as HeadHeight.
        /// </summary>
        public static readonly DependencyProperty IconThicknessProperty =
    DependencyProperty.Register("IconThickness", typeof(double), typeof(PublicExpander),
    new PropertyMetadata(2.0));



        /// <summary>
        /// All six state brushes (checked, hover and pressed, for foreground and background)
        /// default to null until a style or the caller assigns them.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundColorProperty =
         DependencyProperty.Register("CheckedForegroundColor", typeof(Brush), typeof(PublicExpander),
         new PropertyMetadata());


        public static readonly DependencyProperty HoverForegroundColorProperty =
     DependencyProperty.Register("HoverForegroundColor", typeof(Brush), typeof(PublicExpander),
     new PropertyMetadata());



        public static readonly DependencyProperty PressForegroundColorProperty =
         DependencyProperty.Register("PressForegroundColor", typeof(Brush), typeof(PublicExpander),
         new PropertyMetadata());



        public static readonly DependencyProperty CheckedBackgroundColorProperty =
         DependencyProperty.Register("CheckedBackgroundColor", typeof(Brush), typeof(PublicExpander),
         new PropertyMetadata());


        public static readonly DependencyProperty HoverBackgroundColorProperty =
     DependencyProperty.Register("HoverBackgroundColor", typeof(Brush), typeof(PublicExpander),
     new PropertyMetadata());



        public static readonly DependencyProperty PressBackgroundColorProperty =
         DependencyProperty.Register("PressBackgroundColor", typeof(Brush), typeof(PublicExpander),
         new PropertyMetadata());

        // 用来标识不同的Expander
        public static readonly DependencyProperty ExpanderTypeProperty =
            DependencyProperty.Register("ExpanderType", typeof(ExpanderTypeEnum), typeof(PublicExpander),
            new PropertyMetadata(ExpanderTypeEnum.Normal));

        /// <summary>
        /// Expander标题高度
        /// </summary>
        public double HeadHeight
        {
            // XAML and bindings call GetValue and SetValue on the dependency property directly,
            // bypassing these wrappers. Any logic added inside a getter or setter would not run
            // for those paths.
            get { return (double)GetValue(HeadHeightProperty); }
            set { SetValue(HeadHeightProperty, value); }
        }

        /// <summary>
        /// expander没选中时候的图标
        /// </summary>
        public System.Windows.Media.Geometry UnCheckIcon
        {
            get { return (Geometry)GetValue(UnCheckIconProperty); }
            set { SetValue(UnCheckIconProperty, value); }
        }

        /// <summary>
        /// expander选中时候的图标
        /// </summary>
        public System.Windows.Media.Geometry CheckedIcon
        {
            get { return (Geometry)GetValue(CheckedIconProperty); }
            set { SetValue(CheckedIconProperty, value); }
        }

        //图标的宽度
        public double IconWdith
        {
            // The wrapper keeps the same spelling as the registered name "IconWdith".
            get { return (double)GetValue(IconWdithProperty); }
            set { SetValue(IconWdithProperty, value); }
        }

        //图标的高度
        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        /// <summary>
        /// 图标的外边距
        /// </summary>
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }

        public HorizontalAlignment IconHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(IconHorizontalAlignmentProperty); }
            set { SetValue(IconHorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment IconVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(IconVerticalAlignmentProperty); }
            set { SetValue(IconVerticalAlignmentProperty, value); }
        }

        public Brush IconStroke
        {
            get { return (Brush)GetValue(IconStrokeProperty); }
            set { SetValue(IconStrokeProperty, value); }
        }

        public Brush IconFill
        {
            get { return (Brush)GetValue(IconFillProperty); }
            set { SetValue(IconFillProperty, value); }
        }

        public double IconThickness
        {
            get { return (double)GetValue(IconThicknessProperty); }
            set { SetValue(IconThicknessProperty, value); }
        }

        /// <summary>
        /// 当前选中时的前景色
        /// </summary>
        public Brush CheckedForegroundColor
        {
            get { return (Brush)GetValue(CheckedForegroundColorProperty); }
            set { SetValue(CheckedForegroundColorProperty, value); }
        }

        /// <summary>
        /// 当前鼠标Hover状态的前景色
        /// </summary>
        public Brush HoverForegroundColor
        {
            get { return (Brush)GetValue(HoverForegroundColorProperty); }
            set { SetValue(HoverForegroundColorProperty, value); }
        }

        /// <summary>
        /// 当前鼠标点击状态的前景色
        /// </summary>
        public Brush PressForegroundColor
        {
            get { return (Brush)GetValue(PressForegroundColorProperty); }
            set { SetValue(PressForegroundColorProperty, value); }
        }

        /// <summary>
        /// 当前选中时的背景色
        /// </summary>
        public Brush CheckedBackgroundColor
        {
            get { return (Brush)GetValue(CheckedBackgroundColorProperty); }
            set { SetValue(CheckedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// 当前鼠标Hover状态的背景色
        /// </summary>
        public Brush HoverBackgroundColor
        {
            get { return (Brush)GetValue(HoverBackgroundColorProperty); }
            set { SetValue(HoverBackgroundColorProperty, value); }
        }

        /// <summary>
        /// 当前鼠标按下状态的背景色
        /// </summary>
        public Brush PressBackgroundColor
        {
            get { return (Brush)GetValue(PressBackgroundColorProperty); }
            set { SetValue(PressBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Expander的类型
        /// </summary>
        public ExpanderTypeEnum ExpanderType
        {
            get { return (ExpanderTypeEnum)GetValue(ExpanderTypeProperty); }
            set { SetValue(ExpanderTypeProperty, value); }
        }

      
        /// <summary>
        /// Normal is the only member and is the default of ExpanderType. The enum is nested, so
        /// other code refers to it as PublicExpander.ExpanderTypeEnum.
        /// </summary>
        public enum ExpanderTypeEnum
        {
            Normal,
        }

        /// <summary>
        /// Without this override, the control would use Expander's style. With it, if no style
        /// keyed by PublicExpander is found in the theme resources, the control gets no template
        /// and renders nothing.
        /// </summary>
        static PublicExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PublicExpander), new FrameworkPropertyMetadata(typeof(PublicExpander)));
        }
    }
}
