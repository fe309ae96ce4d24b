/*
 * Maps a bitrate in kbps (30, 45, 60 or 75) to position 1 to 4 and back, so a setting stored as
 * kbps can be shown and edited by position; both switches list the same pairs and must change
 * together.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    internal class DynamicQualityConverter : IValueConverter
    {
        /// <summary>
        /// 动态码率
        /// 30kbps = 1
        /// 45kbps = 2
        /// 60kbps = 3
        /// 75kbps = 4
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToInt32 accepts boxed numbers or numeric strings; null gives 0, which falls
            // to the default.
            int index = System.Convert.ToInt32(value);
            switch (index)
            {
                case 30:
                    return 1;
                case 45:
                    return 2;
                case 60:
                    return 3;
                case 75:
                    return 4;
                // Any other rate, such as 50, shows as position 1, the same as 30.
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
                    return 30;
                case 2:
                    return 45;
                case 3:
                    return 60;
                case 4:
                    return 75;
                // A position outside 1 to 4, such as 0 or 5, writes back 30, so round trips are
                // exact only for the four listed rates.
                default:
                    return 30;
            }
        }
    }
}
