/*
 * Maps the seven listed values from 35 to 95 to positions 1 to 7 and back. The values are not
 * evenly spaced (steps of 15 up to 80, then steps of 5), so a position cannot be computed
 * arithmetically and each pair is listed in both switches, which must be kept in step.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    internal class HighPrecisionConverter : IValueConverter
    {
        /// <summary>
        /// 高精准度
        /// 35使用 = 1
        /// 50使用 = 2
        /// 65使用 = 3
        /// 80使用 = 4
        /// 85使用 = 5
        /// 90使用 = 6
        /// 95使用 = 7
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // null converts to 0 and, like any unlisted value such as 70, lands on the default.
            int index = System.Convert.ToInt32(value);
            switch (index)
            {
                case 35:
                    return 1;
                case 50:
                    return 2;
                case 65:
                    return 3;
                case 80:
                    return 4;
                case 85:
                    return 5;
                case 90:
                    return 6;
                case 95:
                    return 7;
                // Unlisted values show as position 1, so writing the position back afterwards
                // would store 35.
                default:
                    return 1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = System.Convert.ToInt32(value);
            switch (index)
            {
                case 1:
                    return 35;
                case 2:
                    return 50;
                case 3:
                    return 65;
                case 4:
                    return 80;
                case 5:
                    return 85;
                case 6:
                    return 90;
                case 7:
                    return 95;
                // Positions outside 1 to 7 write back 35.
                default:
                    return 35;
            }
        }
    }
}
