/*
 * Records one comp-time movement for an employee on a base date, with an amount, a balance, a type
 * and notes.
 */
namespace MiriRo.Models
{
    public class CompTimeEventModel
    {
        public int CompTimeEventID { get; set; }

        public int CompanyID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime BaseDate { get; set; }

        /// <summary>
        /// Amounts are decimal, so sums avoid binary rounding.
        /// </summary>
        public decimal CompTime { get; set; }

        public decimal Balance { get; set; }

        public int CompTimeTypeID { get; set; }

        public string CompTimeNotes { get; set; }

        public string CompTimeType { get; set; } = string.Empty;       
    }
}
