/*
 * Gives an employee's comp-time balance from a start date, together with a HasCompTime flag.
 */
namespace MiriRo.Models
{
    public class CompTimeModel
    {
        public int CompTimeID { get; set; }

        public int CompanyID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime StartDate { get; set; }

        public double Balance { get; set; }

        public bool HasCompTime { get; set; }
    }
}
