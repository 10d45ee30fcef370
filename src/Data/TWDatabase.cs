/*
 * Keeps the app's local data in one synchronous SQLite connection to a file in the app data
 * directory, and creates each model's table when it is built. Every method holds one static lock,
 * so calls from any thread or any instance run one after another. Because Monitor locks are
 * re-entrant, the upsert methods can call their getters while already holding the lock. Attendance
 * and activity-log rows with a null SyncDate are the ones the Unsync queries return in ID order.
 * Employees and activity logs are saved as upserts; attendances and activities are plain inserts.
 */
using System.Linq.Expressions;

using SQLite;

using MiriRo.Models;

namespace MiriRo.Data
{
    public class TWDatabase
    {
        /// <summary>
        /// Opened once in the constructor and used by every method for the life of the instance.
        /// </summary>
        readonly SQLiteConnection database;
        /// <summary>
        /// The file name under the app data directory; a different name would open a separate,
        /// empty database.
        /// </summary>
        private const string dbName = "appv1.db3";

        public TWDatabase()
        {
            database = new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, dbName));

            // sqlite-net's CreateTable creates the table only when it is missing, so existing rows
            // survive each construction.
            database.CreateTable<ActivationModel>();
            database.CreateTable<EmployeeModel>();
            database.CreateTable<AttendanceModel>();
            database.CreateTable<ActivityModel>();
            database.CreateTable<ActivityLogModel>();
            database.CreateTable<RuleDayModel>();
            database.CreateTable<AllowanceTypeModel>();
        }

        /// <summary>
        /// Static, so separate TWDatabase instances, each with its own connection, still serialise
        /// against each other.
        /// </summary>
        static readonly object locker = new();

        /// <summary>
        /// Delete and insert run under one lock hold, so no other caller can read the table in the
        /// moment it is empty.
        /// </summary>
        public void SaveAllowanceType(List<AllowanceTypeModel> allowanceTypes)
        {
            lock (locker)
            {
                if (allowanceTypes != GetAllowanceType())
                {
                    database.DeleteAll<AllowanceTypeModel>();
                    database.InsertAll(allowanceTypes);
                }
            }
        }

        public List<AllowanceTypeModel> GetAllowanceType()
        {
            lock (locker)
            {
                // Returned ordered by the AllowanceType value.
                return (from i in database.Table<AllowanceTypeModel>() select i)
                        .OrderBy(x => x.AllowanceType).ToList();
            }
        }

        public void APENAS_PARA_DEBUGS_DELETEAttendances()
        {
            lock (locker)
            {
            }
        }

        public void DeleteAttendance(AttendanceModel oAttendance)
        {
            lock (locker)
            {
                // Deletes by primary key, so only AttendanceID matters; the other fields of the
                // passed model are ignored.
                database.Delete<AttendanceModel>(oAttendance.AttendanceID);
            }
        }

        public List<AttendanceModel> GetAttendances(int employeeID, DateTime baseDate)
        {
            lock (locker)
            {
                // ToList loads the whole table first, so the Date comparisons and the HasValue
                // check run in memory over every row. For example, a baseDate of the 5th at 14:30
                // matches any row whose BaseDate falls on the 5th. Rows are returned earliest
                // event first.
                return database.Table<AttendanceModel>().ToList()
                    .Where(x => x.EmployeeID == employeeID && (x.BaseDate.Date == baseDate.Date) && (x.EventDateTime.HasValue))
                    .OrderBy(x => x.EventDateTime).ToList();
            }
        }
        public DateTime? GetLastBaseDate(int employeeID)
        {
            lock (locker)
            {
                // Takes the row with the latest BaseDate for this employee, or null when the
                // employee has no rows.
                var oModel = database.Table<AttendanceModel>()
                    .Where(c => c.EmployeeID == employeeID)
                    .OrderByDescending(x => x.BaseDate)
                    .FirstOrDefault();

                // The time part is dropped; null propagates when no row was found.
                return oModel?.BaseDate.Date;
            }
        }

        public List<AttendanceModel> GetAttendancesUnsync()
        {
            lock (locker)
            {
                // A row stays in this list until its SyncDate is set and it is saved through
                // UpdateAttendance.
                return
                    (from i in database.Table<AttendanceModel>() select i)
                    .Where(x => x.SyncDate == null)
                    .OrderBy(x => x.AttendanceID).ToList();
            }
        }

        public AttendanceModel GetAttendanceByGUID(string vSyncGUID)
        {
            lock (locker)
            {
                // Null or empty GUIDs return null without querying, so they never match rows that
                // have an empty SyncGUID.
                if (string.IsNullOrEmpty(vSyncGUID))
                {
                    return null;
                }

                // If more than one row shares the GUID, the first one SQLite returns is used.
                return database.Table<AttendanceModel>()
                        .FirstOrDefault(x => x.SyncGUID == vSyncGUID);
            }
        }

        public void SaveAttendance(AttendanceModel attendance)
        {
            lock (locker)
            {
                database.Insert(attendance);
            }
        }
        public void UpdateAttendance(AttendanceModel vAttendance)
        {
            lock (locker)
            {
                // Update matches on the primary key, so the model must come from a row that was
                // already inserted.
                database.Update(vAttendance);
            }
        }
        public List<AttendanceModel> GetAllAttendances()
        {
            lock (locker)
            {
                return
                    (from i in database.Table<AttendanceModel>() select i)
                    .OrderBy(x => x.AttendanceID).ToList();
            }
        }

        public List<AttendanceModel> GetEmployeeAttendances(string filePath)
        {
            lock (locker)
            {
                // Synced rows whose base date falls in the last ten days of the adjusted current
                // date; the caller matches filePath against their SyncGUIDs.
                var tenDaysAgo = Helpers.TimeCheckHelper.DateTimeNow().Date.AddDays(-10);
                // The filter uses the logged-in Settings.EmployeeID, not a parameter. With an
                // adjusted date of the 20th, synced rows with BaseDate from the 10th at 00:00
                // onward are included, ordered by ID.
                return (from i in database.Table<AttendanceModel>() select i).Where(c=> (c.EmployeeID == Helpers.Settings.EmployeeID) && (c.SyncDate != null) && (c.BaseDate >= tenDaysAgo)).OrderBy(x => x.AttendanceID).ToList();
            }
        }

        public List<EmployeeModel> GetEmployees()
        {
            lock (locker)
            {
                // Sorted by FullName for display.
                return (from i in database.Table<EmployeeModel>() select i).OrderBy(x => x.FullName).ToList();
            }
        }
        public EmployeeModel GetFirstEmployee()
        {
            lock (locker)
            {
                // There is no ordering, so with several employees this is whichever row SQLite
                // returns first; null when the table is empty.
                return database.Table<EmployeeModel>().FirstOrDefault();
            }
        }

        public EmployeeModel GetEmployee(int vEmployeeID)
        {
            lock (locker)
            {
                return database.Table<EmployeeModel>().FirstOrDefault(x => x.EmployeeID == vEmployeeID);
            }
        }
        public EmployeeModel GetEmployee(string pin, string password)
        {
            lock (locker)
            {
                // Both PIN and password must match exactly; null when no row does.
                return database.Table<EmployeeModel>().FirstOrDefault(x => x.PIN == pin && x.Password == password);
            }
        }
        public EmployeeModel GetEmployee(string vPin)
        {
            lock (locker)
            {
                return database.Table<EmployeeModel>().FirstOrDefault(x => x.PIN == vPin);
            }
        }

        public void SaveEmployee(EmployeeModel employee)
        {
            lock (locker)
            {
                // An upsert keyed on EmployeeID. The nested GetEmployee takes the same lock again
                // without blocking.
                if (GetEmployee(employee.EmployeeID) != null)
                {
                    database.Update(employee);
                }
                else
                {
                    database.Insert(employee);
                }
            }
        }

        public void DeleteAllEmployees()
        {
            lock (locker)
            {
                database.DeleteAll<EmployeeModel>();
            }
        }

        public ActivationModel GetActivation()
        {
            lock (locker)
            {
                return database.Table<ActivationModel>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Clearing first keeps at most one activation row, which is why GetActivation can take the
        /// first row.
        /// </summary>
        public void SaveActivation(ActivationModel activation)
        {
            lock (locker)
            {
                RemoveActivation();
                database.Insert(activation);
            }
        }

        public void RemoveActivation()
        {
            lock (locker)
            {
                database.DeleteAll<ActivationModel>();
            }
        }

        public void APENAS_PARA_DEBUGS_DELETEActivities()
        {
            lock (locker)
            {
            }
        }

        public void SaveActivity(ActivityModel vActivity)
        {
            lock (locker)
            {
                database.Insert(vActivity);
            }
        }

        public void DeleteActivity(ActivityModel oActivity)
        {
            lock (locker)
            {
                // Deletes by ActivityID only.
                database.Delete<ActivityModel>(oActivity.ActivityID);
            }
        }

        public ActivityModel GetActivity(int activityID)
        {
            lock (locker)
            {
                return database.Table<ActivityModel>().FirstOrDefault(x => x.ActivityID == activityID);
            }
        }

        public List<ActivityModel> GetAllActivities()
        {
            lock (locker)
            {
                return
                    (from i in database.Table<ActivityModel>() select i)
                    .OrderBy(x => x.ActivityID).ToList();
            }
        }
        public List<ActivityModel> GetAllActivities(int employeeID, string search = "")
        {
            lock (locker)
            {
                // A null, empty or whitespace search returns all of the employee's activities,
                // sorted by Title.
                if (string.IsNullOrWhiteSpace(search))
                {
                    return
                        (from i in database.Table<ActivityModel>() select i)
                        .Where(x => x.EmployeeID == employeeID)
                        .OrderBy(x => x.Title).ToList();
                }
                else
                {
                    return
                        (from i in database.Table<ActivityModel>() select i)
                        .Where(x => x.EmployeeID == employeeID && x.Title.ToLower().Contains(search.ToLower()))
                        .OrderBy(x => x.Title).ToList();
                }
            }
        }

        public ActivityLogModel GetActivityLog(int vActivityLogID)
        {
            lock (locker)
            {
                return database.Table<ActivityLogModel>().FirstOrDefault(x => x.ActivityLogID == vActivityLogID);
            }
        }

        public void SaveActivityLog(ActivityLogModel oActivityLog)
        {
            lock (locker)
            {
                // An upsert keyed on ActivityLogID, the same pattern as SaveEmployee.
                if (GetActivityLog(oActivityLog.ActivityLogID) != null)
                {
                    database.Update(oActivityLog);
                }
                else
                {
                    database.Insert(oActivityLog);
                }
            }
        }

        public void DeleteActivityLog(ActivityLogModel oActivityLog)
        {
            lock (locker)
            {
                database.Delete<ActivityLogModel>(oActivityLog.ActivityLogID);
            }
        }

        public List<ActivityLogModel> GetActivitylogsUnsync()
        {
            lock (locker)
            {
                return
                    (from i in database.Table<ActivityLogModel>() select i)
                    .Where(x => x.SyncDate == null)
                    .OrderBy(x => x.ActivityLogID).ToList();
            }
        }

        public ActivityLogModel GetActivitylogOpen(int employeeID)
        {
            lock (locker)
            {
                // An open log has a StartTime but no EndTime. If an employee has several, the
                // first returned is used; null means none is running.
                return database.Table<ActivityLogModel>().FirstOrDefault(x => x.StartTime != null && x.EndTime == null && x.EmployeeID == employeeID);
            }
        }
    }
}
