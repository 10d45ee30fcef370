/*
 * Describes an employee's schedule for one base date under a payroll rule: up to three in/out
 * pairs, break time, regular work time and a next-day limit.
 */
using SQLite;

namespace MiriRo.Models
{
    public class RuleDayModel
    {
        /// <summary>
        /// SQLite assigns ID on insert; with no Table attribute, sqlite-net names the table after
        /// the class.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime BaseDate { get; set; }

        public int PayrollRuleDayID { get; set; }

        public int RuleTypeID { get; set; }

        public string PayrollRuleTitle { get; set; }

        public string RuleDayTitle { get; set; }

        public bool FlexibleLunch { get; set; }

        public int WeekDay { get; set; }

        /// <summary>
        /// Nullable, so an unused pair reads as null rather than as a zero time that could pass for
        /// midnight.
        /// </summary>
        public TimeSpan? In1 { get; set; }

        public TimeSpan? Out1 { get; set; }

        public TimeSpan? In2 { get; set; }

        public TimeSpan? Out2 { get; set; }

        public TimeSpan? In3 { get; set; }

        public TimeSpan? Out3 { get; set; }

        public int BreakTime { get; set; }

        public TimeSpan? RegularWorkTime { get; set; }

        public TimeSpan? MaxTimeNextDay { get; set; }
    }
}
