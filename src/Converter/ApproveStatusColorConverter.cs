/*
 * Maps an approval status to a Color for bindings. The value can be either the enum itself or its
 * int value; both are first turned into one Enum.ApproveStatus and then go through a single
 * switch. Each known status reads a named color from the application resources and uses a built-in
 * Colors value when there is no current application. Approved and Automatic share green.
 * Unrecognised input types and unmatched statuses both get LightGray.
 */
using System.Globalization;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MiriRo.Converter
{

    public class ApproveStatusColorConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            Enum.ApproveStatus approveStatus;

            // Unlike the icon and text converters, both the enum and its underlying int are
            // accepted here.
            if (value is Enum.ApproveStatus)
            {
                // Valor é do tipo Enum.ApproveStatus
                approveStatus = (Enum.ApproveStatus)value;
            }
            else if (value is int)
            {
                // Valor é do tipo int, converter para Enum.ApproveStatus
                approveStatus = (Enum.ApproveStatus)(int)value;
            }
            else
            {
                // Null or any other type, such as a string, gets the neutral gray rather than an
                // exception.
                return Colors.LightGray;
            }

            switch (approveStatus)
            {
                case Enum.ApproveStatus.Pending:
                    // The cast needs the resource under this key to be a Color. The ?? only covers
                    // Application.Current being null; for example, with no current app, Pending
                    // gives Colors.Orange.
                    return (Color)(Application.Current?.Resources["OrangeDark"] ?? Colors.Orange);
                case Enum.ApproveStatus.Approved:
                    return (Color)(Application.Current?.Resources["Green"] ?? Colors.Green);
                case Enum.ApproveStatus.Automatic:
                    return (Color)(Application.Current?.Resources["Green"] ?? Colors.Green);
                case Enum.ApproveStatus.Reproved:
                    return (Color)(Application.Current?.Resources["RedDark"] ?? Colors.DarkRed);
                case Enum.ApproveStatus.Discarded:
                    return (Color)(Application.Current?.Resources["GrayDark"] ?? Colors.DarkGray);
                default:
                    // Covers None and any int cast to the enum that matches no named member.
                    return Colors.LightGray;
            }
        }

        /// <summary>
        /// A color cannot be turned back into a status, so the value is returned as is.
        /// </summary>
        public object ConvertBack(object value, Type? targetType, object? parameter, CultureInfo? culture)
        {
            return value;
        }
    }
}
