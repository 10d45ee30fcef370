/*
 * Works out which working day (base date) a new punch belongs to, decides whether a punch is
 * allowed, and builds and stores attendance records in the local database. RegisterAttendanceAsync
 * first runs AllowRegisterAttendance, which calls HasOpenAttendance, which calls
 * GetActualAttendanceAsync. It then gets the event time, resolves the base date again and hands
 * the record to AttendanceController. GetActualAttendanceAsync compares the current time with the
 * cutoff from GetMaxTimeAsync, which reads yesterday's rule through GetRuleDayAsync, so a punch
 * made shortly after midnight can still count toward the previous day. An odd number of stored
 * records for one day counts as an open attendance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriRo.Controllers;
using MiriRo.Enum;
using MiriRo.Models;
using MiriRo.Resources.LanguageResource;
using MiriRo.Services;

namespace MiriRo.Helpers
{
    public static class AttendanceHelper
    {
        #region MED

        /// <summary>
        /// Loads every rule day for the employee and picks the one for baseDate's calendar day.
        /// When there is none, it returns a default rule with type Varied, flexible lunch, a break
        /// of 60 and a 5:00 next-day cutoff, so a missing rule never yields null.
        /// </summary>
        public static async Task<RuleDayModel> GetRuleDayAsync(int employeeID, DateTime baseDate)
        {
            // Dropping the time part lets the equality test below match any rule stored for the
            // same calendar day.
            baseDate = baseDate.Date;

            var lRuleDays = await RuleDayController.GetRuleDaysAsync(employeeID);

            var lDefault = new RuleDayModel
            {
                EmployeeID = employeeID,
                BaseDate = baseDate,
                RuleTypeID = (int)PayrollRuleType.Varied,
                PayrollRuleTitle = "Não definida",
                RuleDayTitle = "Não definida",
                FlexibleLunch = true,
                WeekDay = (int)baseDate.DayOfWeek,
                BreakTime = 60,
                MaxTimeNextDay = new TimeSpan(5, 0, 0) 
            };

            // If several rule days share the date, the first one in the list wins.
            return lRuleDays.FirstOrDefault(c => c.BaseDate.Date == baseDate) ?? lDefault;

        }

        /// <summary>
        /// Does nothing when a record with the same SyncGUID already exists locally, so inserting
        /// the same web record twice is a no-op. New records are stamped and marked "web" before
        /// saving, and any error is reported and then rethrown.
        /// </summary>
        public static void InsertWebAttendance(AttendanceModel oAttendance)
        {
            try
            {
                var webAtt = App.Database.GetAttendanceByGUID(oAttendance.SyncGUID);
                if (webAtt != null)
                {
                    return;
                }

                // A non-null SyncDate marks the record as synced, which makes it a candidate for
                // removal by DeleteSyncedAttendances.
                oAttendance.SyncDate = TimeCheckHelper.DateTimeNow();
                oAttendance.AppVersion = "web";

                App.Database.SaveAttendance(oAttendance);
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
                throw;
            }
        }

        /// <summary>
        /// Earliest event time among the employee's stored records for that base date.
        /// </summary>
        private static DateTime? FirstAttendance(int vEmployeeID, DateTime vBaseDate)
        {
            var lEmployeeAttendances = App.Database.GetAttendances(vEmployeeID, vBaseDate);
            return lEmployeeAttendances.Min(x => x.EventDateTime);
        }

        /// <summary>
        /// Treats punches as in/out pairs. Three records mean the last entry has no matching exit,
        /// so the day is open; zero records count as closed.
        /// </summary>
        public static bool IsAttendanceOpen(int employeeID, DateTime baseDate)
        {
            var lClockings = App.Database.GetAttendances(employeeID, baseDate);
            return lClockings.Count % 2 != 0;
        }

        /// <summary>
        /// Returns the moment on the day after baseDate up to which punches may still belong to
        /// baseDate. The cutoff is 5:00, or 12:00 when the day's first punch came after 17:00.
        /// Example: base date the 10th with a first punch at 18:30 gives 12:00 on the 11th; with a
        /// first punch at 08:00 it gives 05:00 on the 11th.
        /// </summary>
        public static DateTime GetMaxTimeNextDay(int employeeID, DateTime baseDate)
        {
            var lFirstAttendance = FirstAttendance(employeeID, baseDate);
            var lRule = new TimeSpan(5, 0, 0);
            if (lFirstAttendance.HasValue && lFirstAttendance.Value.TimeOfDay > new TimeSpan(17, 0, 0))
            {
                lRule = new TimeSpan(12, 0, 0);
            }

            var lMaxTime = baseDate.Date;
            lMaxTime = lMaxTime.AddDays(1);
            lMaxTime = lMaxTime.Add(lRule);

            return lMaxTime;
        }

        /// <summary>
        /// Resolves the base date for a new punch, starting from today with OpenAttendance false.
        /// The checks run in this order: odd-punch mode returns today; a last stored base date
        /// equal to today returns today; while now is before GetMaxTimeAsync's cutoff the base date
        /// becomes yesterday; a last base date more than four days back returns today; otherwise,
        /// if the last base date has an odd punch count, that date is returned as open.
        /// </summary>
        public static async Task<ActualAttendanceModel> GetActualAttendanceAsync(int employeeID)
        {
            var lNow = TimeCheckHelper.DateTimeNow();
            var lActualAttendance = new ActualAttendanceModel
            {
                BaseDate = lNow.Date,
                OpenAttendance = false
            };

            if (Settings.AllowOdd) // Batida única
            {
                return lActualAttendance;
            }

            var lastBaseDate = App.Database.GetLastBaseDate(employeeID);

            // The employee has already punched today, so later punches stay on today whatever the
            // cutoff says.
            if (lastBaseDate != null && lastBaseDate == lNow.Date)
            {
                return lActualAttendance;
            }
            // With no stored records, today is used, and the odd-count check below then looks at
            // today.
            lastBaseDate = lastBaseDate != null ? lastBaseDate : lNow.Date;

            // Example: with a cutoff of 05:00 today and now at 03:10, the result is yesterday's
            // date, not open, even if yesterday has no records.
            var lMaxTime = await GetMaxTimeAsync(employeeID);
            if (lMaxTime > lNow)
            {
                lActualAttendance.BaseDate = lNow.Date.AddDays(-1);
                return lActualAttendance;
            }

            // Example: today is the 15th and the last base date is the 10th, which is earlier than
            // the 11th, so today is returned and an old unclosed day is not reported as open.
            if (lastBaseDate < lNow.Date.AddDays(-4))
            {
                return lActualAttendance;
            }

            if (IsAttendanceOpen(employeeID, lastBaseDate.Value))
            {
                lActualAttendance.BaseDate = lastBaseDate.Value;
                lActualAttendance.OpenAttendance = true;
                return lActualAttendance;
            }

            return lActualAttendance;
        }






        /// <summary>
        /// Computes today's cutoff from yesterday's rule day. The next-day span is 5:00 unless the
        /// rule sets MaxTimeNextDay. Varied rules, rules with no exit and rules whose last exit is
        /// under 24 hours all give today plus that span. Only an exit stored as 24 hours or more
        /// (past midnight) gives exit plus 4 hours carried onto today. Example: Out2 of 1.02:00
        /// gives 06:00 today.
        /// </summary>
        public static async Task<DateTime> GetMaxTimeAsync(int employeeID)
        {
            var now = TimeCheckHelper.DateTimeNow();
            var today = now.Date;
            var baseDate = today.AddDays(-1) ;
            var lRule = await GetRuleDayAsync(employeeID, baseDate);
            var lNextDay = new TimeSpan(5, 0, 0);

            if (lRule.MaxTimeNextDay != null)
            {
                lNextDay = lRule.MaxTimeNextDay.Value;
            }

            if (lRule.RuleTypeID == (int)PayrollRuleType.Varied)
            {
                return today.Add(lNextDay);
            }

            // Uses Out2 when it is set and falls back to Out1 otherwise.
            var lastExit = lRule.Out2 ?? lRule.Out1;
            if (lastExit == null)
            {
                return today.Add(lNextDay);
            }

            if (lastExit.Value < TimeSpan.FromDays(1))
            {
                return today.Add(lNextDay);
            }

            // Subtracting one day turns the exit, measured from yesterday's midnight, into an
            // offset from today's midnight.
            var lAddHours = lastExit.Value.Add(new TimeSpan(4, 0, 0));
            return today.Add(lAddHours.Subtract(TimeSpan.FromDays(1)));
        }

        /// <summary>
        /// Fills the fields shared by every mobile save before writing: company ID, the Mobile
        /// architecture, main version 2 and the compilation. Authentication becomes Quiosque when
        /// none was set. A non-blank AppVersion on the record is kept; otherwise the full app
        /// version cut to 200 characters is used. A non-zero activation timezone offset is put in
        /// front, so an offset of 2 gives "offset(2) &lt;version&gt;".
        /// </summary>
        public static void SaveAttendance(AttendanceModel attendance)
        {
            var lAppVersion = FunctionsHelper.Truncate(AppConfig.AppVersionFull(), 200);
            if (!string.IsNullOrWhiteSpace(attendance.AppVersion))
            {
                lAppVersion = attendance.AppVersion;
            }

            if (App.ActivationDetails.TimezoneOffset != null && App.ActivationDetails.TimezoneOffset != 0)
            {
                lAppVersion = $"offset({App.ActivationDetails.TimezoneOffset}) {lAppVersion}";
            }

            attendance.CompanyID = Settings.CompanyID;
            attendance.AppVersion = lAppVersion;
            attendance.TWArchitectureID = TWArchitecture.Mobile;
            attendance.MainVersion = 2;
            attendance.Compilation = AppConfig.AppVersion;
            if (attendance.TWAuthenticationID == TWAuthentication.None)
                attendance.TWAuthenticationID = TWAuthentication.Quiosque;

            App.Database.SaveAttendance(attendance);
        }

        /// <summary>
        /// Formats the standard, non-daylight offset with its sign before the hours and minutes.
        /// For example, -3h gives "-03:00" and -3h30 gives "-03:30".
        /// </summary>
        public static string GetTimeZoneOffset()
        {
            var offset = TimeZoneInfo.Local.BaseUtcOffset;

            // The hh format prints the absolute value, so the sign is written out separately; a
            // zero offset gives "+00:00".
            return $"{(offset < TimeSpan.Zero ? "-" : "+")}{offset:hh\\:mm}";
        }

        /// <summary>
        /// Registers a facial punch. It first calls FilesHelper.MoveBelsaTec for the employee and
        /// the current SyncGUID, then builds an approved Facial record for now with BaseDate set to
        /// today, without the cutoff logic used by RegisterAttendanceAsync. It returns null if the
        /// move fails, the registration fails or anything else throws. A failure while ending the
        /// current activity is only reported, and the attendance is still returned.
        /// </summary>
        public static async Task<Models.AttendanceModel> FacialRegisterAttendance(int employeeID, Models.GeolocationModel geolocation, Models.AddressModel address)
        {
            try
            {
                try
                {
                    FilesHelper.MoveBelsaTec(employeeID, Settings.SyncGUID);
                }
                catch (Exception e)
                {
                    MonitorHelper.TrackError(e, new Dictionary<string, string>
                    {
                        { "CompanyID", Settings.CompanyID.ToString() },
                        { "EmployeeID", employeeID.ToString() },
                        { "SyncGUID", Settings.SyncGUID },
                        { "Method", "MoveFacial" }
                    });

                    // Returning here means no record is registered when the move fails.
                    return null;
                }

                var now = TimeCheckHelper.DateTimeNow();
                var attendance = new AttendanceModel
                {
                    EmployeeID = employeeID,
                    SyncGUID = Settings.SyncGUID,
                    EventDateTime = now,
                    BaseDate = now.Date,
                    ApproveStatusID = (int)ApproveStatus.Approved,
                    AppVersion = FunctionsHelper.Truncate("BelsaTec " + AppConfig.AppVersionFull(), 200),
                    TWAuthenticationID = TWAuthentication.Facial
                };

                var lResultRegisterAtt = AttendanceController.RegistryAttendance(attendance, geolocation, address);
                if (!lResultRegisterAtt.IsSuccess)
                {
                    return null;
                }

                try
                {
                    await ActivityController.EndActivityAsync("", attendance.EventDateTime);
                }
                catch (Exception e)
                {
                    MonitorHelper.TrackError(e, new Dictionary<string, string>
                    {
                        { "CompanyID", Settings.CompanyID.ToString() },
                        { "EmployeeID", employeeID.ToString() },
                        { "Method", "EndActivityAsync" }
                    });
                }

                return attendance;
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Runs AllowRegisterAttendance, takes the online time when none is passed in, resolves the
        /// base date, builds the record with GPS data, checks access, registers the record and ends
        /// the current activity. Each failed step returns a popup result. Unlike in
        /// FacialRegisterAttendance, an exception from EndActivityAsync reaches the caller.
        /// </summary>
        public static async Task<ResultService<AttendanceModel>> RegisterAttendanceAsync(int employeeID, GeolocationModel geolocation, AddressModel address, DateTime? eventDateTime = null)
        {
            var lAllowAttendance = await AllowRegisterAttendance(employeeID, geolocation);
            if (!lAllowAttendance.IsSuccess)
            {
                return ResultService<AttendanceModel>.ShowPopUp(lAllowAttendance.ErrorTitle, lAllowAttendance.ErrorMessage,
                    lAllowAttendance.AcceptButton, lAllowAttendance.DeclineButton);
            }

            if (eventDateTime == null)
            {
                // Only the online time is used; the error element is discarded, and a null time
                // leads to the generic failure popup below.
                var (dateTimeOnline, _, error) = await TimeCheckHelper.OnlineDateTimeNowAsync(employeeID);
                eventDateTime = dateTimeOnline;
            }

            if (eventDateTime == null)
            {
                return ResultService<AttendanceModel>.ShowPopUp(LanguageResource.Error, LanguageResource.Failure, LanguageResource.OkGotIt, "");
            }
            // GetActualAttendanceAsync reads its own current time rather than eventDateTime, so a
            // passed-in time does not change the base date.
            var lActualAttendance = await GetActualAttendanceAsync(employeeID);
            var attendance = new AttendanceModel
            {
                EmployeeID = employeeID,
                BaseDate = lActualAttendance.BaseDate,
                EventDateTime = eventDateTime.Value,
                Latitude = geolocation.Latitude,
                Longitude = geolocation.Longitude,
                Accuracy = geolocation.Accuracy,
                SyncGUID = Settings.SyncGUID,
                ApproveStatusID = (int)ApproveStatus.Approved,
                AppVersion = FunctionsHelper.Truncate(AppConfig.AppVersionFull(), 200)
            };

            // HasAccess checks the employee stored in Settings.EmployeeID, not the employeeID
            // argument.
            var lResultAccess = EmployeeHelper.HasAccess();
            if (!lResultAccess.IsSuccess)
            {
                return ResultService<AttendanceModel>.ShowPopUp(lResultAccess.ErrorTitle, lResultAccess.ErrorMessage,
                    lResultAccess.AcceptButton, lResultAccess.DeclineButton);
            }

            var lResultRegisterAtt = AttendanceController.RegistryAttendance(attendance, geolocation, address);
            if (!lResultRegisterAtt.IsSuccess)
            {
                return ResultService<AttendanceModel>.ShowPopUp("", lResultRegisterAtt.ErrorMessage, LanguageResource.OkGotIt, "");
            }

            await ActivityController.EndActivityAsync("", attendance.EventDateTime);

            return ResultService<AttendanceModel>.Success(attendance);
        }

       

        /// <summary>
        /// Returns true only when the resolved base date is not today and that day is open; in that
        /// case it first pulls that day's web records through AttendanceController. A base date
        /// moved to yesterday by the cutoff alone is not open, so it returns false.
        /// </summary>
        public static async Task<bool> HasOpenAttendance(int employeeID)
        {
            var lActualAttendance = await GetActualAttendanceAsync(employeeID);

            if (lActualAttendance.BaseDate.Date == TimeCheckHelper.DateTimeNow().Date) // Tudo certo
            {
                return false;
            }

            if (lActualAttendance.OpenAttendance) // Web buscando registros
            {
                await AttendanceController.GetWebAttendancesAsync(employeeID, lActualAttendance.BaseDate);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the checks in this order and returns the first failure as a popup. On iOS, unless
        /// manual time is allowed, an internet connection is required. Then come automatic date and
        /// time, no open attendance from an earlier day, granted camera permission and no GPS
        /// problem. HasOpenAttendance may fetch web records before the camera and GPS checks are
        /// reached.
        /// </summary>
        public static async Task<ResultService> AllowRegisterAttendance(int employeeID, GeolocationModel geolocation)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && !App.ActivationDetails.AllowNoAutomaticTime &&
                !await NetworkHelper.IsConnectedAsync()) //Em android a hora vem automatica
            {
                return ResultService.ShowPopUp(LanguageResource.MakeSureInternet, "", LanguageResource.OkGotIt, "");
            }

            if (!await ValidateAutomaticDateTime())
            {
                return ResultService.ShowPopUp(LanguageResource.NoDateTimeAutoTitle,
                    LanguageResource.NoDateTimeAutoTitleDescription, LanguageResource.OkGotIt, "");
            }

            if (await HasOpenAttendance(employeeID))
            {
                return ResultService.ShowPopUp(LanguageResource.OpenAttendance,
                    $"{LanguageResource.DetectedOpenAttendance}{LanguageResource.CorrectPage}", LanguageResource.AjustPunch, LanguageResource.OkGotIt);
            }

            var statusCamera = await PermissionsHelper.CheckCameraAsync();
            if (statusCamera != (int)PermissionStatus.Granted)
            {
                return ResultService.ShowPopUp(LanguageResource.GivePermission, LanguageResource.AccessCamera, "", "");
            }

            if (geolocation.HasProblem)
            {
                return ResultService.ShowPopUp(LanguageResource.GPSAccuracyNotAchievedTitle,
                    LanguageResource.GPSAccuracyNotAchievedDetails, LanguageResource.OkGotIt, "");
            }

            return ResultService.Success();
        }

        /// <summary>
        /// Passes when activation allows manual time or the device reports automatic time.
        /// Otherwise it shows its own alert and fails. Any exception is reported and counted as
        /// passing.
        /// </summary>
        public static async Task<bool> ValidateAutomaticDateTime()
        {
            try
            {
                if (App.ActivationDetails.AllowNoAutomaticTime)
                    return true;

                if (!DeviceHelper.IsAutomaticTime())
                {
                    await Shell.Current.DisplayAlert(LanguageResource.NoDateTimeAutoTitle, LanguageResource.NoDateTimeAutoTitleDescription, LanguageResource.OkGotIt);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
                return true;
            }
        }

        /// <summary>
        /// Removes every stored record synced at least `days` days ago by the device clock.
        /// Example: with the default of 4 and now at the 15th 10:00, records synced at or before
        /// the 11th 10:00 go. Unsynced records are kept. Errors are reported and swallowed, so
        /// deletions made before an error stay done.
        /// </summary>
        public static void DeleteSyncedAttendances(int days = 4)
        {
            try
            {
                var lExcluir = App.Database.GetAllAttendances().Where(x => x.SyncDate != null && x.SyncDate <= DateTime.Now.AddDays(-days)).ToList();
                foreach (var clocking in lExcluir)
                {
                    App.Database.DeleteAttendance(clocking);
                }
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
            }
        }

        /// <summary>
        /// Removes synced records of one employee for one base date. BaseDate must be exactly
        /// equal, time part included.
        /// </summary>
        public static void DeleteSyncedAttendances(int employeeID, DateTime baseDate)
        {
            try
            {
                var lExcluir = App.Database.GetAllAttendances().Where(x => x.EmployeeID == employeeID && x.BaseDate == baseDate && x.SyncDate != null).ToList();

                foreach (var clocking in lExcluir)
                {
                    App.Database.DeleteAttendance(clocking);
                }
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
            }
        }

        #endregion

    }
}
