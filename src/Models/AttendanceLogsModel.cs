/*
 * Holds one attendance record: an identifier, start and end timestamps, and a total time.
 */
namespace MiriRo.Models
{
    internal class AttendanceLogsModel
    {
        public int AttendanceID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double TotalTime { get; set; }
    }
}
