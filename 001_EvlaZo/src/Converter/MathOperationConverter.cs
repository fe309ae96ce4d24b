/*
 * Applies one arithmetic step, taken from a ConverterParameter of the form operator:number, to a
 * numeric bound value and returns the result in the binding's target type. A malformed parameter
 * or a non-numeric value returns the bound value unchanged instead of throwing.
 */
using System;
using System.Windows.Data;

namespace EvlaZo.Converter
{
    /// <summary>
    /// 从绑定值当中进行数学运算
    /// 绑定时需要info: + - * /加数字
    /// float 和 int被除数 = 0时 输出0.0或0  而不是报错异常
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class MathOperationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return value;

            string param = parameter.ToString();   //转换器参数 +:20
            if (!param.Contains(":"))
                return value;

            // Splitting on ':' must give exactly two parts: "+:20" works and "-:-5" gives right =
            // -5, but "*:2:3" returns the value unchanged.
            string[] operationParams = param.Split(':');    //运算参数
            if (operationParams.Length != 2) return value;

            string operatorStr = operationParams[0];   //操作运算符
            if (string.IsNullOrEmpty(operatorStr)) return value;

            if (!double.TryParse(operationParams[1], out double right))
                return value;

            // The bound value is parsed from its text, so a numeric string such as "7" also works.
            if (!double.TryParse(value.ToString(), out double result))
                return value;
            double left = result;
            switch (operatorStr)
            {
                case "+":
                    result = left + right;
                    break;
                case "-":
                    result = left - right;
                    break;
                case "*":
                    result = left * right;
                    break;
                case "/":
                    // Division by zero yields 0 rather than infinity: value 7 with "/:0" gives 0.
                    result = right == 0 ? 0 : left / right;
                    break;
                // An unknown operator such as "%" passes the parsed value through, but it is still
                // converted to the target type below.
                default:
                    result = left;
                    break;
            }
            // Math.Round rounds halves to even, so value 7 with "*:0.5" gives 3.5, which becomes
            // 4, while 2.5 would become 2.
            if (targetType == typeof(int))
                return (int)Math.Round(result);
            else if (targetType == typeof(float))
                return (float)result;
            else if (targetType == typeof(double))
                return result;
            // Other target types, such as string or object, receive the number formatted with the
            // binding culture.
            return result.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
