/*
 * Pairs a base date with whether an attendance is still open.
 */
namespace MiriRo.Models
{
    public class ActualAttendanceModel
    {
        public DateTime BaseDate { get; set; }

        public bool OpenAttendance { get; set; }
    }
}
