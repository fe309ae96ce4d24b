using System;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    /// <summary>
    /// One radio button per value: checked while the bound value equals the parameter (compared as
    /// text). Checking the button writes the parameter back; unchecking writes nothing.
    /// </summary>
    public class ValueIsParameterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return true.Equals(value) ? parameter : Binding.DoNothing;
        }
    }
}
