/*
 * Extends RadioButton with three dependency properties: an icon geometry, its brush and its
 * margin, for a template to bind to. The class holds no logic. The static constructor makes WPF
 * look for a default style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.Resources.Style.Control
{
    public class RadioButtonAimStyleControl : RadioButton
    {
        #region Dependency Properties
        /// <summary>
        /// IconStyle has no default and stays null until set.
        /// </summary>
        public static readonly DependencyProperty IconStyleProperty = DependencyProperty.Register("IconStyle", typeof(Geometry), typeof(RadioButtonAimStyleControl), new PropertyMetadata());

        public static readonly DependencyProperty IconColorProperty = DependencyProperty.Register("IconColor", typeof(Brush), typeof(RadioButtonAimStyleControl), new PropertyMetadata());

        /// <summary>
        /// An unset IconMargin is zero on all sides.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(RadioButtonAimStyleControl), new PropertyMetadata());
        #endregion

        #region Callback Event

        #endregion

        #region Static constructor
        static RadioButtonAimStyleControl()
        {
            // Without this override, the control would be styled as a plain RadioButton and would
            // never use templates written for these icon properties.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButtonAimStyleControl), new FrameworkPropertyMetadata(typeof(RadioButtonAimStyleControl)));

        }
        #endregion

        #region Properties
        public Geometry IconStyle
        {
            get { return (Geometry)GetValue(IconStyleProperty); }
            set { SetValue(IconStyleProperty, value); }
        }

        public Brush IconColor
        {
            get { return (Brush)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }
        public Thickness IconMargin
        {
            get { return (Thickness)GetValue(IconMarginProperty); }
            set { SetValue(IconMarginProperty, value); }
        }
        #endregion
    }
}
