/*
 * Turns a mode number into a localized tooltip string for display only; ConvertBack leaves the
 * source untouched.
 */
using System;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    public class SlideAttackTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int matches here; a long, a string such as "1", or null skips the
            // switch.
            if (value is int mode)
            {
                switch (mode)
                {
                    case 0:
                        // Modes 0, 1 and 2 each pass a fixed tooltip key to
                        // Helper.CommonHelper.GetLanguageStr.
                        return Helper.CommonHelper.GetLanguageStr("tg.hotkey.widget.slide.attack.setting.normal.mode.tooltip");
                    case 1:
                        return Helper.CommonHelper.GetLanguageStr("tg.hotkey.widget.slide.attack.setting.fast.mode.tooltip");
                    case 2:
                        return Helper.CommonHelper.GetLanguageStr("tg.hotkey.widget.slide.attack.setting.delay.mode.tooltip");
                }
            }
            // Also returned for ints outside 0 to 2, so the tooltip is blank rather than null.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
