/*
 * A CheckBox subclass that only declares styling data: brushes, image sources and geometries for
 * its enabled, hover, pressed, checked and unchecked looks, plus stroke thickness, margin,
 * alignment and a two-value kind selector for the path icon. Every value lives in the dependency
 * property system through GetValue and SetValue, so styles, triggers, bindings and resources can
 * supply it. No code in the class reads these values. The static constructor points the control at
 * a default style keyed by its own type, which is where they can be used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace EvlaZo.Resources.Style.Control
{
    /// <summary>
    /// All click and check behaviour comes from CheckBox unchanged. The class adds no overrides and
    /// no event handlers, so IsChecked and IsPressed are still driven by the base control.
    /// </summary>
    public class PublicCheckBoxEx : CheckBox
    {
        #region 标签、图标与图片资源

        /// <summary>
        /// Registration pairs a name string with this owner type, and the string must match the
        /// wrapper property name, since XAML and bindings find the property by that name. Empty
        /// PropertyMetadata gives no default, so for a Brush the value reads back as null until
        /// something sets it.
        /// </summary>
        public static readonly DependencyProperty IsEnabledForegroundBrushProperty =
       DependencyProperty.Register("IsEnabledForegroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置控件在启用状态下的标签颜色。
        /// </summary>
        /// <remarks>此属性控制控件处于启用状态时所显示的前景色，通常用于文本、图标或线条等视觉元素。
        /// 修改此属性会立即更新控件的外观，以反映新的启用状态颜色。</remarks>
        public Brush IsEnabledForegroundBrush
        {
            // XAML setters, bindings and styles write through SetValue on the identifier directly
            // and bypass this wrapper. Any logic added to the getter or setter would not run for
            // them; change handling belongs in a PropertyMetadata callback instead.
            get { return (Brush)GetValue(IsEnabledForegroundBrushProperty); }
            set { SetValue(IsEnabledForegroundBrushProperty, value); }
        }

        /// <summary>
        /// Same pattern as the foreground brush: typed as Brush with no default, so an unset value
        /// reads as null and the cast in the getter passes that null through.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBackgroundBrushProperty =
            DependencyProperty.Register("IsEnabledBackgroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在启用状态下的背景颜色。
        /// </summary>
        /// <remarks>该属性用于控制控件在启用时所使用的背景色。修改此属性可以影响控件在禁用状态下的视觉呈现，
        /// 使其与整体 UI 风格保持一致。</remarks>
        public Brush IsEnabledBackgroundBrush
        {
            get { return (Brush)GetValue(IsEnabledBackgroundBrushProperty); }
            set { SetValue(IsEnabledBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Brush is a reference type, so leaving out a default is the same as a null default. This
        /// holds for every Brush, Geometry and ImageSource property in the class.
        /// </summary>
        public static readonly DependencyProperty IsEnabledBorderBrushProperty =
          DependencyProperty.Register("IsEnabledBorderBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// 获取或设置当应用禁用状态时Border的颜色.
        public Brush IsEnabledBorderBrush
        {
            get { return (Brush)GetValue(IsEnabledBorderBrushProperty); }
            set { SetValue(IsEnabledBorderBrushProperty, value); }
        }

        /// <summary>
        /// Only a brush is stored here and no shape; the shapes come from the checked and unchecked
        /// geometry properties further down.
        /// </summary>
        public static readonly DependencyProperty IsEnabledPathIconBrushProperty =
        DependencyProperty.Register("IsEnabledPathIconBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置Path内路径的颜色。
        /// </summary>
        public Brush IsEnabledPathIconBrush
        {
            get { return (Brush)GetValue(IsEnabledPathIconBrushProperty); }
            set { SetValue(IsEnabledPathIconBrushProperty, value); }
        }

        /// <summary>
        /// PropertyMetadata(null) states the null default explicitly. It behaves the same as the
        /// empty metadata used for the brush properties.
        /// </summary>
        public static readonly DependencyProperty IsEnabledIconTextImageSourceProperty =
           DependencyProperty.Register("IsEnabledIconTextImageSource", typeof(ImageSource), typeof(PublicCheckBoxEx), new PropertyMetadata(null));
        /// 获取或设置系统预定义的 IconText 类型的图标源，用于在应用程序中显示标准化的图标文本图像。
        public ImageSource IsEnabledIconTextImageSource
        {
            get { return (ImageSource)GetValue(IsEnabledIconTextImageSourceProperty); }
            set { SetValue(IsEnabledIconTextImageSourceProperty, value); }
        }

        /// <summary>
        /// The hover group mirrors the enabled group one for one: foreground, background, border,
        /// path icon brush and image source, each registered on this type with no default.
        /// </summary>
        public static readonly DependencyProperty IsHoverForegroundBrushProperty =
           DependencyProperty.Register("IsHoverForegroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在悬停状态下前景色。
        /// </summary>
        public Brush IsHoverForegroundBrush
        {
            get { return (Brush)GetValue(IsHoverForegroundBrushProperty); }
            set { SetValue(IsHoverForegroundBrushProperty, value); }
        }

        public static readonly DependencyProperty IsHoverBackgroundBrushProperty =
            DependencyProperty.Register("IsHoverBackgroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在悬停状态下的背景颜色。
        /// </summary>
        public Brush IsHoverBackgroundBrush
        {
            get { return (Brush)GetValue(IsHoverBackgroundBrushProperty); }
            set { SetValue(IsHoverBackgroundBrushProperty, value); }
        }

        public static readonly DependencyProperty IsHoverBorderBrushProperty =
        DependencyProperty.Register("IsHoverBorderBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// 获取或设置当鼠标悬停时Border的颜色
        public Brush IsHoverBorderBrush
        {
            get { return (Brush)GetValue(IsHoverBorderBrushProperty); }
            set { SetValue(IsHoverBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty IsHoverPathIconBrushProperty =
         DependencyProperty.Register("IsHoverPathIconBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置悬停时PathIcon的内容颜色。
        /// </summary>
        public Brush IsHoverPathIconBrush
        {
            get { return (Brush)GetValue(IsHoverPathIconBrushProperty); }
            set { SetValue(IsHoverPathIconBrushProperty, value); }
        }

        public static readonly DependencyProperty IsHoverIconTextImageSourceProperty =
            DependencyProperty.Register("IsHoverIconTextImageSource", typeof(ImageSource), typeof(PublicCheckBoxEx), new PropertyMetadata(null));
        /// 获取或设置系统预定义的 IconText 类型的（当控件处于悬停状态时）图标源，用于在应用程序中显示标准化的图标文本图像。
        public ImageSource IsHoverIconTextImageSource
        {
            get { return (ImageSource)GetValue(IsHoverIconTextImageSourceProperty); }
            set { SetValue(IsHoverIconTextImageSourceProperty, value); }
        }

        /// <summary>
        /// The pressed group has the same five members as the hover group. IsPressed is inherited
        /// from ButtonBase, so a trigger on it can choose between these brushes and the enabled
        /// ones.
        /// </summary>
        public static readonly DependencyProperty IsPressedForegroundBrushProperty =
           DependencyProperty.Register("IsPressedForegroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置控件在按下状态下的标签颜色。
        /// </summary>
        public Brush IsPressedForegroundBrush
        {
            get { return (Brush)GetValue(IsPressedForegroundBrushProperty); }
            set { SetValue(IsPressedForegroundBrushProperty, value); }
        }

        public static readonly DependencyProperty IsPressedBackgroundBrushProperty =
            DependencyProperty.Register("IsPressedBackgroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在按下状态（IsPressed=true）时的背景颜色。
        /// </summary>
        /// <remarks>该属性用于自定义控件在按下状态下的背景色，适用于根据 IsPressed 属性显示不同视觉效果的场景。
        /// 修改此属性可影响控件在交互时的用户体验。</remarks>
        public Brush IsPressedBackgroundBrush
        {
            get { return (Brush)GetValue(IsPressedBackgroundBrushProperty); }
            set { SetValue(IsPressedBackgroundBrushProperty, value); }
        }

        public static readonly DependencyProperty IsPressedBorderBrushProperty =
        DependencyProperty.Register("IsPressedBorderBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// 获取或设置当应用按下状态时Border的颜色.
        public Brush IsPressedBorderBrush
        {
            get { return (Brush)GetValue(IsPressedBorderBrushProperty); }
            set { SetValue(IsPressedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty IsPressedPathIconBrushProperty =
              DependencyProperty.Register("IsPressedPathIconBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置按下状态下PathIcon的内容颜色。
        /// </summary>
        public Brush IsPressedPathIconBrush
        {
            get { return (Brush)GetValue(IsPressedPathIconBrushProperty); }
            set { SetValue(IsPressedPathIconBrushProperty, value); }
        }

        public static readonly DependencyProperty IsPressedIconTextImageSourceProperty =
           DependencyProperty.Register("IsPressedIconTextImageSource", typeof(ImageSource), typeof(PublicCheckBoxEx), new PropertyMetadata(null));
        /// 获取或设置系统预定义的 IconText 类型的（当控件处于启用并按下状态时）图标源，用于在应用程序中显示标准化的图标文本图像。
        public ImageSource IsPressedIconTextImageSource
        {
            get { return (ImageSource)GetValue(IsPressedIconTextImageSourceProperty); }
            set { SetValue(IsPressedIconTextImageSourceProperty, value); }
        }

        /// <summary>
        /// The checked and unchecked groups each add a Geometry to the five members the other
        /// groups have, so the path icon can change shape as well as colour when IsChecked changes.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundBrushProperty =
           DependencyProperty.Register("CheckedForegroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置选中状态的前景画笔，用于确定元素的前景色。
        /// </summary>
        public Brush CheckedForegroundBrush
        {
            get { return (Brush)GetValue(CheckedForegroundBrushProperty); }
            set { SetValue(CheckedForegroundBrushProperty, value); }
        }

        public static readonly DependencyProperty CheckedBackgroundBrushProperty =
            DependencyProperty.Register("CheckedBackgroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在选中状态下的背景颜色。
        /// </summary>
        /// <remarks>该属性通常用于自定义元素在被选中时的视觉显示效果，
        /// 例如列表项、单选按钮或其他具有选中状态的 UI 元素。设置此属性可以增强用户对当前选中项的识别能力。</remarks>
        public Brush CheckedBackgroundBrush
        {
            get { return (Brush)GetValue(CheckedBackgroundBrushProperty); }
            set { SetValue(CheckedBackgroundBrushProperty, value); }
        }

        public static readonly DependencyProperty CheckedBorderBrushProperty =
        DependencyProperty.Register("CheckedBorderBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// 获取或设置当应用选中状态时Border的颜色.
        public Brush CheckedBorderBrush
        {
            get { return (Brush)GetValue(CheckedBorderBrushProperty); }
            set { SetValue(CheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty CheckedPathIconBrushProperty =
            DependencyProperty.Register("CheckedPathIconBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());

        /// <summary>
        /// 获取或设置选中状态下PathIcon的内容颜色。
        /// </summary>
        public Brush CheckedPathIconBrush
        {
            get { return (Brush)GetValue(CheckedPathIconBrushProperty); }
            set { SetValue(CheckedPathIconBrushProperty, value); }
        }

        // CheckedPathIconGeometryProperty 依赖属性（标识属性）
        public static readonly DependencyProperty CheckedPathIconGeometryProperty =
            DependencyProperty.Register("CheckedPathIconGeometry", typeof(Geometry), typeof(PublicCheckBoxEx), new PropertyMetadata());

        /// <summary>
        /// 获取或设置选中状态下的路径图标几何图形。
        /// </summary>
        public Geometry CheckedPathIconGeometry
        {
            // The getter returns null until a shape is supplied, so the checked look has no path
            // icon shape by default.
            get { return (Geometry)GetValue(CheckedPathIconGeometryProperty); }
            set { SetValue(CheckedPathIconGeometryProperty, value); }
        }

        public static readonly DependencyProperty CheckedIconTextImageSourceProperty =
           DependencyProperty.Register("CheckedIconTextImageSource", typeof(ImageSource), typeof(PublicCheckBoxEx), new PropertyMetadata(null));
        /// 获取或设置系统预定义的 IconText 类型的（当CheckBox处于选中状态时）图标源，用于在应用程序中显示标准化的图标文本图像。
        public ImageSource CheckedIconTextImageSource
        {
            get { return (ImageSource)GetValue(CheckedIconTextImageSourceProperty); }
            set { SetValue(CheckedIconTextImageSourceProperty, value); }
        }

        /// <summary>
        /// An indeterminate state (IsChecked equal to null) has no brush group of its own; only
        /// checked and unchecked variants are declared.
        /// </summary>
        public static readonly DependencyProperty UnCheckedForegroundBrushProperty =
                   DependencyProperty.Register("UnCheckedForegroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置控件在未检查状态下的标签颜色。
        /// </summary>
        public Brush UnCheckedForegroundBrush
        {
            get { return (Brush)GetValue(UnCheckedForegroundBrushProperty); }
            set { SetValue(UnCheckedForegroundBrushProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedBackgroundBrushProperty =
            DependencyProperty.Register("UnCheckedBackgroundBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置元素在未选中状态下的背景色。
        /// </summary>
        public Brush UnCheckedBackgroundBrush
        {
            get { return (Brush)GetValue(UnCheckedBackgroundBrushProperty); }
            set { SetValue(UnCheckedBackgroundBrushProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedBorderBrushProperty =
        DependencyProperty.Register("UnCheckedBorderBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// 获取或设置当应用非选中状态时Border的颜色.
        public Brush UnCheckedBorderBrush
        {
            get { return (Brush)GetValue(UnCheckedBorderBrushProperty); }
            set { SetValue(UnCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedPathIconBrushProperty =
         DependencyProperty.Register("UnCheckedPathIconBrush", typeof(Brush), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置未选中状态下PathIcon的内容颜色。
        /// </summary>
        public Brush UnCheckedPathIconBrush
        {
            get { return (Brush)GetValue(UnCheckedPathIconBrushProperty); }
            set { SetValue(UnCheckedPathIconBrushProperty, value); }
        }

        /// <summary>
        /// Pairs with CheckedPathIconGeometry. Both default to null, so a style must set each shape
        /// it wants shown.
        /// </summary>
        public static readonly DependencyProperty UnCheckedPathIconGeometryProperty =
          DependencyProperty.Register("UnCheckedPathIconGeometry", typeof(Geometry), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 获取或设置未选中状态下PathIcon的几何图形。
        /// </summary>
        public Geometry UnCheckedPathIconGeometry
        {
            get { return (Geometry)GetValue(UnCheckedPathIconGeometryProperty); }
            set { SetValue(UnCheckedPathIconGeometryProperty, value); }
        }

        public static readonly DependencyProperty UnCheckedIconTextImageSourceProperty =
                  DependencyProperty.Register("UnCheckedIconTextImageSource", typeof(ImageSource), typeof(PublicCheckBoxEx), new PropertyMetadata(null));
        /// 获取或设置系统预定义的 IconText 类型的（当CheckBox处于未选中状态时）图标源，用于在应用程序中显示标准化的图标文本图像。
        public ImageSource UnCheckedIconTextImageSource
        {
            get { return (ImageSource)GetValue(UnCheckedIconTextImageSourceProperty); }
            set { SetValue(UnCheckedIconTextImageSourceProperty, value); }
        }

        /// <summary>
        /// 定义一个表示路径描边粗细的依赖属性，用于控制元素在渲染时 Path 或边框的线条宽度，默认为 2.5。
        /// </summary>
        public static readonly DependencyProperty PathStrokeThicknessProperty =
           DependencyProperty.Register("PathStrokeThickness", typeof(double), typeof(PublicCheckBoxEx), new PropertyMetadata(2.5));

        /// <summary>
        /// 获取或设置路径线条的宽度，用于控制路径轮廓的粗细。
        /// </summary>
        /// <remarks>较大的值会使路径线条更粗，较小的值会使线条更细。设置为 0 可能导致路径不可见。</remarks>
        public double PathStrokeThickness
        {
            // The registered default 2.5 is a double literal, matching typeof(double) in the
            // registration. An int literal such as 2 would make registration throw when the type
            // is initialised, and the unboxing cast here relies on the stored value being a
            // double.
            get { return (double)GetValue(PathStrokeThicknessProperty); }
            set { SetValue(PathStrokeThicknessProperty, value); }
        }

        // PathMarginProperty 依赖属性（标识属性）
        public static readonly DependencyProperty PathMarginProperty =
            DependencyProperty.Register("PathMargin", typeof(Thickness), typeof(PublicCheckBoxEx), new PropertyMetadata());

        /// <summary>
        /// 获取或设置路径图标的边距，用于控制路径与控件边界之间的间距。
        /// </summary>
        public Thickness PathMargin
        {
            // No default is given for a value type, so the property system supplies
            // default(Thickness), a margin of 0 on all four sides, and this unboxing cast never
            // sees null.
            get { return (Thickness)GetValue(PathMarginProperty); }
            set { SetValue(PathMarginProperty, value); }
        }

        /// <summary>
        /// 定义一个表示路径垂直对齐方式的依赖属性。
        /// </summary>
        public static readonly DependencyProperty PathVerticalAlignmentProperty =
            DependencyProperty.Register("PathVerticalAlignment", typeof(VerticalAlignment), typeof(PublicCheckBoxEx), new PropertyMetadata(VerticalAlignment.Stretch));

        /// <summary>
        /// 获取或设置路径绘制内容的垂直对齐方式。
        /// </summary>
        /// <remarks>可使用该属性控制路径内容在垂直方向上的对齐行为，例如使其拉伸填充整个空间，或与顶部、底部或中心对齐。
        /// 该属性的值会影响控件的渲染效果和交互行为。</remarks>
        public VerticalAlignment PathVerticalAlignment
        {
            // Both alignment properties are registered with Stretch as their default, so they
            // start at Stretch unless a style or caller sets them.
            get { return (VerticalAlignment)GetValue(PathVerticalAlignmentProperty); }
            set { SetValue(PathVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// 定义一个表示水平对齐方式的依赖属性 PathHorizontalAlignment，用于指定路径的水平对齐行为。
        /// </summary>
        public static readonly DependencyProperty PathHorizontalAlignmentProperty =
            DependencyProperty.Register("PathHorizontalAlignment", typeof(HorizontalAlignment), typeof(PublicCheckBoxEx), new PropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// 获取或设置绘图路径的水平对齐方式。
        /// </summary>
        /// <remarks>可使用该属性控制路径在容器中的对齐行为，例如使其拉伸填充整个空间，或与左侧、右侧或居中对齐。
        /// 此设置会影响路径的呈现效果和布局行为。</remarks>
        public HorizontalAlignment PathHorizontalAlignment
        {
            // The getter unboxes to HorizontalAlignment. SetValue checks each stored value against
            // the registered type, so only that enum can end up here.
            get { return (HorizontalAlignment)GetValue(PathHorizontalAlignmentProperty); }
            set { SetValue(PathHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// 标识 CheckBoxType 依赖属性，用于指定复选框的类型。
        /// </summary>
        /// <remarks>该属性用于确定复选框的行为和外观类型。通过设置此属性，可以根据需求自定义复选框的样式和交互模式。</remarks>
        public static readonly DependencyProperty CheckBoxTypeProperty =
            DependencyProperty.Register("CheckBoxType", typeof(CheckBoxTypes), typeof(PublicCheckBoxEx), new PropertyMetadata());
        /// <summary>
        /// 控件的类型。
        /// </summary>
        public enum CheckBoxTypes
        {
            /// <summary>
            /// The numeric values are explicit. CheckBoxType has no default in its metadata, so it
            /// starts at the enum's default, 0, which is IconText.
            /// </summary>
            IconText = 0,
            PathIconText = 1,
        }

        /// <summary>
        /// 获取或设置控件的类型。
        /// </summary>
        public CheckBoxTypes CheckBoxType
        {
            // Because the default is 0, a check box that never sets CheckBoxType reads as
            // IconText. Anything keyed on PathIconText only applies once the property is set
            // explicitly.
            get { return (CheckBoxTypes)GetValue(CheckBoxTypeProperty); }
            set { SetValue(CheckBoxTypeProperty, value); }
        }

        /// <summary>
        /// 静态构造函数，用于覆盖控件默认样式并初始化类型元数据。  
        /// </summary>
        static PublicCheckBoxEx()
        {
            // Overriding DefaultStyleKey makes WPF look for a style keyed by
            // typeof(PublicCheckBoxEx) instead of the CheckBox style. The static constructor runs
            // before any instance exists, so every instance picks up the override. If no style
            // with that key is found in the theme resources, the control gets no default template
            // from it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PublicCheckBoxEx), new FrameworkPropertyMetadata(typeof(PublicCheckBoxEx)));
        }
        #endregion
    }
}
