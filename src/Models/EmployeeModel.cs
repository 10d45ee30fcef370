/*
 * Stores one employee's profile, credentials and attendance permission flags in the Employees
 * table through sqlite-net.
 */
using SQLite;

namespace MiriRo.Models
{
    [Table("Employees")]
    public class EmployeeModel
    {
        /// <summary>
        /// Not auto-incremented, so the ID comes from the caller, and a second insert with the same
        /// ID fails on the key.
        /// </summary>
        [PrimaryKey]
        public int EmployeeID { get; set; }

        public int AccessLevelID { get; set; }

        public int CompanyID { get; set; }

        /// <summary>
        /// String columns default to string.Empty, so a new instance holds no null text until a
        /// caller assigns null.
        /// </summary>
        public string FullName { get; set; } = string.Empty;

        public string Avatar { get; set; } = string.Empty;

        public string JobTitle { get; set; } = string.Empty;

        public string EmployerName { get; set; } = string.Empty;

        public string EmployerVAT { get; set; } = string.Empty;

        public string EmployeeNumber { get; set; } = string.Empty;

        public string PersonalDocument { get; set; } = string.Empty;

        public bool ChangePassword { get; set; }

        public string PIN { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public bool PhotoInAttendances { get; set; }

        public bool LastOvertimeRequired { get; set; }

        /// <summary>
        /// An int, unlike the double Accuracy on AttendanceModel, so comparing the two needs a
        /// conversion.
        /// </summary>
        public int GPSDesiredAccuracy { get; set; }

        public bool GPSPrecisionBlockAttendance { get; set; }

        public bool ShowActivities { get; set; }

        public bool AllowOdd { get; set; }

        public bool DenyManual { get; set; }

        public bool BlockAppAttendance { get; set; }

        public bool AllowAttendance { get; set; }

        public bool MandatoryAnnotation { get; set; }

        public bool AllowAnnotation { get; set; }

        public bool AttendanceIsNecessary { get; set; }

        /// <summary>
        /// An int, so fractional hours cannot be stored here.
        /// </summary>
        public int InterWorkHours { get; set; }

        public bool InterWorkOnlyWorkingDays { get; set; }

        public bool IsAbsence { get; set; }

        public bool NoTimecard { get; set; }
    }
}
