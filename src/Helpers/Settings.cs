/*
 * Exposes app and employee state as static properties. Each property reads and writes MAUI
 * Preferences on every access, keyed by its name, so values survive restarts and nothing is cached
 * in memory. Each getter supplies its own default for a key that was never stored.
 * LoadEmployeeSettings copies an employee's database record into these properties, or resets the
 * employee-specific ones when called with 0.
 */
using MiriRo.Models;

namespace MiriRo.Helpers;

public static class Settings
{
    #region Custom Settings

    /// <summary>
    /// Keys come from nameof, so renaming a property changes its Preferences key and leaves the
    /// previously stored value unread.
    /// </summary>
    public static bool NeedAnnotation
    {
        get => Preferences.Get(nameof(NeedAnnotation), false);
        set => Preferences.Set(nameof(NeedAnnotation), value);
    }

    public static bool LastOvertimeRequired
    {
        get => Preferences.Get(nameof(LastOvertimeRequired), false);
        set => Preferences.Set(nameof(LastOvertimeRequired), value);
    }

    public static bool IsDemo
    {
        get => Preferences.Get(nameof(IsDemo), false);
        set => Preferences.Set(nameof(IsDemo), value);
    }

    public static bool AccessLevelToggled
    {
        get => Preferences.Get(nameof(AccessLevelToggled), false);
        set => Preferences.Set(nameof(AccessLevelToggled), value);
    }

    public static string SelfieFilePath
    {
        get => Preferences.Get(nameof(SelfieFilePath), string.Empty);
        set => Preferences.Set(nameof(SelfieFilePath), value);
    }

    #endregion

    #region GENERAL

    public static int AccessLevelADM
    {
        get => Preferences.Get(nameof(AccessLevelADM), 0);
        set => Preferences.Set(nameof(AccessLevelADM), value);
    }

    /// <summary>
    /// Reads 0 when unset, the same value LoadEmployeeSettings(0) writes; PermissionsHelper
    /// attaches it to every error it reports.
    /// </summary>
    public static int EmployeeID
    {
        get => Preferences.Get(nameof(EmployeeID), 0);
        set => Preferences.Set(nameof(EmployeeID), value);
    }

    public static int CompanyID
    {
        get => Preferences.Get(nameof(CompanyID), 0);
        set => Preferences.Set(nameof(CompanyID), value);
    }

    /// <summary>
    /// LoadEmployeeSettings(0) resets this to an empty string.
    /// </summary>
    public static string SyncGUID
    {
        get => Preferences.Get(nameof(SyncGUID), string.Empty);
        set => Preferences.Set(nameof(SyncGUID), value);
    }

    /// <summary>
    /// LoadEmployeeSettings(0) clears this unless RememberPin is true.
    /// </summary>
    public static string PIN
    {
        get => Preferences.Get(nameof(PIN), string.Empty);
        set => Preferences.Set(nameof(PIN), value);
    }

    public static bool StayConnected
    {
        get => Preferences.Get(nameof(StayConnected), false);
        set => Preferences.Set(nameof(StayConnected), value);
    }

    public static bool BarcodeReader
    {
        get => Preferences.Get(nameof(BarcodeReader), false);
        set => Preferences.Set(nameof(BarcodeReader), value);
    }

    public static bool ProcessingTask
    {
        get => Preferences.Get(nameof(ProcessingTask), false);
        set => Preferences.Set(nameof(ProcessingTask), value);
    }

    public static bool BarcodeReaderFirstLogin
    {
        get => Preferences.Get(nameof(BarcodeReaderFirstLogin), false);
        set => Preferences.Set(nameof(BarcodeReaderFirstLogin), value);
    }

    public static bool BarcodeFrontCamera
    {
        get => Preferences.Get(nameof(BarcodeFrontCamera), true);
        set => Preferences.Set(nameof(BarcodeFrontCamera), value);
    }

    public static bool RememberPin
    {
        get => Preferences.Get(nameof(RememberPin), false);
        set => Preferences.Set(nameof(RememberPin), value);
    }

    public static bool CameraMode
    {
        get => Preferences.Get(nameof(CameraMode), false);
        set => Preferences.Set(nameof(CameraMode), value);
    }

    public static bool InvertedCamera
    {
        get => Preferences.Get(nameof(InvertedCamera), false);
        set => Preferences.Set(nameof(InvertedCamera), value);
    }

    public static int AutoPhotoTime
    {
        get => Preferences.Get(nameof(AutoPhotoTime), 0);
        set => Preferences.Set(nameof(AutoPhotoTime), value);
    }

    public static string WorkerReason
    {
        get => Preferences.Get(nameof(WorkerReason), string.Empty);
        set => Preferences.Set(nameof(WorkerReason), value);
    }

    public static bool ShowAlert
    {
        get => Preferences.Get(nameof(ShowAlert), false);
        set => Preferences.Set(nameof(ShowAlert), value);
    }

    public static int AlertTime
    {
        get => Preferences.Get(nameof(AlertTime), 5);
        set => Preferences.Set(nameof(AlertTime), value);
    }

    /// <summary>
    /// When nothing is stored, the fallback TimeCheckHelper.DateTimeNow() is evaluated on every
    /// read, so the unset value changes between reads instead of being a fixed date.
    /// </summary>
    public static DateTime LastServerTime
    {
        get => Preferences.Get(nameof(LastServerTime), TimeCheckHelper.DateTimeNow());
        set => Preferences.Set(nameof(LastServerTime), value);
    }

    /// <summary>
    /// This and the following date settings read DateTime.MinValue until first stored, which
    /// compares earlier than any real date.
    /// </summary>
    public static DateTime JumpOdd
    {
        get => Preferences.Get(nameof(JumpOdd), DateTime.MinValue);
        set => Preferences.Set(nameof(JumpOdd), value);
    }

    public static DateTime NeedsUpdateExpiresIn
    {
        get => Preferences.Get(nameof(NeedsUpdateExpiresIn), DateTime.MinValue);
        set => Preferences.Set(nameof(NeedsUpdateExpiresIn), value);
    }

    public static DateTime DownloadActivitiesExpiresIn
    {
        get => Preferences.Get(nameof(DownloadActivitiesExpiresIn), DateTime.MinValue);
        set => Preferences.Set(nameof(DownloadActivitiesExpiresIn), value);
    }

    public static DateTime DownloadEmployeesExpiresIn
    {
        get => Preferences.Get(nameof(DownloadEmployeesExpiresIn), DateTime.MinValue);
        set => Preferences.Set(nameof(DownloadEmployeesExpiresIn), value);
    }

    public static DateTime DownloadEquipmentExpiresIn
    {
        get => Preferences.Get(nameof(DownloadEquipmentExpiresIn), DateTime.MinValue);
        set => Preferences.Set(nameof(DownloadEquipmentExpiresIn), value);
    }

    public static DateTime DownloadAllowancesExpiresIn
    {
        get => Preferences.Get(nameof(DownloadAllowancesExpiresIn), DateTime.MinValue);
        set => Preferences.Set(nameof(DownloadAllowancesExpiresIn), value);
    }

    public static bool PhotoInAttendances
    {
        get => Preferences.Get(nameof(PhotoInAttendances), false);
        set => Preferences.Set(nameof(PhotoInAttendances), value);
    }

    public static bool AllowOdd
    {
        get => Preferences.Get(nameof(AllowOdd), false);
        set => Preferences.Set(nameof(AllowOdd), value);
    }

    public static bool AllowManualAttendance
    {
        get => Preferences.Get(nameof(AllowManualAttendance), false);
        set => Preferences.Set(nameof(AllowManualAttendance), value);
    }

    /// <summary>
    /// Reads true while never stored, but LoadEmployeeSettings writes false when resetting and the
    /// result of EmployeeHelper.AllowRegisterAttendance when loading, so after the first call the
    /// default no longer applies.
    /// </summary>
    public static bool AllowAttendance
    {
        get => Preferences.Get(nameof(AllowAttendance), true);
        set => Preferences.Set(nameof(AllowAttendance), value);
    }

    /// <summary>
    /// Defaults to 100 both when unset and after LoadEmployeeSettings(0), so the two paths agree.
    /// </summary>
    public static int GPSDesiredAccuracy
    {
        get => Preferences.Get(nameof(GPSDesiredAccuracy), 100);
        set => Preferences.Set(nameof(GPSDesiredAccuracy), value);
    }

    public static bool GPSPrecisionBlockAttendance
    {
        get => Preferences.Get(nameof(GPSPrecisionBlockAttendance), false);
        set => Preferences.Set(nameof(GPSPrecisionBlockAttendance), value);
    }

    public static bool ShowActivities
    {
        get => Preferences.Get(nameof(ShowActivities), false);
        set => Preferences.Set(nameof(ShowActivities), value);
    }

    public static bool ShowStartActivities
    {
        get => Preferences.Get(nameof(ShowStartActivities), false);
        set => Preferences.Set(nameof(ShowStartActivities), value);
    }

    public static DateTime LastLogin
    {
        // Falls back to DateTime.UtcNow at read time, whereas LastServerTime and LastSync fall
        // back to TimeCheckHelper.DateTimeNow().
        get => Preferences.Get(nameof(LastLogin), DateTime.UtcNow);
        set => Preferences.Set(nameof(LastLogin), value);
    }

    public static bool NoCheckDateTime
    {
        get => Preferences.Get(nameof(NoCheckDateTime), false);
        set => Preferences.Set(nameof(NoCheckDateTime), value);
    }

    public static bool TutorialDone
    {
        get => Preferences.Get(nameof(TutorialDone), false);
        set => Preferences.Set(nameof(TutorialDone), value);
    }

    public static bool ShowPasswordTutorial
    {
        get => Preferences.Get(nameof(ShowPasswordTutorial), true);
        set => Preferences.Set(nameof(ShowPasswordTutorial), value);
    }

    public static string CustomCulture
    {
        get => Preferences.Get(nameof(CustomCulture), string.Empty);
        set => Preferences.Set(nameof(CustomCulture), value);
    }

    public static bool IsKioski
    {
        get => Preferences.Get(nameof(IsKioski), false);
        set => Preferences.Set(nameof(IsKioski), value);
    }

    public static bool KeepScreenOn
    {
        get => Preferences.Get(nameof(KeepScreenOn), true);
        set => Preferences.Set(nameof(KeepScreenOn), value);
    }

    public static bool IsIndividual
    {
        get => Preferences.Get(nameof(IsIndividual), false);
        set => Preferences.Set(nameof(IsIndividual), value);
    }

    public static DateTime LastSync
    {
        get => Preferences.Get(nameof(LastSync), TimeCheckHelper.DateTimeNow());
        set => Preferences.Set(nameof(LastSync), value);
    }


    public static bool DebugDontSync
    {
        get => Preferences.Get(nameof(DebugDontSync), false);
        set => Preferences.Set(nameof(DebugDontSync), value);
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// With 0, the default argument, it clears the employee-specific flags and App.EmployeeInfo,
    /// drops SyncGUID, and clears PIN unless RememberPin is set. CompanyID, IsIndividual and the
    /// device-level settings keep their stored values. With a non-zero ID it loads that employee
    /// from App.Database and copies the record's fields.
    /// </summary>
    public static void LoadEmployeeSettings(int employeeID = 0)
    {
        if (employeeID == 0)
        {
            // Each reset value matches its getter's unset default, except AllowAttendance, which
            // is set to false although it reads true when unset.
            EmployeeID = 0;
            PhotoInAttendances = false;
            LastOvertimeRequired = false;
            AllowOdd = false;
            GPSDesiredAccuracy = 100;
            GPSPrecisionBlockAttendance = false;
            ShowActivities = false;
            AllowManualAttendance = false;
            App.EmployeeInfo = null;

            if (!RememberPin)
            {
                PIN = string.Empty;
            }

            SyncGUID = string.Empty;
            AllowAttendance = false;
        }
        else
        {
            var employee = App.Database.GetEmployee(employeeID);
            if (employee == null) return;

            // True only when the database holds exactly one employee: Count 1 gives true, Count 3
            // gives false.
            IsIndividual = App.Database.GetEmployees().Count == 1;
            // The early return above runs before anything is written, so an unknown ID leaves
            // every setting, including the current EmployeeID, unchanged.
            EmployeeID = employeeID;
            CompanyID = employee.CompanyID;
            PhotoInAttendances = employee.PhotoInAttendances;
            LastOvertimeRequired = employee.LastOvertimeRequired;
            AllowOdd = employee.AllowOdd;
            GPSDesiredAccuracy = employee.GPSDesiredAccuracy;
            GPSPrecisionBlockAttendance = employee.GPSPrecisionBlockAttendance;
            ShowActivities = employee.ShowActivities;
            // These two flags are computed by EmployeeHelper from the whole record rather than
            // copied from a single field.
            AllowManualAttendance = EmployeeHelper.AllowManualAttendance(employee);
            AllowAttendance = EmployeeHelper.AllowRegisterAttendance(employee);
        }
    }

    #endregion
}
