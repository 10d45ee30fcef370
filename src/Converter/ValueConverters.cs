using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using MiriRo.Models;

namespace MiriRo.Converter
{
    public class InvertBoolConverter : IValueConverter
    {
        /// <summary>
        /// Null or any non-bool counts as false, so it yields true; ConvertBack applies the same
        /// inversion, so a round trip gives back the original bool.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// Decimal hours as "HH:mm h" through FunctionsHelper.NumberToHour.
    /// </summary>
    public class NumberToHourConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => FunctionsHelper.NumberToHour(FunctionsHelper.ToDouble(value) ?? 0);

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A time as "HH:mm"; an empty slot (DateTime.MinValue or null) shows nothing.
    /// </summary>
    public class FormatHourConverter : IValueConverter
    {
        /// <summary>
        /// Any value that is not a DateTime, null included, also gives an empty string.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is DateTime date && date != DateTime.MinValue ? date.ToString("HH:mm") : "";

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Visible unless the number is zero or missing.
    /// </summary>
    public class ZeroToVisibilityConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => (FunctionsHelper.ToDouble(value) ?? 0) != 0;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IntToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed int is read, so a long, a string or null gives false.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is int number && number != 0;

        /// <summary>
        /// Only a boxed true maps back to 1; false, null and anything else give 0.
        /// </summary>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? 1 : 0;
    }

    public class RemoveHtmlConverter : IValueConverter
    {
        /// <summary>
        /// The pattern removes everything from a "&lt;" to the next "&gt;", so
        /// "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi", while a lone "&lt;" with no closing "&gt;" stays;
        /// non-string values pass through unchanged.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is string text ? Regex.Replace(text.ConvertBR(), "<[^>]*>", "") : value;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Cuts the text to the length given as parameter (30 when none).
    /// </summary>
    public class TruncateTextConverter : IValueConverter
    {
        /// <summary>
        /// A parameter that does not parse as an int, such as null or "abc", falls back to 30.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => FunctionsHelper.Truncate(value as string, int.TryParse(parameter?.ToString(), out var length) ? length : 30);

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Leaves out the discarded punches of a list of events.
    /// </summary>
    public class FilterEventsConverter : IValueConverter
    {
        /// <summary>
        /// OfType drops any item that is not an AttendanceModel, and ToList builds a new list, so
        /// the binding receives a snapshot rather than the source collection.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is IEnumerable events ? events.OfType<AttendanceModel>().Where(e => e.DateDiscarded == null).ToList() : value;

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A wage item's value: money when IsValue, else hours. Values come as ItemValue, IsValue.
    /// </summary>
    public class NumberToHourWageItemConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or an item value that is not a boxed decimal (for example,
            // while the binding is still unset), shows an empty string.
            if (values == null || values.Length < 2 || values[0] is not decimal itemValue)
            {
                return "";
            }
            // Only a boxed true picks currency, formatted with App.ActualCulture rather than the
            // binding's culture; for example, 8.5 with IsValue false goes to NumberToHour(8.5).
            return values[1] is true ? itemValue.ToString("C", App.ActualCulture) : FunctionsHelper.NumberToHour((double)itemValue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The time card's signature status as a glyph of the FA font: clock while pending, check once
    /// signed.
    /// </summary>
    public class SignatureStatusConverter : IValueConverter
    {
        /// <summary>
        /// The cases are int constants, so the value must be a boxed int; a boxed enum value
        /// matches neither case and shows nothing.
        /// </summary>
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value switch
        {
            (int)Enum.EmployeeSignatureStatus.Pending => "\uF017",
            (int)Enum.EmployeeSignatureStatus.Signed => "\uF00C",
            _ => ""
        };

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
