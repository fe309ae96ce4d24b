/*
 * Declares IgnoreValueChanged, a Boolean attached property that defaults to false, with plain get
 * and set accessors. No change callback is registered, so the property only stores a flag for
 * other code to read.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.Behavior
{
    public static class ValueAutoProhibitBehavior
    {
        
        public static readonly DependencyProperty IgnoreValueChangedProperty =
            DependencyProperty.RegisterAttached("IgnoreValueChanged",
                typeof(bool), typeof(ValueAutoProhibitBehavior),
                new PropertyMetadata(false));


        public static bool GetIgnoreValueChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(IgnoreValueChangedProperty);
        }

        public static void SetIgnoreValueChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(IgnoreValueChangedProperty, value);
        }

    }
}
