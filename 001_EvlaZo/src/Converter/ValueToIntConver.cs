/*
 * Compares a bound int with an int given as ConverterParameter, giving true on a match, and on the
 * way back writes the parameter only when the target becomes true.
 */
using System;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    public class ValueToIntConver : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int and the parameter text an integer, or the cast or
            // parse throws.
            var param = (int)value;
            var v = int.Parse(parameter.ToString());
            return param == v;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var param = (bool)value;
            var v = int.Parse(parameter.ToString());
            if (param)
            {
                return v;
            }
            else
            {
                // A false target leaves the source as it is.
                return Binding.DoNothing;
            }
        }
    }
}
