/*
 * Carries a signature for one payroll attendance: its text, user agent, employee, company and a
 * location with nullable coordinates.
 */
namespace MiriRo.Models
{
    public class SignTimeCardModel
    {
        public int PayrollAttendanceID { get; set; }

        public string? SignatureText { get; set; }

        public string? UserAgent { get; set; }

        public int EmployeeID { get; set; }

        public int CompanyID { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double Accuracy { get; set; }
    }
}
