// Stand-in for HandyControl, written from the program's uses: the attached property
// AdornerElement.Instance hangs a Poptip on an element.
using System.Windows;

namespace HandyControl.Controls
{
    public static class AdornerElement
    {
        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached(
            "Instance", typeof(FrameworkElement), typeof(AdornerElement), new PropertyMetadata(null, OnInstanceChanged));

        public static void SetInstance(DependencyObject element, FrameworkElement value)
        {
            element.SetValue(InstanceProperty, value);
        }

        private static void OnInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as Poptip)?.Detach();
            if (e.NewValue is Poptip poptip && d is UIElement target) poptip.Attach(target);
        }
    }
}
