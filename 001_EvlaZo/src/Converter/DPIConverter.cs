/*
 * Turns a size given in the binding's ConverterParameter into a value divided by the system DPI
 * scale, which is read from the main window's device context. The result depends only on the
 * parameter and on the binding's target type; the bound value itself is never read.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;

namespace EvlaZo.Converter
{
    /// <summary>
    /// 按系统DPI缩放比例换算参数中的尺寸
    /// 支持 GridLength、Thickness、double、Point
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class DPIConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Window mainWindow = Application.Current?.MainWindow;
            IntPtr hwnd = mainWindow != null ? new WindowInteropHelper(mainWindow).Handle : IntPtr.Zero;
            using (Graphics g = Graphics.FromHwnd(hwnd))
            {
                double width = g.DpiX;
                // Scale is relative to the 96 DPI baseline: at 144 DPI scaleValue is 1.5, so a
                // parameter of 30 becomes 20.
                double scaleValue = width / 96;
                if (targetType == typeof(GridLength))
                {
                    // The parameter is parsed from its text, so it must be non-null and parseable
                    // as a double, such as "30" written in XAML.
                    double mValue = double.Parse(parameter.ToString());
                    GridLength gridLength = new GridLength(mValue / scaleValue, GridUnitType.Pixel);
                    return gridLength;
                }
                else if (targetType == typeof(Thickness))
                {
                    // Unboxing gives a copy, so dividing its four sides leaves the parameter
                    // object unchanged; here the parameter must already be a boxed Thickness, not
                    // a string.
                    Thickness thickness = (Thickness)parameter;
                    thickness.Top = thickness.Top / scaleValue;
                    thickness.Left = thickness.Left / scaleValue;
                    thickness.Right = thickness.Right / scaleValue;
                    thickness.Bottom = thickness.Bottom / scaleValue;
                    return thickness;
                }
                else if (targetType == typeof(double))
                {
                    double sValue = double.Parse(parameter.ToString());
                    return sValue / scaleValue;
                }
                else if (targetType == typeof(System.Windows.Point))
                {
                    System.Windows.Point poi= (System.Windows.Point)parameter;
                    poi.X = poi.X / scaleValue;
                    poi.Y = poi.Y / scaleValue;
                    return poi;
                }
            }

            // Reached for any other target type, and the binding then receives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
