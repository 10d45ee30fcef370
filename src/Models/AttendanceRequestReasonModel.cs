/*
 * Pairs a reason ID with its reason text for attendance requests.
 */
namespace MiriRo.Models
{
    public class AttendanceRequestReasonModel
    {
        public int ReasonID { get; set; }

        public string Reason { get; set; }
    }
}
