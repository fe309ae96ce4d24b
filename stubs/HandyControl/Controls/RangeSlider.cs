// Stand-in for HandyControl, written from the program's uses: picks a range (ValueStart ..
// ValueEnd) within Minimum..Maximum. The start never passes the end. Each change raises
// ValueChanged with the old and new range. Its look, two sliders bound to the ends, is in
// Themes/Generic.xaml.
using System.Windows;
using System.Windows.Controls;
using HandyControl.Data;

namespace HandyControl.Controls
{
    public class RangeSlider : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(RangeSlider), new PropertyMetadata(0d, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(RangeSlider), new PropertyMetadata(10d, OnRangeChanged));

        public static readonly DependencyProperty ValueStartProperty = DependencyProperty.Register(
            nameof(ValueStart), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueStartChanged, CoerceValueStart));

        public static readonly DependencyProperty ValueEndProperty = DependencyProperty.Register(
            nameof(ValueEnd), typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueEndChanged, CoerceValueEnd));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<DoubleRange>), typeof(RangeSlider));

        static RangeSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeSlider), new FrameworkPropertyMetadata(typeof(RangeSlider)));
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double ValueStart
        {
            get => (double)GetValue(ValueStartProperty);
            set => SetValue(ValueStartProperty, value);
        }

        public double ValueEnd
        {
            get => (double)GetValue(ValueEndProperty);
            set => SetValue(ValueEndProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<DoubleRange> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private static double Clamp(double value, double min, double max)
        {
            return value < min ? min : value > max ? max : value;
        }

        private static object CoerceValueStart(DependencyObject d, object baseValue)
        {
            var slider = (RangeSlider)d;
            return Clamp((double)baseValue, slider.Minimum, slider.Maximum);
        }

        private static object CoerceValueEnd(DependencyObject d, object baseValue)
        {
            var slider = (RangeSlider)d;
            return Clamp((double)baseValue, slider.Minimum, slider.Maximum);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueStartProperty);
            d.CoerceValue(ValueEndProperty);
        }

        private static void OnValueStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            double oldStart = (double)e.OldValue, start = (double)e.NewValue;
            // The end follows a start that passes it.
            if (start > slider.ValueEnd) slider.ValueEnd = start;
            slider.Raise(new DoubleRange(oldStart, slider.ValueEnd), new DoubleRange(start, slider.ValueEnd));
        }

        private static void OnValueEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            double oldEnd = (double)e.OldValue, end = (double)e.NewValue;
            // The start follows an end that drops below it.
            if (end < slider.ValueStart) slider.ValueStart = end;
            slider.Raise(new DoubleRange(slider.ValueStart, oldEnd), new DoubleRange(slider.ValueStart, end));
        }

        private void Raise(DoubleRange oldRange, DoubleRange newRange)
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<DoubleRange>(oldRange, newRange, ValueChangedEvent));
        }
    }
}
