/*
 * Turns an approval status, given as a boxed int, into an icon resource looked up by key in the
 * running application's resource dictionary, for use in a XAML binding. Pending, Automatic and
 * Discarded each get their own icon. Approved, Reproved, None, unknown numbers and non-int values
 * all get the IconDont fallback.
 */
using System.Globalization;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MiriRo.Converter
{
    public class ApproveStatusActionIconConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only a boxed int passes this test; a boxed Enum.ApproveStatus value does not, so it
            // skips the switch and gets the fallback icon.
            if (value is int)
            {
                switch ((Enum.ApproveStatus)(int)value)
                {
                    case Enum.ApproveStatus.Pending:
                        return Application.Current.Resources["IconTrash"];
                    case Enum.ApproveStatus.Approved:
                        return Application.Current.Resources["IconDont"];
                    case Enum.ApproveStatus.Automatic:
                        return Application.Current.Resources["IconArchive"];
                    case Enum.ApproveStatus.Reproved:
                        return Application.Current.Resources["IconDont"];
                    case Enum.ApproveStatus.Discarded:
                        return Application.Current.Resources["IconTrashUndo"];
                }
            }

            // Reached for non-int input and for any int with no case above, for example 0 if that
            // is None.
            return Application.Current.Resources["IconDont"];
        }

        /// <summary>
        /// The icon cannot be mapped back to a status, so the value is passed through unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
