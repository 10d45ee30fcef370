/*
 * Plain data classes for a payroll time card: one summary per employee and period, with counts as
 * ints, hour totals as doubles and a list of wage items. System.Text.Json attributes keep two
 * display fields out of serialized JSON.
 */
using System.Text.Json.Serialization;

namespace MiriRo.Models
{
    /// <summary>
    /// Holds no logic or validation, so nothing checks that FromDate precedes ToDate or that the
    /// totals agree with each other.
    /// </summary>
    public class TimeCardModel
    {
        public string EmployerName { get; set; }
        public string VAT { get; set; }
        public DateTime EmployeeSignatureDate { get; set; }
        public string PublicNotes { get; set; }
        public double AbsentHours { get; set; }
        public double OnCall { get; set; }
        public double OnCallWorked { get; set; }
        public double DSRDeduction { get; set; }
        public double TotalOverTime { get; set; }
        public double TotalOverTime2h { get; set; }
        public double OnDuty { get; set; }
        public double OnDutyNight { get; set; }
        public double OnDutyWorkdayDay { get; set; }
        public double OnDutyWorkdayNight { get; set; }
        public double OnDutyWeekendDay { get; set; }
        public double OnDutyWeekendNight { get; set; }
        public int EmployeeID { get; set; }
        public string JobTitle { get; set; }
        public string EmployeeNumber { get; set; }
        public string FullName { get; set; }
        public string Department { get; set; }
        public int DepartmentID { get; set; }
        public int PayrollApprovalStatusID { get; set; }
        public string PayrollApprovalStatus { get; set; }
        public int EmployeeSignatureStatusID { get; set; }
        public string EmployeeSignatureStatus { get; set; }
        public int PayrollRuleID { get; set; }
        public int EmployerID { get; set; }
        public string EmployerAlias { get; set; }
        public string PayrollRuleTitle { get; set; }
        public int ModificationLimit { get; set; }
        public int PayrollAttendanceID { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int RegularDays { get; set; }
        public int AttendedDays { get; set; }
        public int AbsentDays { get; set; }
        public double InterWork { get; set; }
        public double RegularHours { get; set; }
        public double WorkedHours { get; set; }
        public double LateHours { get; set; }
        public double OvertimeHoursCalc { get; set; }
        public double WorkedHoursDay { get; set; }
        public double WorkedHoursNight { get; set; }
        public double WorkedHoursNightCalc { get; set; }
        public double Allowance { get; set; }
        public double CompTime { get; set; }
        public string Processed { get; set; }
        public DateTime ProcessDate { get; set; }
        public int Alerts { get; set; }
        /// <summary>
        /// JsonIgnore keeps Icon out of both serialized output and deserialized input, so it is
        /// only set in code after loading.
        /// </summary>
        [JsonIgnore]
        public string Icon { get; set; }
        [JsonIgnore]
        public string PayrollApprovalStatusName { get; set; }
        /// <summary>
        /// Starts as an empty list from the collection expression, so callers can add items without
        /// a null check unless null is assigned.
        /// </summary>
        public List<TimeCardWageItemModel> WageItems { get; set; } = [];
    }

    /// <summary>
    /// One line item of the card; ItemValue is decimal, unlike the double totals on TimeCardModel.
    /// </summary>
    public class TimeCardWageItemModel
    {
        public int TimeCardWageItemID { get; set; }
        public int CompanyID { get; set; }
        public int EmployeeID { get; set; }
        public DateTime BaseDate { get; set; }
        /// <summary>
        /// Both strings default to empty rather than null.
        /// </summary>
        public string ItemCode { get; set; } = string.Empty;
        public string ItemName { get; set; } = string.Empty;
        public decimal ItemValue { get; set; }
        public bool ManualInsert { get; set; }
        public bool IsValue { get; set; }
    }
}
