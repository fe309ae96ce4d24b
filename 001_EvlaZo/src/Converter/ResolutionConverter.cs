/*
 * Maps the four resolution constants from SettingConstans to positions 1 to 4 and back, so a
 * stored resolution can be shown and edited by position. Both switches list the same pairs and
 * must change together.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using EvlaZo.Setting;

namespace EvlaZo.Converter
{
    /// <summary>
    /// 视频分辨率
    /// 480P = 1
    /// 640P = 2
    /// 720P = 3
    /// 1080P = 4
    /// </summary>
    public class ResolutionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The case labels are compile-time constants, so only exact matches count.
            int index = System.Convert.ToInt32(value);
            switch (index)
            {
                case SettingConstans.RESILUTION_480:
                    return 1;
                case SettingConstans.RESILUTION_640:
                    return 2;
                case SettingConstans.RESILUTION_720:
                    return 3;
                case SettingConstans.RESILUTION_1080:
                    return 4;
                // Unknown values fall back to position 1, the same as the 480 constant.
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
                    return SettingConstans.RESILUTION_480;
                case 2:
                    return SettingConstans.RESILUTION_640;
                case 3:
                    return SettingConstans.RESILUTION_720;
                case 4:
                    return SettingConstans.RESILUTION_1080;
                default:
                    // Positions outside 1 to 4 write back the 480 constant.
                    return SettingConstans.RESILUTION_480;
            }
        }
    }
}
