/*
 * Decides whether a bound tooltip should show by mapping the bound value to a Visibility. A null
 * value gives Collapsed. A PublicButtonsControl whose ToolTipCustom is missing, empty or the text
 * "null" gives Collapsed. When that control's TrimmingToolTipFlag is set, the tooltip shows only
 * if its text, measured in the control's font, is wider than the control. Every other value gives
 * Visible. Conversion runs one way only.
 */
using EvlaZo.ViewModel;
using EvlaZo.ViewModel.Public;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace EvlaZo.Converter
{
    public class TextBlockVisibilityByTrimmedOrEmptyConverter : IValueConverter
    {
      
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            if(value is PublicButtonsControl)
            {
                PublicButtonsControl pubBtn = (value) as PublicButtonsControl;
                // The text "null" is treated the same as a missing tooltip, so a ToolTipCustom
                // whose ToString() yields "null" stays hidden.
                if (pubBtn.ToolTipCustom == null || string.IsNullOrEmpty(pubBtn.ToolTipCustom.ToString()) || pubBtn.ToolTipCustom.ToString().Equals("null") || pubBtn.ToolTipCustom.ToString() == null)
                    return Visibility.Collapsed;
                // When the flag is off, a button with tooltip text falls through to Visible below.
                if (pubBtn.TrimmingToolTipFlag)
                {
                    bool result = IsTextTrimmed(pubBtn);
                    if (result)
                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
                }
            }
            
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing tells the binding engine to leave the source value unchanged.
            return System.Windows.Data.Binding.DoNothing;
        }
        #endregion
      
        bool IsTextTrimmed(PublicButtonsControl btn)
        {


            // Font family, style, weight and stretch all come from the button, so the text is
            // measured as the button would draw it.
            var typeface = new Typeface(btn.FontFamily,btn.FontStyle,btn.FontWeight,btn.FontStretch);
            var formattedText = new FormattedText(
                                btn.ToolTipCustom.ToString(),
                                Thread.CurrentThread.CurrentCulture,
                                btn.FlowDirection,
                                typeface,
                                btn.FontSize,
                                btn.Foreground,
                                VisualTreeHelper.GetDpi(btn).PixelsPerDip);
           

            // Only the text width is compared with the control's Width, with no padding taken into
            // account. For example, text measuring 120 against a Width of 100 counts as trimmed,
            // so Convert returns Visible.
            var isTrimmed = formattedText.Width > btn.Width;
            return isTrimmed;
        }
    }
}
