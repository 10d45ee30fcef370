/*
 * Describes one activity assigned to an employee, stored by sqlite-net in the Activities table.
 */
using SQLite;

namespace MiriRo.Models
{
    [Table("Activities")]
    public class ActivityModel
    {
        /// <summary>
        /// Not auto-incremented, so the ID comes from the caller, and inserting a duplicate ID
        /// fails on the key.
        /// </summary>
        [PrimaryKey]
        public int ActivityID { get; set; }

        public int EmployeeID { get; set; }

        public string? ActivityNumber { get; set; }

        public string? Title { get; set; }

        public string? Details { get; set; }

        public int ActivityStatusID { get; set; }

        public DateTime? PlannedStartDate { get; set; }

        public DateTime? PlannedFinishDate { get; set; }

        public double ActualHours { get; set; }
    }
}
