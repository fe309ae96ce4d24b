/*
 * Extends TabItem with dependency properties for an icon path drawn inside the tab: its geometry,
 * size, stroke thickness, margin, alignment, and a fill brush for each of the normal, hover,
 * pressed and enabled states, plus a TabItemType mode. The class holds no logic of its own. A
 * style or template reads these values through bindings. The static constructor points the default
 * style key at this type, so WPF looks up a style keyed to CustomTabItemControl rather than
 * reusing the plain TabItem style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.Resources.Style.Control
{
    public class CustomTabItemControl : TabItem
    {

        #region Dependency Properties
        /// <summary>
        /// An item that never sets TabItemType reports lineAndIconStyle.
        /// </summary>
        public static readonly DependencyProperty TabItemTypeProperty = DependencyProperty.Register("TabItemType", typeof(TabItemType), typeof(CustomTabItemControl), new PropertyMetadata(TabItemType.lineAndIconStyle));

        /// <summary>
        /// The default must be the double literal 10.0 and not the int 10: WPF throws during type
        /// initialization when a metadata default does not match the registered property type.
        /// </summary>
        public static readonly DependencyProperty PathWidthProperty = DependencyProperty.Register("PathWidth", typeof(double), typeof(CustomTabItemControl), new PropertyMetadata(10.0));

        public static readonly DependencyProperty PathHeightProperty = DependencyProperty.Register("PathHeight", typeof(double), typeof(CustomTabItemControl), new PropertyMetadata(10.0));

        /// <summary>
        /// The default stroke thickness is 2.5, so a template that binds to it draws a stroke even
        /// when the item sets nothing.
        /// </summary>
        public static readonly DependencyProperty PathStrokeThicknessProperty = DependencyProperty.Register("PathStrokeThickness", typeof(double), typeof(CustomTabItemControl), new PropertyMetadata(2.5));

        /// <summary>
        /// No default is given, so the margin is default(Thickness), which is zero on all four
        /// sides.
        /// </summary>
        public static readonly DependencyProperty PathMarginProperty = DependencyProperty.Register("PathMargin", typeof(Thickness), typeof(CustomTabItemControl), new PropertyMetadata());

        public static readonly DependencyProperty PathVerticalAlignmentProperty = DependencyProperty.Register("PathVerticalAlignment", typeof(VerticalAlignment), typeof(CustomTabItemControl), new PropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty PathHorizontalAlignmentProperty = DependencyProperty.Register("PathHorizontalAlignment", typeof(HorizontalAlignment), typeof(CustomTabItemControl), new PropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// With no default, PathData stays null until a style or the item sets a geometry.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty = DependencyProperty.Register("PathData", typeof(Geometry), typeof(CustomTabItemControl), new PropertyMetadata());

        /// <summary>
        /// Like the three state brushes below, this one defaults to null, so it has no fill until a
        /// value is assigned.
        /// </summary>
        public static readonly DependencyProperty PathDataFillColorProperty = DependencyProperty.Register("PathDataFillColor", typeof(Brush), typeof(CustomTabItemControl), new PropertyMetadata());

        public static readonly DependencyProperty PathDataFillHoverColorProperty = DependencyProperty.Register("PathDataFillHoverColor", typeof(Brush), typeof(CustomTabItemControl), new PropertyMetadata());

        public static readonly DependencyProperty PathDataFillPressColorProperty = DependencyProperty.Register("PathDataFillPressColor", typeof(Brush), typeof(CustomTabItemControl), new PropertyMetadata());

        public static readonly DependencyProperty PathDataFillEnableColorProperty = DependencyProperty.Register("PathDataFillEnableColor", typeof(Brush), typeof(CustomTabItemControl), new PropertyMetadata());
        #endregion

        #region Callback Event

        #endregion

        #region Static constructor
        static CustomTabItemControl()
        {
            // Without this override, the control would keep looking up TabItem's default style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTabItemControl), new FrameworkPropertyMetadata(typeof(CustomTabItemControl)));

        }
        #endregion

        #region Properties
        /// <summary>
        /// XAML, bindings and styles call GetValue and SetValue directly and bypass this wrapper,
        /// so logic added here would not run for them.
        /// </summary>
        public TabItemType TabItemType
        {
            get { return (TabItemType)GetValue(TabItemTypeProperty); }
            set { SetValue(TabItemTypeProperty, value); }
        }

        public double PathWidth
        {
            get { return (double)GetValue(PathWidthProperty); }
            set { SetValue(PathWidthProperty, value); }
        }
        public double PathHeight
        {
            get { return (double)GetValue(PathHeightProperty); }
            set { SetValue(PathHeightProperty, value); }
        }
        public double PathStrokeThickness
        {
            get { return (double)GetValue(PathStrokeThicknessProperty); }
            set { SetValue(PathStrokeThicknessProperty, value); }
        }
        public Thickness PathMargin
        {
            get { return (Thickness)GetValue(PathMarginProperty); }
            set { SetValue(PathMarginProperty, value); }
        }
        public VerticalAlignment PathVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(PathVerticalAlignmentProperty); }
            set { SetValue(PathVerticalAlignmentProperty, value); }
        }
        public HorizontalAlignment PathHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(PathHorizontalAlignmentProperty); }
            set { SetValue(PathHorizontalAlignmentProperty, value); }
        }
        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }
        public Brush PathDataFillColor
        {
            get { return (Brush)GetValue(PathDataFillColorProperty); }
            set { SetValue(PathDataFillColorProperty, value); }
        }
        public Brush PathDataFillHoverColor
        {
            get { return (Brush)GetValue(PathDataFillHoverColorProperty); }
            set { SetValue(PathDataFillHoverColorProperty, value); }
        }

        public Brush PathDataFillPressColor
        {
            get { return (Brush)GetValue(PathDataFillPressColorProperty); }
            set { SetValue(PathDataFillPressColorProperty, value); }
        }

        public Brush PathDataFillEnableColor
        {
            get { return (Brush)GetValue(PathDataFillEnableColorProperty); }
            set { SetValue(PathDataFillEnableColorProperty, value); }
        }
        #endregion
    }
}
