/*
 * Describes one payroll rule of a company; MaxTimeNextDay here is not nullable, unlike the one in
 * RuleDayModel.
 */
namespace MiriRo.Models
{
    public class RulesModel
    {
        public int RuleTypeID { get; set; }

        public int CompanyID { get; set; }

        public string Title { get; set; }

        public int PayrollRuleID { get; set; }

        public TimeSpan MaxTimeNextDay { get; set; }
    }
}
