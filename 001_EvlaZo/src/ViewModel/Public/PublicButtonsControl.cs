/*
 * A Button subclass that adds styling dependency properties for a style or template to bind. These
 * include icons and brushes named for hover, pressed and enabled appearance, plus geometry, fill
 * brushes, stroke thickness, margin and alignment for a drawn path. The static constructor points
 * the default style key at this type, so WPF looks up this control's own style instead of
 * Button's. ToolTipCustom has the only change callback; it recomputes ToolTipVisibility,
 * optionally showing the tooltip only when the text is wider than the button.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.ViewModel.Public
{
    public class PublicButtonsControl : System.Windows.Controls.Button
    {

        /// <summary>
        /// Defaults to Normal; the value is only stored here and adds no behaviour within this
        /// class.
        /// </summary>
        public ButtonType ButtonType
        {
            get { return (ButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        /// <summary>
        /// Every property below follows this pattern: a CLR wrapper over GetValue and SetValue,
        /// plus a static DependencyProperty registered under the name that XAML, styles and
        /// bindings use.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty =
           DependencyProperty.Register("ButtonType", typeof(ButtonType), typeof(PublicButtonsControl),
               new PropertyMetadata(ButtonType.Normal));


        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// An empty PropertyMetadata gives no default, so Icon and the other image and brush
        /// properties start as null.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(PublicButtonsControl),
                new PropertyMetadata());



        /// <summary>
        /// The field name differs from the registered name; XAML and bindings must use IconHover,
        /// the name passed to Register.
        /// </summary>
        public ImageSource IconHover
        {
            get { return (ImageSource)GetValue(MouseOverBackgroundImageProperty); }
            set { SetValue(MouseOverBackgroundImageProperty, value); }
        }

        public static readonly DependencyProperty MouseOverBackgroundImageProperty =
            DependencyProperty.Register("IconHover", typeof(ImageSource), typeof(PublicButtonsControl),
                new PropertyMetadata());


        /// <summary>
        /// Registered as IconPress even though the field has another name, so IconPress is the name
        /// to use in XAML.
        /// </summary>
        public ImageSource IconPress
        {
            get { return (ImageSource)GetValue(MousePressedBackgroundImageProperty); }
            set { SetValue(MousePressedBackgroundImageProperty, value); }
        }

        public static readonly DependencyProperty MousePressedBackgroundImageProperty =
            DependencyProperty.Register("IconPress", typeof(ImageSource), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to square corners, a radius of 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(PublicButtonsControl),
                new PropertyMetadata(new CornerRadius(0)));

        public Brush IsEnabledForeground
        {
            get { return (Brush)GetValue(IsEnabledForegroundProperty); }
            set { SetValue(IsEnabledForegroundProperty, value); }
        }

        public static readonly DependencyProperty IsEnabledForegroundProperty =
            DependencyProperty.Register("IsEnabledForeground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush IsEnabledBackground
        {
            get { return (Brush)GetValue(IsEnabledBackgroundProperty); }
            set { SetValue(IsEnabledBackgroundProperty, value); }
        }

        public static readonly DependencyProperty IsEnabledBackgroundProperty =
            DependencyProperty.Register("IsEnabledBackground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush MouseOverBorderBrush
        {
            get { return (Brush)GetValue(MouseOverBorderBrushProperty); }
            set { SetValue(MouseOverBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MouseOverBorderBrushProperty =
            DependencyProperty.Register("MouseOverBorderBrush", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush MousePressedForeground
        {
            get { return (Brush)GetValue(MousePressedForegroundProperty); }
            set { SetValue(MousePressedForegroundProperty, value); }
        }

        public static readonly DependencyProperty MousePressedForegroundProperty =
            DependencyProperty.Register("MousePressedForeground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());


        public Brush MousePressedBackground
        {
            get { return (Brush)GetValue(MousePressedBackgroundProperty); }
            set { SetValue(MousePressedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MousePressedBackgroundProperty =
            DependencyProperty.Register("MousePressedBackground", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());



        public double PathStrokeThickness
        {
            get { return (double)GetValue(PathStrokeThicknessProperty); }
            set { SetValue(PathStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Path strokes default to 2.5 device-independent units when not set.
        /// </summary>
        public static readonly DependencyProperty PathStrokeThicknessProperty =
            DependencyProperty.Register("PathStrokeThickness", typeof(double), typeof(PublicButtonsControl),
                new PropertyMetadata(2.5));

        public Thickness PathMargin
        {
            get { return (Thickness)GetValue(PathMarginProperty); }
            set { SetValue(PathMarginProperty, value); }
        }

        /// <summary>
        /// No default is given, so PathMargin starts as a zero Thickness on all sides.
        /// </summary>
        public static readonly DependencyProperty PathMarginProperty =
            DependencyProperty.Register("PathMargin", typeof(Thickness), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public VerticalAlignment PathVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(PathVerticalAlignmentProperty); }
            set { SetValue(PathVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Both path alignments default to Stretch, so the path fills whatever space the template
        /// gives it unless changed.
        /// </summary>
        public static readonly DependencyProperty PathVerticalAlignmentProperty =
            DependencyProperty.Register("PathVerticalAlignment", typeof(VerticalAlignment), typeof(PublicButtonsControl),
                new PropertyMetadata(VerticalAlignment.Stretch));

        public HorizontalAlignment PathHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(PathHorizontalAlignmentProperty); }
            set { SetValue(PathHorizontalAlignmentProperty, value); }
        }

        public static readonly DependencyProperty PathHorizontalAlignmentProperty =
            DependencyProperty.Register("PathHorizontalAlignment", typeof(HorizontalAlignment), typeof(PublicButtonsControl),
                new PropertyMetadata(HorizontalAlignment.Stretch));

        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        /// <summary>
        /// Starts null. The four fill brushes below are named for the normal, hover, pressed and
        /// enabled colour of this geometry.
        /// </summary>
        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.Register("PathData", typeof(Geometry), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush PathDataFillColor
        {
            get { return (Brush)GetValue(PathDataFillColorProperty); }
            set { SetValue(PathDataFillColorProperty, value); }
        }

        public static readonly DependencyProperty PathDataFillColorProperty =
            DependencyProperty.Register("PathDataFillColor", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush PathDataFillHoverColor
        {
            get { return (Brush)GetValue(PathDataFillHoverColorProperty); }
            set { SetValue(PathDataFillHoverColorProperty, value); }
        }

        public static readonly DependencyProperty PathDataFillHoverColorProperty =
            DependencyProperty.Register("PathDataFillHoverColor", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());

        public Brush PathDataFillPressColor
        {
            get { return (Brush)GetValue(PathDataFillPressColorProperty); }
            set { SetValue(PathDataFillPressColorProperty, value); }
        }

        public static readonly DependencyProperty PathDataFillPressColorProperty =
            DependencyProperty.Register("PathDataFillPressColor", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());


        public Brush PathDataFillEnableColor
        {
            get { return (Brush)GetValue(PathDataFillEnableColorProperty); }
            set { SetValue(PathDataFillEnableColorProperty, value); }
        }

        public static readonly DependencyProperty PathDataFillEnableColorProperty =
            DependencyProperty.Register("PathDataFillEnableColor", typeof(Brush), typeof(PublicButtonsControl),
                new PropertyMetadata());




        public object ToolTipCustom
        {
            get { return (string)GetValue(ToolTipCustomProperty); }
            set { SetValue(ToolTipCustomProperty, value); }
        }

        /// <summary>
        /// The default value is the text "null", which OnValueChanged treats the same as having no
        /// tooltip. WPF does not run the callback for a default value, so ToolTipVisibility keeps
        /// its own default of Visible until ToolTipCustom is first set.
        /// </summary>
        public static readonly DependencyProperty ToolTipCustomProperty =
            DependencyProperty.Register("ToolTipCustom", typeof(object), typeof(PublicButtonsControl), new
            FrameworkPropertyMetadata("null", new PropertyChangedCallback(OnValueChanged)));

        /// <summary>
        /// Recomputes ToolTipVisibility from the new value. For example, setting "" or "null"
        /// collapses the tooltip. Setting "Save settings" with TrimmingToolTipFlag false shows it,
        /// and with the flag true it is shown only if IsTextTrimmed returns true. Later changes to
        /// the flag, the font or the size do not re-run this, since no other property has a
        /// callback.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                if (d is PublicButtonsControl)
                {
                    PublicButtonsControl btn = d as PublicButtonsControl;

                    if ((e.NewValue == null) ||
                        (e.NewValue != null && string.IsNullOrEmpty(e.NewValue.ToString())) ||
                        (e.NewValue != null && e.NewValue.ToString().Equals("null")) ||
                        e.NewValue.ToString() == null)
                    {
                        btn.ToolTipVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // The flag is read at the moment the text changes, so it only takes effect
                        // if it is set before ToolTipCustom.
                        if (btn.TrimmingToolTipFlag)
                        {
                            bool b = btn.IsTextTrimmed(btn);

                            if (b)
                            {
                                btn.ToolTipVisibility = Visibility.Visible;
                            }
                            else
                            {
                                btn.ToolTipVisibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            btn.ToolTipVisibility = Visibility.Visible;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Measures the tooltip text as one line in the button's font family, style, weight,
        /// stretch and size, scaled by the current pixels per DIP. It compares that width with the
        /// whole button width, not the space left inside it.
        /// </summary>
        public bool IsTextTrimmed(PublicButtonsControl btn)
        {
            Typeface typeface = new Typeface(btn.FontFamily, btn.FontStyle, btn.FontWeight, btn.FontStretch);
            FormattedText formattedText = new FormattedText(btn.ToolTipCustom.ToString(), CultureInfo.CurrentCulture, btn.FlowDirection, typeface, btn.FontSize, btn.Foreground, VisualTreeHelper.GetDpi(btn).PixelsPerDip);
            // Starts true, so when neither width can be used the text counts as trimmed.
            bool b = true;
            // An explicit Width takes priority over the laid-out ActualWidth. For example, text
            // measuring 80 against a Width of 60 gives true. With no Width set and no layout yet,
            // ActualWidth is still 0, so any visible text counts as trimmed.
            if (!Double.IsNaN(btn.Width))
            {
                b = formattedText.Width > btn.Width;
            }
            else if (!Double.IsNaN(btn.ActualWidth))
            {
                b = formattedText.Width > btn.ActualWidth;
            }
            return b;
        }


        /// <summary>
        /// Off by default, so any non-empty tooltip is shown regardless of its length.
        /// </summary>
        public bool TrimmingToolTipFlag
        {
            get { return (bool)GetValue(TrimmingToolTipFlagProperty); }
            set { SetValue(TrimmingToolTipFlagProperty, value); }
        }

        public static readonly DependencyProperty TrimmingToolTipFlagProperty =
            DependencyProperty.Register("TrimmingToolTipFlag", typeof(bool), typeof(PublicButtonsControl),
                new PropertyMetadata(false));



        public Visibility ToolTipVisibility
        {
            get { return (Visibility)GetValue(ToolTipVisibilityProperty); }
            set { SetValue(ToolTipVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible; within this class, only OnValueChanged assigns it.
        /// </summary>
        public static readonly DependencyProperty ToolTipVisibilityProperty =
            DependencyProperty.Register("ToolTipVisibility", typeof(Visibility), typeof(PublicButtonsControl),
                new PropertyMetadata(Visibility.Visible));


        public bool TextPathOrientation
        {
            get { return (bool)GetValue(TextPathOrientationProperty); }
            set { SetValue(TextPathOrientationProperty, value); }
        }

        /// <summary>
        /// A boolean that defaults to false; this class only stores it.
        /// </summary>
        public static readonly DependencyProperty TextPathOrientationProperty =
            DependencyProperty.Register("TextPathOrientation", typeof(bool), typeof(PublicButtonsControl),
                new PropertyMetadata(false));


        /// <summary>
        /// Without this override the control would use the default Button style, and the added
        /// properties would have nothing in a template to display them.
        /// </summary>
        static PublicButtonsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PublicButtonsControl), new
            FrameworkPropertyMetadata(typeof(PublicButtonsControl)));
        }

    }


}
