/*
 * Gives the Portuguese user-facing description for an approval status passed as a boxed int. It is
 * the only one of the three status converters with a case for None. Any other input gets a generic
 * "unidentified status" text.
 */
using System.Globalization;

namespace MiriRo.Converter
{
    public class ApproveStatusTextConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // A boxed Enum.ApproveStatus is not an int here, so it falls through to the generic
            // text.
            if (value is int)
            {
                switch ((Enum.ApproveStatus)(int)value)
                {
                    case Enum.ApproveStatus.None:
                        return "Marcação inserida";
                    case Enum.ApproveStatus.Pending:
                        return "Requisição pendente de aprovação";
                    case Enum.ApproveStatus.Approved:
                        return "Requisição aprovada";
                    case Enum.ApproveStatus.Automatic:
                        return "Marcação original";
                    case Enum.ApproveStatus.Reproved:
                        return "Requisição reprovada";
                    case Enum.ApproveStatus.Discarded:
                        return "Marcação descartada";
                }
            }

            // Used for non-int values and for int values that match none of the six members.
            return "Situação não identificada";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
