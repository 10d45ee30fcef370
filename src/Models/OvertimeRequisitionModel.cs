/*
 * Requests an amount of overtime for one employee and base date, with an optional worker reason.
 */
namespace MiriRo.Models
{
    public class OvertimeRequisitionModel
    {
        public int EmployeeID { get; set; }
        public DateTime BaseDate { get; set; }

        public double OvertimeRequested { get; set; }

        public string? WorkerReason {  get; set; }
    }
}
