/*
 * Shows a date value in the app's short date format by parsing its string form and formatting it
 * through FunctionsHelper.
 */
using System.Globalization;
using MiriRo.Helpers;

namespace MiriRo.Converter
{
    public class DateFormatConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The value must be non-null, and its ToString output must parse with DateTime.Parse
            // under the current culture, not the culture argument.
            return FunctionsHelper.ConvertShortDateToString(DateTime.Parse(value.ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
