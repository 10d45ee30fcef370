/*
 * Holds one day of a timecard for an employee: up to fifteen in/out punch pairs, each with a
 * manual flag, the payroll rule applied, and hour figures for worked, late, overtime, on-call,
 * on-duty, inter-work and allowance time, plus alert counts and wage items. Attributes from
 * Newtonsoft.Json and sqlite-net mark four flags as local-only. Most hour figures are nullable
 * doubles, while percents and IDs are ints.
 */
using Newtonsoft.Json;
using SQLite;

namespace MiriRo.Models
{
    /// <summary>
    /// There is no Table attribute, so if sqlite-net maps this class, the table takes the class
    /// name.
    /// </summary>
    public class TimeCardItemModel
    {
        public int PayrollAttendanceItemID { get; set; }

        public int PayrollAttendanceID { get; set; }

        public int CompanyID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime BaseDate { get; set; }

        public bool AllowCompTime { get; set; }

        public bool CompTimeAutomaticTransfer { get; set; }

        public int Alerts { get; set; }

        /// <summary>
        /// DateTime is not nullable, so an empty punch slot reads as DateTime.MinValue rather than
        /// null, and checks must compare with that value.
        /// </summary>
        public DateTime IN1 { get; set; }

        /// <summary>
        /// Each INn and OUTn has its own Manual flag, so one pair can mix a manual entry with a
        /// recorded one.
        /// </summary>
        public bool IN1Manual { get; set; }

        public DateTime OUT1 { get; set; }

        public bool OUT1Manual { get; set; }

        public DateTime IN2 { get; set; }

        public bool IN2Manual { get; set; }

        public DateTime OUT2 { get; set; }

        public bool OUT2Manual { get; set; }

        public DateTime IN3 { get; set; }

        public bool IN3Manual { get; set; }

        public DateTime OUT3 { get; set; }

        public bool OUT3Manual { get; set; }

        public DateTime IN4 { get; set; }

        public bool IN4Manual { get; set; }

        public DateTime OUT4 { get; set; }

        public bool OUT4Manual { get; set; }

        public DateTime IN5 { get; set; }

        public bool IN5Manual { get; set; }

        public DateTime OUT5 { get; set; }

        public bool OUT5Manual { get; set; }

        public DateTime IN6 { get; set; }

        public bool IN6Manual { get; set; }

        public DateTime OUT6 { get; set; }

        public bool OUT6Manual { get; set; }

        public DateTime IN7 { get; set; }

        public bool IN7Manual { get; set; }

        public DateTime OUT7 { get; set; }

        public bool OUT7Manual { get; set; }

        public DateTime IN8 { get; set; }

        public bool IN8Manual { get; set; }

        public DateTime OUT8 { get; set; }

        public bool OUT8Manual { get; set; }

        public DateTime IN9 { get; set; }

        public bool IN9Manual { get; set; }

        public DateTime OUT9 { get; set; }

        public bool OUT9Manual { get; set; }

        public DateTime IN10 { get; set; }

        public bool IN10Manual { get; set; }

        public DateTime OUT10 { get; set; }

        public bool OUT10Manual { get; set; }

        public DateTime IN11 { get; set; }

        public bool IN11Manual { get; set; }

        public DateTime OUT11 { get; set; }

        public bool OUT11Manual { get; set; }

        public DateTime IN12 { get; set; }

        public bool IN12Manual { get; set; }

        public DateTime OUT12 { get; set; }

        public bool OUT12Manual { get; set; }

        public DateTime IN13 { get; set; }

        public bool IN13Manual { get; set; }

        public DateTime OUT13 { get; set; }

        public bool OUT13Manual { get; set; }

        public DateTime IN14 { get; set; }

        public bool IN14Manual { get; set; }

        public DateTime OUT14 { get; set; }

        public bool OUT14Manual { get; set; }

        public DateTime IN15 { get; set; }

        public bool IN15Manual { get; set; }

        public DateTime OUT15 { get; set; }

        public bool OUT15Manual { get; set; }

        /// <summary>
        /// Type IDs exist only for the first pair; slots 2 to 15 carry none.
        /// </summary>
        public int IN1TypeID { get; set; }

        public int OUT1TypeID { get; set; }

        /// <summary>
        /// Null stays distinct from 0 hours, and adding null to a double? gives null; for example,
        /// WorkedHours 8.0 plus a null LateHours yields null, not 8.0.
        /// </summary>
        public double? RegularHours { get; set; }

        /// <summary>
        /// PayrollRuleDayID and PayrollRuleDayID1 are separate ints, and both read 0 when absent
        /// from input.
        /// </summary>
        public int PayrollRuleDayID { get; set; }

        public int PayrollRuleDayID1 { get; set; }

        public int RuleNumber { get; set; }

        public int PayrollRuleTypeID { get; set; }

        public double? WorkedHours { get; set; }

        public double? WorkedHoursDay { get; set; }

        public double? WorkedHoursNight { get; set; }

        /// <summary>
        /// Several figures have a Calc twin (WorkedHoursNight, LateHours, OvertimeHours and the
        /// night overtime tiers), and each pair holds two independent values.
        /// </summary>
        public double? WorkedHoursNightCalc { get; set; }

        public double? AbsentHours { get; set; }

        public double? BreakTime { get; set; }

        public double? LateHours { get; set; }

        public double? LateHoursCalc { get; set; }

        public double? OvertimeHours { get; set; }

        public double? OvertimeHoursCalc { get; set; }

        public double? OvertimeHours1 { get; set; }


        /// <summary>
        /// Percents are non-nullable ints, so an absent percent reads as 0, unlike the null of its
        /// paired hours.
        /// </summary>
        public int OvertimeHours1Percent { get; set; }

        public double? OvertimeHours2 { get; set; }

        public int OvertimeHours2Percent { get; set; }

        /// <summary>
        /// Tier 3 has no percent field, unlike tiers 1 and 2.
        /// </summary>
        public double? OvertimeHours3 { get; set; }

        public double? OvertimeHoursNight1 { get; set; }

        public double? OvertimeHoursNight1Calc { get; set; }

        public int OvertimeHoursNight1Percent { get; set; }


        public double? OvertimeHoursNight2 { get; set; }

        public double? OvertimeHoursNight2Calc { get; set; }

        public int OvertimeHoursNight2Percent { get; set; }

        public double? OvertimeHoursNight3 { get; set; }

        public double? OvertimeHoursNight3Calc { get; set; }

        public bool CompensateSameDay { get; set; }

        public bool CompTimeNotLateHours { get; set; }

        public double? OvertimeEarlyLunchHours { get; set; }

        public double? TotalOverTime { get; set; }

        public double? CompTime { get; set; }

        public double? EarlyDepartureHours { get; set; }

        public double? OnCall { get; set; }

        public double? OnCallWorked { get; set; }

        public double? OnCallWorkedDayHours { get; set; }

        public double? OnCallWorkedNightHours { get; set; }

        /// <summary>
        /// On-call overtime repeats the tier 1 and 2 layout, with Calc twins for the night tiers
        /// and int percents, but has no tier 3.
        /// </summary>
        public double? OnCallOvertimeHours1 { get; set; }
        
        public int OnCallOvertimeHours1Percent { get; set; }

        public double? OnCallOvertimeHours2 { get; set; }

        public int OnCallOvertimeHours2Percent { get; set; }

        public double? OnCallOvertimeHoursNight1 { get; set; }

        public double? OnCallOvertimeHoursNight1Calc { get; set; }

        public int OnCallOvertimeHoursNight1Percent { get; set; }

        public double? OnCallOvertimeHoursNight2 { get; set; }

        public double? OnCallOvertimeHoursNight2Calc { get; set; }

        public int OnCallOvertimeHoursNight2Percent { get; set; }

        /// <summary>
        /// On-duty time is split by day or night and by workday or weekend, beside plain OnDuty and
        /// OnDutyNight values.
        /// </summary>
        public double? OnDuty { get; set; }

        public double? OnDutyNight { get; set; }

        public double? OnDutyWorkdayDay { get; set; }

        public double? OnDutyWorkdayNight { get; set; }

        public double? OnDutyWeekendDay { get; set; }

        public double? OnDutyWeekendNight { get; set; }

        public double? InterWork { get; set; }

        /// <summary>
        /// AllowanceNotes has no default, so it stays null until set.
        /// </summary>
        public double? Allowance { get; set; }

        public string AllowanceNotes { get; set; }

        public string HistoryAttendance { get; set; }

        public int PayrollAttendanceTypeID { get; set; }

        public string PayrollAttendanceType { get; set; }

        /// <summary>
        /// AlertHasOdd and AlertPendingApproval are ints independent of Alerts; nothing in this
        /// class derives one from another.
        /// </summary>
        public int AlertHasOdd { get; set; }

        public int AlertPendingApproval { get; set; }

        /// <summary>
        /// Local-only flag: Newtonsoft's JsonIgnore drops it from JSON and SQLite's Ignore drops it
        /// from table columns, so it falls back to false after a round trip through either.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public bool HaveIN1 { get; set; }

        [JsonIgnore]
        [Ignore]
        public bool HaveIN2 { get; set; }

        [JsonIgnore]
        [Ignore]
        public bool HaveIN3 { get; set; }

        /// <summary>
        /// Like HaveIN1 to HaveIN3, HaveOdd is local-only, and nothing in this class sets these
        /// flags from the punch fields.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public bool HaveOdd { get; set; }

        public string OverTimeDescription { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new item can take wage items without a null check.
        /// </summary>
        public List<TimeCardWageItemModel> WageItems { get; set; } = new List<TimeCardWageItemModel>();
    }
}
