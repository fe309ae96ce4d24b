// Stand-in for HandyControl, written from the program's uses: picks a colour with red, green and
// blue sliders into SelectedBrush; its confirm button raises Confirmed. Its look is in
// Themes/Generic.xaml (PART_Red, PART_Green, PART_Blue, PART_Confirm).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace HandyControl.Controls
{
    [TemplatePart(Name = "PART_Red", Type = typeof(RangeBase))]
    [TemplatePart(Name = "PART_Green", Type = typeof(RangeBase))]
    [TemplatePart(Name = "PART_Blue", Type = typeof(RangeBase))]
    [TemplatePart(Name = "PART_Confirm", Type = typeof(ButtonBase))]
    public class ColorPicker : Control
    {
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            nameof(SelectedBrush), typeof(SolidColorBrush), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPicker)d).ShowColor()));

        public static readonly RoutedEvent ConfirmedEvent = EventManager.RegisterRoutedEvent(
            nameof(Confirmed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorPicker));

        private RangeBase _red, _green, _blue;
        private bool _showing;

        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        public SolidColorBrush SelectedBrush
        {
            get => (SolidColorBrush)GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        public event RoutedEventHandler Confirmed
        {
            add => AddHandler(ConfirmedEvent, value);
            remove => RemoveHandler(ConfirmedEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _red = GetTemplateChild("PART_Red") as RangeBase;
            _green = GetTemplateChild("PART_Green") as RangeBase;
            _blue = GetTemplateChild("PART_Blue") as RangeBase;
            foreach (RangeBase slider in new[] { _red, _green, _blue })
            {
                if (slider != null) slider.ValueChanged += (s, e) => TakeColor();
            }
            if (GetTemplateChild("PART_Confirm") is ButtonBase confirm)
            {
                confirm.Click += (s, e) => RaiseEvent(new RoutedEventArgs(ConfirmedEvent, this));
            }
            ShowColor();
        }

        private void ShowColor()
        {
            if (_red == null || _green == null || _blue == null) return;
            Color color = SelectedBrush?.Color ?? Colors.White;
            _showing = true;
            _red.Value = color.R;
            _green.Value = color.G;
            _blue.Value = color.B;
            _showing = false;
        }

        private void TakeColor()
        {
            if (_showing || _red == null || _green == null || _blue == null) return;
            SelectedBrush = new SolidColorBrush(Color.FromRgb((byte)_red.Value, (byte)_green.Value, (byte)_blue.Value));
        }
    }
}
