/*
 * Identifies an attendance register and an employee; required makes every object initializer set
 * WorkerReason.
 */
namespace MiriRo.Models
{
    public class DiscardAttendanceModel
    {
        public int AttendanceRegisterID { get; set; }

        public int EmployeeID { get; set; }

        public required string WorkerReason { get; set; }
    }
}
