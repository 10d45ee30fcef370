// Stand-in for the app's backend API at {URIServer}/appv2: the data it keeps. Properties are read from
// seed.json (camelCase); public fields are run-time state that JSON never fills.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MiriRo.Server;

public class Company { public int CompanyID { get; set; } public string CompanyName { get; set; } public string EmployerName { get; set; } public string VAT { get; set; } public int PersonalEquipmentID { get; set; } }

public record Equipment
{
    public int EquipmentID { get; set; } public string EquipmentName { get; set; } public string EquipmentDetails { get; set; }
    public string AppCode1 { get; set; } public string AppCode2 { get; set; } public string SerialNumber { get; set; }
    public DateTime ActivationDate { get; set; } public bool FromBrowser { get; set; } public bool Active { get; set; } = true;
    public bool AllowFacial { get; set; } public bool AllowPIN { get; set; } public bool AllowBarcode { get; set; }
    public bool AllowNoGPS { get; set; } public bool AllowNoAutomaticTime { get; set; } public bool BlockNotInVirtualFence { get; set; }
    public bool ShowConfig { get; set; } public bool LightKiosk { get; set; } public int? TimezoneOffset { get; set; }
    public long EmployeeID { get; set; }
}

public record Employee
{
    public int EmployeeID { get; set; } public int AccessLevelID { get; set; } public int CompanyID { get; set; }
    public string FullName { get; set; } public string Avatar { get; set; } = ""; public string JobTitle { get; set; }
    public string EmployerName { get; set; } public string EmployerVAT { get; set; } public string EmployeeNumber { get; set; }
    public string PersonalDocument { get; set; } public bool ChangePassword { get; set; } public string PIN { get; set; } public string Password { get; set; }
    public bool PhotoInAttendances { get; set; } public bool LastOvertimeRequired { get; set; } public int GPSDesiredAccuracy { get; set; }
    public bool GPSPrecisionBlockAttendance { get; set; } public bool ShowActivities { get; set; } public bool AllowOdd { get; set; }
    public bool DenyManual { get; set; } public bool BlockAppAttendance { get; set; } public bool AllowAttendance { get; set; }
    public bool MandatoryAnnotation { get; set; } public bool AllowAnnotation { get; set; } public bool AttendanceIsNecessary { get; set; }
    public int InterWorkHours { get; set; } public bool InterWorkOnlyWorkingDays { get; set; } public bool IsAbsence { get; set; } public bool NoTimecard { get; set; }
}

public class Face { public int EmployeeID { get; set; } public string File { get; set; } public byte[] Hash; }

public record RuleDay
{
    public int ID { get; set; } public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public int PayrollRuleDayID { get; set; }
    public int RuleTypeID { get; set; } public string PayrollRuleTitle { get; set; } public string RuleDayTitle { get; set; } public bool FlexibleLunch { get; set; }
    public int WeekDay { get; set; } public TimeSpan? In1 { get; set; } public TimeSpan? Out1 { get; set; } public TimeSpan? In2 { get; set; }
    public TimeSpan? Out2 { get; set; } public TimeSpan? In3 { get; set; } public TimeSpan? Out3 { get; set; } public int BreakTime { get; set; }
    public TimeSpan? RegularWorkTime { get; set; } public TimeSpan? MaxTimeNextDay { get; set; }
}

/// <summary>An employee's week: payrollRuleDayID of each weekday, Sunday first.</summary>
public class Schedule { public int EmployeeID { get; set; } public string PayrollRuleTitle { get; set; } public int[] Week { get; set; } }

public class LocaleItem { public int LocaleID { get; set; } public string Locale { get; set; } public string Description { get; set; } public double Latitude { get; set; } public double Longitude { get; set; } public double Accuracy { get; set; } }

public class AllowanceTypeItem { public int AllowanceTypeID { get; set; } public string AllowanceType { get; set; } public bool AttachmentMandatory { get; set; } public bool AllowMultipleDays { get; set; } public bool ShowICD { get; set; } public string Icon { get; set; } public string Color { get; set; } public string BackgroundColor { get; set; } }

public record Activity { public int ActivityID { get; set; } public int EmployeeID { get; set; } public string ActivityNumber { get; set; } public string Title { get; set; } public string Details { get; set; } public int ActivityStatusID { get; set; } public DateTime? PlannedStartDate { get; set; } public DateTime? PlannedFinishDate { get; set; } public double ActualHours { get; set; } }

public class WageItem { public int TimeCardWageItemID { get; set; } public int CompanyID { get; set; } public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public string ItemCode { get; set; } public string ItemName { get; set; } public decimal ItemValue { get; set; } public bool ManualInsert { get; set; } public bool IsValue { get; set; } }

public class CompTimeStart { public int CompTimeID { get; set; } public int EmployeeID { get; set; } public DateTime StartDate { get; set; } }

public record CompTimeEvent { public int CompTimeEventID { get; set; } public int CompanyID { get; set; } public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public decimal CompTime { get; set; } public decimal Balance { get; set; } public int CompTimeTypeID { get; set; } public string CompTimeNotes { get; set; } public string CompTimeType { get; set; } }

/// <summary>A punch as AttendanceModel posts it; Kept holds the time of a discarded one.</summary>
public class Punch
{
    public int AttendanceRegisterID { get; set; } public int CompanyID { get; set; } public int EmployeeID { get; set; } public int ApproveStatusID { get; set; }
    public DateTime BaseDate { get; set; } public bool Offline { get; set; } public DateTime? EventDateTime { get; set; } public DateTime? DateDiscarded { get; set; }
    public string WorkerReason { get; set; } public string ManagerReason { get; set; } public DateTime? SyncDate { get; set; }
    public double? Latitude { get; set; } public double? Longitude { get; set; } public double Accuracy { get; set; } public string SyncGUID { get; set; }
    public string CompleteAddress { get; set; } public string PostalCode { get; set; } public string StreetName { get; set; } public string StreetNumber { get; set; }
    public string City { get; set; } public string Country { get; set; } public string CountryCode { get; set; } public string State { get; set; }
    public string TimeZone { get; set; } public string AppVersion { get; set; } public int TWArchitectureID { get; set; } public int MainVersion { get; set; }
    public int TWAuthenticationID { get; set; } public string Compilation { get; set; }
    public DateTime? Kept;
}

public class Allowance
{
    public long AllowanceRequestID { get; set; } public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public DateTime CreatedDate { get; set; }
    public int ApproveStatusID { get; set; } public string ApproveStatus { get; set; } public int AllowanceTypeID { get; set; } public string AllowanceType { get; set; }
    public string AllowanceNotes { get; set; } public string ICD { get; set; } public string AllowanceColor { get; set; } public string Icon { get; set; }
    public string FileName { get; set; } public string Extension { get; set; } public string ContentType { get; set; } public long Size { get; set; }
    public byte[] File;
}

public class ActivityLog
{
    public int ActivityLogID { get; set; } public int ActivityID { get; set; } public int EmployeeID { get; set; } public DateTime StartTime { get; set; } public DateTime? EndTime { get; set; }
    public string Comments { get; set; } public double? StartLatitude { get; set; } public double? StartLongitude { get; set; } public double StartAccuracy { get; set; }
    public double? EndLatitude { get; set; } public double? EndLongitude { get; set; } public double EndAccuracy { get; set; } public string AppVersion { get; set; }
    public string SyncGUID { get; set; } public DateTime? SyncDate { get; set; }
}

public class LogBookEntry { public int AttendanceRegisterLogBookID { get; set; } public int CompanyID { get; set; } public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public string LogBook { get; set; } }

public class Overtime { public int EmployeeID { get; set; } public DateTime BaseDate { get; set; } public double OvertimeRequested { get; set; } public string WorkerReason { get; set; } }

public class SignTimeCard { public int PayrollAttendanceID { get; set; } public string SignatureText { get; set; } public string UserAgent { get; set; } public int EmployeeID { get; set; } public int CompanyID { get; set; } public double? Latitude { get; set; } public double? Longitude { get; set; } public double Accuracy { get; set; } }

/// <summary>A monthly time card, made the first time TimeCards lists its month.</summary>
public class Card { public int ID; public int EmployeeID; public DateTime From; public DateTime? SignedAt; public SignTimeCard Signature; }

/// <summary>What an activation token grants: the equipment, and the one employee it is bound to (0 = all).</summary>
public record Session(int EquipmentID, int EmployeeID);

public class Store
{
    public Company Company { get; set; }
    public List<Equipment> Equipments { get; set; } = [];
    public List<Employee> Employees { get; set; } = [];
    public List<Face> Faces { get; set; } = [];
    public List<RuleDay> RuleDays { get; set; } = [];
    public List<Schedule> Schedules { get; set; } = [];
    public List<LocaleItem> Locales { get; set; } = [];
    public List<AllowanceTypeItem> AllowanceTypes { get; set; } = [];
    public List<Activity> Activities { get; set; } = [];
    public List<WageItem> WageItems { get; set; } = [];
    public List<CompTimeStart> CompTimes { get; set; } = [];
    public List<CompTimeEvent> CompTimeEvents { get; set; } = [];

    public Dictionary<string, Session> Sessions = [];
    public List<Punch> Punches = [];
    public Dictionary<(int EmployeeID, string SyncGUID), byte[]> Pictures = [];
    public List<Overtime> Overtimes = [];
    public List<Card> Cards = [];
    public List<Allowance> Allowances = [];
    public List<ActivityLog> ActivityLogs = [];
    public List<LogBookEntry> LogBooks = [];
    int _seq = 1000;
    public int NextId() => ++_seq;

    public static Store Load(string path, JsonSerializerOptions json)
    {
        var db = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), json);
        foreach (var f in db.Faces) f.Hash = SHA256.HashData(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), f.File)));
        return db;
    }

    public string NewSession(int equipmentID, int employeeID)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        Sessions[token] = new Session(equipmentID, employeeID);
        return token;
    }

    public IEnumerable<Employee> EmployeesOf(Session s) => Employees.Where(e => s.EmployeeID == 0 || e.EmployeeID == s.EmployeeID);
}

/// <summary>Dates are written as local wall-clock "yyyy-MM-ddTHH:mm:ss"; a read date with Z or an offset becomes local time.</summary>
public class PlainDateConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions o)
    {
        // System.Text.Json's own reader returns Utc kind for a string ending in Z and an already
        // shifted Local time for one with an offset, so only the Utc case needs ToLocalTime here;
        // unlike that reader, every result is then marked Unspecified, so nothing downstream can
        // tell a time sent as UTC from one sent as plain local time.
        var d = reader.GetDateTime();
        return DateTime.SpecifyKind(d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d, DateTimeKind.Unspecified);
    }
    /// <summary>
    /// Unlike System.Text.Json's built-in DateTime writing, which keeps any fraction of a second
    /// and adds Z or an offset by kind, this drops both: a UTC value of 10:15:30.250 comes out as
    /// "…T10:15:30", so a client reading it back gets neither the milliseconds nor the UTC mark.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions o) => writer.WriteStringValue(value.ToString("yyyy-MM-ddTHH:mm:ss"));
}
