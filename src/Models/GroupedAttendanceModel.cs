/*
 * Groups attendance events under one base date; Events starts as an empty list.
 */
namespace MiriRo.Models
{
    public class GroupedAttendanceModel
    {
        public DateTime BaseDate { get; set; }

        public List<AttendanceModel> Events { get; set; } = new List<AttendanceModel>();
    }
}
