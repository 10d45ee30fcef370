/*
 * Records one timed activity entry for an employee, stored by sqlite-net in the ActivityLogs
 * table. The full constructor fills only the start side and the SyncGUID. End time, end
 * coordinates, comments, app version and sync date stay at their defaults (null or 0) until
 * assigned.
 */
using SQLite;

namespace MiriRo.Models
{
    [Table("ActivityLogs")]
    public class ActivityLogModel
    {
        /// <summary>
        /// sqlite-net needs a parameterless constructor to build instances when it reads rows.
        /// </summary>
        public ActivityLogModel() { }

        public ActivityLogModel(int vActivityID
                              , int vEmployeeID
                              , DateTime vTimeStarted
                              , double vStartLatitude
                              , double vStartLongitude
                              , double vStartAccuracy
                              , string vSyncGUID)
        {
            ActivityID = vActivityID;
            EmployeeID = vEmployeeID;
            StartTime = vTimeStarted;
            StartLatitude = vStartLatitude;
            StartLongitude = vStartLongitude;
            StartAccuracy = vStartAccuracy;
            SyncGUID = vSyncGUID;
        }

        /// <summary>
        /// SQLite assigns this key on insert, so a newly constructed log holds 0 here until it is
        /// stored.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ActivityLogID { get; set; }

        public int ActivityID { get; set; }

        public int EmployeeID { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        [MaxLength(1000)]
        public string? Comments { get; set; }

        /// <summary>
        /// Nullable, yet the full constructor always sets a value, so null only comes from the
        /// parameterless constructor or from a stored null.
        /// </summary>
        public double? StartLatitude { get; set; }

        public double? StartLongitude { get; set; }

        public double StartAccuracy { get; set; }

        public double? EndLatitude { get; set; }

        public double? EndLongitude { get; set; }

        public double EndAccuracy { get; set; }

        [MaxLength(200)]
        public string? AppVersion { get; set; }

        public string? SyncGUID { get; set; }

        public DateTime? SyncDate { get; set; }
    }
}
