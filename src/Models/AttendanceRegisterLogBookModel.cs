/*
 * Holds one logbook text for an employee, tied to a company and a base date.
 */
namespace MiriRo.Models
{
    public class AttendanceRegisterLogBookModel
    {
        public int AttendanceRegisterLogBookID { get; set; }

        public int CompanyID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime BaseDate { get; set; }

        public string? LogBook { get; set; }
    }
}
