/*
 * Stateless helpers for formatting and converting values. They convert time strings to and from
 * TimeSpan, write decimal hours as "HH:MM" text, coerce objects to numbers or booleans, strip HTML
 * to plain text, and map status IDs and weekday numbers to localized resource strings or SVG
 * resource URIs. Date formatting follows App.ActualCulture, which LanguagesHelper sets, while
 * numeric coercion uses the invariant culture.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace MiriRo.Helpers;

public static class FunctionsHelper
{
    public static bool IsOdd(int value)
    {
        // Negative values also work: -3 % 2 is -1, which is non-zero.
        return value % 2 != 0;
    }

    public static string? Truncate(string? value, int maxLength)
    {
        // Null and empty strings come back unchanged. A negative maxLength on a non-empty string
        // throws.
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        return value.Length <= maxLength ? value : value[..maxLength];
    }

    public static string ConvertShortDateToString(DateTime? date)
    {
        // "d" is the culture's short date pattern, so the day and month order follows the selected
        // language. A null date gives an empty string.
        return date?.ToString("d", App.ActualCulture) ?? "";
    }

    public static string ConvertTime(TimeSpan? timeSpan)
    {
        if (timeSpan == null)
        {
            return "00:00";
        }
        // Only the Hours and Minutes components are shown, so whole days are dropped: 1 day 2 h 5
        // min gives "02:05". Negative spans give "-01:-30" for minus 1 h 30 min.
        return $"{timeSpan.Value.Hours:D2}:{timeSpan.Value.Minutes:D2}";
    }

    /// <summary>
    /// Accepts only "H:M" with hours 0-23 and minutes 0-59; anything else, a negative part
    /// included, returns null.
    /// </summary>
    public static TimeSpan? GetTimeFromString(string? time)
    {
        if (string.IsNullOrEmpty(time))
        {
            return null;
        }

        // "12:30:00" splits into three parts and is rejected. int.TryParse accepts whitespace
        // around each number, so " 9: 05" parses.
        var split = time.Split(':');

        if (split.Length != 2)
        {
            return null;
        }

        if (!int.TryParse(split[0], out var hours))
        {
            return null;
        }

        if (!int.TryParse(split[1], out var minutes))
        {
            return null;
        }

        if (hours < 0 || hours > 23)
        {
            return null;
        }

        if (minutes < 0 || minutes > 59)
        {
            return null;
        }

        return new TimeSpan(hours, minutes, 0);
    }

    /// <summary>
    /// Accepts only boxed numeric types from SByte through Decimal. Char, Boolean, DateTime and
    /// strings such as "12" return null.
    /// </summary>
    public static double? ToDouble(object value)
    {
        if (value is IConvertible convertible)
        {
            var typeCode = convertible.GetTypeCode();
            if (typeCode is >= TypeCode.SByte and <= TypeCode.Decimal)
            {
                return convertible.ToDouble(CultureInfo.InvariantCulture);
            }
        }
        return null;
    }

    public static bool ToBool(object value)
    {
        // True only for a boxed bool that is true. The string "true" and the number 1 both give
        // false.
        return value is IConvertible convertible && convertible.GetTypeCode() == TypeCode.Boolean && convertible.ToBoolean(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes decimal hours as "HH:MM", with " h" appended by default. Example: 1.26 h becomes
    /// 1:15:36, and the seconds rounding below turns that into "01:16 h".
    /// </summary>
    public static string NumberToHour(
        double vNumber,
        bool vShowH = true,
        bool vIfZeroReturnsNothing = false,
        bool vShowStringWhenNothing = false,
        bool vDoNotShowMinutes= false
    ) {
        var hora = "";
        var stringH = "";

        try
        {
            // Caso seja double.NaN (Double empty em c#), retorna vazio
            if (double.IsNaN(vNumber)) {
                return (vShowStringWhenNothing) ? "__:__"
                    : string.Empty;
            }
            
            var decimais = 4;
            // Rounding to four decimals, then snapping anything smaller than 0.001 in size to
            // zero, keeps floating-point residue from printing as a time and lets
            // vIfZeroReturnsNothing see it as zero.
            var roundedTime = RoundToZero(vNumber, decimais);

            // Caso parametro que é empty/zero retorna empty
            if (vIfZeroReturnsNothing && roundedTime == 0) {
                return (vShowStringWhenNothing) ? "__:__"
                    :string.Empty;
            }

            var time = TimeSpan.FromHours(roundedTime);

            // Arredonda pra cima caso segundo seja maior que 35
            if (time.Seconds > 35)
            {
                // Above 35 seconds the minute moves one away from zero; 35 seconds or fewer are
                // dropped. So 1.2583 h, which is 1:15:29, stays "01:15".
                time = time > TimeSpan.Zero
                    ? time.Add(TimeSpan.FromMinutes(1))
                    : time.Add(TimeSpan.FromMinutes(-1));
            }

            // Caso queira só as horas ou as horas e minutos
            hora = vDoNotShowMinutes && (vNumber > 50) ? $"{Math.Truncate(time.TotalHours):N0}" // Aqui usamos N0 pra permitir separador de milhar
                :((Func<string>)(() => {
                    int mins = Math.Abs(time.Minutes); // Pra sempre mostrar minutos positivo
                    return $"{Math.Truncate(time.TotalHours):00}:{mins:D2}";
                }))(); // Por padrão entra aqui

            // Caso queira membro que mostra "h" (hora) do lado do numero
            if (vShowH) {
                stringH = " h";
            }

            return "" + hora + stringH + "";
        }
        catch (Exception)
        {
            // Any exception returns an empty string, including the overflow TimeSpan.FromHours
            // raises for extremely large values.
            return "";
        }
    }

    public static string RemoveQuotation(this string? value)
    {
        return value == null ? string.Empty : value.Replace("\"", "");
    }

    /// <summary>
    /// Converts HTML to plain text. Paragraph ends and br variants become newlines, one pass turns
    /// each pair of newlines into one (so three become two), and a lazy regex then removes every
    /// remaining tag. A null input is returned as null.
    /// </summary>
    public static string ConvertBR(this string? value)
    {
        if (value == null)
        {
            return value;
        }
        return Regex.Replace(value.ToString().Replace("<p>", "").Replace("</p>", "\n").Replace("<br>", "\n").Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\n\n", "\n"), "<.*?>", string.Empty);
    }

    public static double RoundToZero(double vValue, int vDigits = 4)
    {
        var roundedValue = Math.Round(vValue, vDigits);
        // Example: 0.00049 rounds to 0.0005 and snaps to 0, while 0.0012 is kept.
        return roundedValue is > -0.001 and < 0.001
            ? 0
            : roundedValue;
    }

    public static string GetPayrollApprovalStatusIcon(int employeeSignatureStatusID)
    {
        // Statuses without a mapping return an empty string instead of a resource URI.
        return employeeSignatureStatusID switch
        {
            (int)Enum.EmployeeSignatureStatus.Pending => "resource://MiriRo.SvgImages.Awaiting.svg",
            (int)Enum.EmployeeSignatureStatus.Signed => "resource://MiriRo.SvgImages.Approved.svg",
            _ => ""
        };
    }

    public static string GetPayrollApprovalStatusName(int payrollApprovalStatusID)
    {
        var response = "";
        // IDs outside the three statuses return an empty string.
        switch (payrollApprovalStatusID)
        {
            case (int)Enum.PayrollApprovalStatus.Pendente:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusPending;
                break;
            case (int)Enum.PayrollApprovalStatus.Aprovado:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusApproved;
                break;
            case (int)Enum.PayrollApprovalStatus.Reprovado:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusDisapproved;
                break;
        }
        return response;
    }

    public static string GetApproveStatusName(Enum.ApproveStatus approveStatus)
    {
        var response = "";
        switch (approveStatus)
        {
            case Enum.ApproveStatus.Automatic:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusAutomatic;
                break;
            case Enum.ApproveStatus.Pending:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusPending;
                break;
            case Enum.ApproveStatus.Approved:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusApproved;
                break;
            case Enum.ApproveStatus.Reproved:
                response = Resources.LanguageResource.LanguageResource.ApproveStatusDisapproved;
                break;
        }
        return response;
    }

    /// <summary>
    /// Sets the name on each item of the list it is given and returns that same list, not a copy.
    /// </summary>
    public static List<Models.AllowanceRequestModel> SetApproveStatusName(List<Models.AllowanceRequestModel> result)
    {
        result.ForEach(c => { c.ApproveStatus = GetApproveStatusName(c.ApproveStatusID); });

        return result;
    }

    public static string WeekDayName(int weekDay)
    {
        // Numbers run from 1 for Sunday to 7 for Saturday, one more than System.DayOfWeek, where
        // Sunday is 0. Any other value maps to the NT resource.
        return weekDay switch
        {
            1 => Resources.LanguageResource.LanguageResource.Sun,
            2 => Resources.LanguageResource.LanguageResource.Mon,
            3 => Resources.LanguageResource.LanguageResource.Tue,
            4 => Resources.LanguageResource.LanguageResource.Wed,
            5 => Resources.LanguageResource.LanguageResource.Thu,
            6 => Resources.LanguageResource.LanguageResource.Fri,
            7 => Resources.LanguageResource.LanguageResource.Sat,
            _ => Resources.LanguageResource.LanguageResource.NT
        };
    }

    public static string OnlyNumbers(string? input)
    {
        // char.IsDigit also keeps Unicode digits from other scripts. Example: "(11) 9-8" gives
        // "1198".
        return string.IsNullOrEmpty(input) ? string.Empty : new string(input.Where(char.IsDigit).ToArray());
    }
}
