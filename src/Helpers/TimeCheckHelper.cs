/*
 * Provides the times used to record events. DateTimeNow shifts the device clock by the
 * activation's hour offset. OnlineDateTimeNowAsync asks the server through GetTimeServer only on
 * iOS, for a logged-in employee, when the activation does not allow non-automatic time; in every
 * other case it returns DateTimeNow. A semaphore lets only one online request run at a time.
 * Failures come back as tuple values with a message and are reported to MonitorHelper instead of
 * being thrown.
 */
namespace MiriRo.Helpers
{
    public static class TimeCheckHelper
    {
        public static bool IsDaylightSavingTime()
        {
            // Checks daylight saving for the device's local zone at the current device time.
            return TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);
        }

        public static async Task<(DateTime? dateTime, string message)> GetTimeServer(int employeeID)
        {
            try
            {
                // Demo activations never contact the server and get the locally adjusted time.
                if (ActivationHelper.IsDemo())
                {
                    return (DateTimeNow(), "");
                }

                // Requests the URI with the employee ID as its last segment; for employee 42 that
                // is ".../42".
                var oResult = await Services.RestService.GetAsync<Models.ServerTimeModel>($"{AppConfig.URIServerTime}/{employeeID}");
                if (oResult.IsSuccess)
                {
                    return (oResult.Value.DateTime, "");
                }
                // A null time signals failure; OnlineDateTimeNowAsync then falls back to local
                // time and reports success as false.
                return (null, oResult.ErrorMessage);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return (null, ex.Message);
            }
        }
        public static DateTime DateTimeNow()
        {
            int? timezone;
            DateTime eventDateTime;

            try
            {
                // The offset is in whole hours; a missing offset means no shift.
                timezone = App.ActivationDetails.TimezoneOffset;
                if (timezone == null)
                {
                    timezone = 0;
                }

                // bug android dayligth savings time
                if ((DeviceInfo.Current.Platform == DevicePlatform.Android)
                    && (DeviceInfo.Version.Major < 9)
                    && TimeCheckHelper.IsDaylightSavingTime())
                {
                    timezone = -1;
                }

                eventDateTime = DateTime.Now;
                // For example, with an offset of -3 and a device time of 12:00, the result is
                // 09:00.
                eventDateTime = eventDateTime.AddHours((int)timezone);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                // Any failure above, such as reading the activation details, falls back to the
                // unadjusted device time.
                eventDateTime = DateTime.Now;
            }

            return eventDateTime;
        }

        /// <summary>
        /// Initial and maximum count of 1, so concurrent callers wait in turn for the online check.
        /// </summary>
        private readonly static SemaphoreSlim semaphoreOnlineDateTimeNow = new(1, 1);
        public static async Task<(DateTime eventDateTime, bool success, string message)> OnlineDateTimeNowAsync(int employeeID)
        {
            // Worked out up front so every early return and failure path can hand back a usable
            // local time.
            DateTime eventDateTime = DateTimeNow();

            // These cases return before the semaphore, so they never wait on another caller's
            // request.
            if ((DeviceInfo.Platform != DevicePlatform.iOS) 
                || (employeeID == 0)) // no login auto login
            {
                return (eventDateTime, true, "");
            }

            // Awaited before the try, so the finally block releases only a slot that was really
            // taken.
            await semaphoreOnlineDateTimeNow.WaitAsync();

            try
            {
                if (App.ActivationDetails.AllowNoAutomaticTime)
                {
                    return (eventDateTime, true, "");
                }

                if (!await NetworkHelper.IsConnectedAsync())
                {
                    return (eventDateTime, false, Resources.LanguageResource.LanguageResource.NeedInternetToGetTime);
                }

                var (dateTime, message) = await GetTimeServer(employeeID);
                if (dateTime != null)
                {
                    // The server time replaces the local time when it is available.
                    return (dateTime.Value, true, "");
                }

                // Joins the localized need-internet text and the service's message on separate
                // lines.
                return (eventDateTime, false, $"{Resources.LanguageResource.LanguageResource.NeedInternetToGetTime}\n{message}");
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return (eventDateTime, false, ex.Message);
            }
            finally
            {
                semaphoreOnlineDateTimeNow.Release();
            }
        }
    }
}
