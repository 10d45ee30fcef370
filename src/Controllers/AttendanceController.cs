/*
 * Moves attendance data between the device and the server. It reads the server's attendance list
 * through a per-employee cache, and it stamps a new attendance with position, address and time
 * zone before saving it locally. Later it pushes unsynced local attendances and stored photos to
 * the server. UploadAttendancesAsync runs the push in a fixed order: records first, then photos
 * through UploadPhotosAsync, then pruning of synced records, then activity logs. Each long-running
 * operation holds its own SemaphoreSlim of count one, so a second caller waits instead of running
 * alongside. Most methods catch exceptions, report them through MonitorHelper and return an empty
 * or default result instead of throwing.
 */
using Sentry;
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class AttendanceController
    {
        public static async Task<List<AttendanceModel>> GetAttendances(int employeeID, int days = 31, bool refreshCache = false)
        {
            string key = $"{nameof(GetAttendances)}{employeeID}";

            try
            {
                List<AttendanceModel>? attendancesCache = CacheHelper.GetCache<List<AttendanceModel>>(key, employeeID);

                // A cached list is returned without a network call only while the entry is
                // unexpired and no refresh was asked for; a missing entry yields an empty list
                // rather than null.
                if (!CacheHelper.IsExpired(key, employeeID) && !refreshCache) return attendancesCache ?? [];

                // days sets how far back the server looks, 31 unless the caller passes another
                // value.
                ResultService<List<AttendanceModel>> attendancesResult = await RestService.GetAsync<List<AttendanceModel>>($"{AppConfig.URIAttendances}?employeeID={employeeID}&days={days}");

                if (attendancesResult.IsSuccess)
                {
                    // Sorted by BaseDate, then by EventDateTime within the same base date, so
                    // entries of one day come out in the order they happened.
                    attendancesCache = [.. attendancesResult.Value.OrderBy(tc => tc.BaseDate).ThenBy(tc => tc.EventDateTime)];
                    // Saved with 12 as the lifetime argument, the position that receives
                    // expiresInHours in OvertimeController.
                    CacheHelper.SaveCache(attendancesCache, key, employeeID, 12);
                    return attendancesCache;
                }

                // A failed request falls back to whatever was cached, even if that entry has
                // expired.
                return attendancesCache ?? [];
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return [];
            }
        }

        /// <summary>
        /// Fills the attendance in place from the device's position and address, then saves it
        /// locally; nothing is sent to the server here, because UploadAttendancesAsync does that
        /// later. Any exception, including the range check below, becomes a failed ResultService
        /// that carries the exception message.
        /// </summary>
        public static ResultService RegistryAttendance(AttendanceModel attendance, GeolocationModel geolocation, AddressModel location)
        {
            try
            {
                //If EventDateTime is default, there is an error in the process... exception
                if (attendance.EventDateTime == null || attendance.EventDateTime < (DateTime.MinValue.AddDays(1))) throw new ArgumentOutOfRangeException("attendance.EventDateTime");

                //Location
                attendance.Latitude = geolocation.Latitude;
                // Position is copied unconditionally, unlike the address below, so a null
                // geolocation throws and the method returns a failure.
                attendance.Longitude = geolocation.Longitude;
                attendance.Accuracy = geolocation.Accuracy;

                if (location != null && location.HasAddress)
                {
                    // The address fields are copied only when a non-null location reports
                    // HasAddress, so a fix without a resolved address keeps whatever the
                    // attendance already held.
                    attendance.CompleteAddress = location.CompleteAddress;
                    attendance.PostalCode = location.PostalCode;
                    attendance.StreetName = location.StreetName;
                    attendance.StreetNumber = location.StreetNumber;
                    attendance.City = location.City;
                    attendance.Country = location.Country;
                    attendance.CountryCode = location.CountryCode;
                    attendance.State = location.State;
                }

                attendance.TimeZone = AttendanceHelper.GetTimeZoneOffset();

                AttendanceHelper.SaveAttendance(attendance);

                // Replaced with a fresh value after each successful save.
                Settings.SyncGUID = Guid.NewGuid().ToString();

                return ResultService.Success();
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, new Dictionary<string, string> { { nameof(AttendanceModel.EmployeeID), Settings.EmployeeID.ToString() } });
                return ResultService.Failure(ex.Message);
            }
        }

        static readonly SemaphoreSlim _uploadPhotosAsyncSemaphore = new(1, 1);
        /// <summary>
        /// Uploads every image found in the attendance folders, one file at a time. It returns true
        /// on every path, including when there is no network.
        /// </summary>
        public static async Task<bool> UploadPhotosAsync()
        {
            await _uploadPhotosAsyncSemaphore.WaitAsync();
            try
            {
                // With no connection, the method returns before touching LastSync, so the sync
                // time reflects only passes that were attempted online.
                if (!await NetworkHelper.IsConnectedAsync()) return true;

                foreach (string folder in FilesHelper.AttendanceFolders())
                {
                    IEnumerable<string> photos = FilesHelper.GetImages(folder);

                    foreach (string photo in photos)
                    {
                        // The employee is taken from the photo's folder path; a result of zero or
                        // less skips the file and leaves it on disk.
                        int employeeId = EmployeeHelper.GetEmployeeIDByFolder(photo);

                        if (employeeId > 0)
                        {
                            await UploadFileAsync(photo, employeeId);
                        }
                    }
                }

                // Set after the loop even if some uploads failed, because UploadFileAsync catches
                // its own errors.
                Settings.LastSync = TimeCheckHelper.DateTimeNow();
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, new Dictionary<string, string> { { nameof(AttendanceModel.EmployeeID), Settings.EmployeeID.ToString() } });
            }
            finally
            {
                try
                {
                    _uploadPhotosAsyncSemaphore.Release();
                }
                catch
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Posts one image to the employee's upload endpoint and deletes the local file only after
        /// the server reports success. A failed or throwing upload leaves the file in place for the
        /// next pass.
        /// </summary>
        private static async Task UploadFileAsync(string imagepath, int employeeID)
        {
            try
            {
                bool deleteImageFlag = false;

                //Employee
                string attendanceUri = $"{AppConfig.URIUploadAttendanceImage}/{employeeID}";

                var resultUpload = await RestService.PostFileAsync<ResultService>(imagepath, attendanceUri);
                if (resultUpload.IsSuccess)
                {
                    deleteImageFlag = true;
                }

                if (deleteImageFlag)
                {
                    FilesHelper.DeleteFile(imagepath);
                }
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, new Dictionary<string, string>
                {
                    { nameof(AttendanceModel.CompanyID), Settings.CompanyID.ToString() },
                    { nameof(AttendanceModel.EmployeeID), Settings.EmployeeID.ToString() }
                });
            }
        }

        public static async Task<FaceAuthModel> GetFaceAuthenticationAsync(int companyID, string photoPath)
        {
            try
            {
                // On success the photo is kept and the server's result is returned as is.
                var response = await RestService.PostFileAsync<FaceAuthModel>(photoPath, AppConfig.URIFaceAuthenticationV3);
                if (response.IsSuccess)
                {
                    return response.Value;
                }

                // A rejected photo is deleted and EmployeeID 0 marks no match; after an exception
                // the photo stays on disk and the same zero result is returned.
                FilesHelper.DeleteFile(photoPath);
                return new FaceAuthModel { EmployeeID = 0 };
            }
            catch (Exception e)
            {
                MonitorHelper.TrackError(e);
                return new FaceAuthModel { EmployeeID = 0 };
            }
        }

        static SemaphoreSlim semaphoreUploadAsync = new(1, 1);
        public static async Task UploadAttendancesAsync()
        {
            await semaphoreUploadAsync.WaitAsync();

            try
            {
                if (ActivationHelper.IsDemo()) return;

                // Each unsynced attendance gets its own try block below, so one failing post does
                // not stop the rest; a failed one keeps no SyncDate.
                List<AttendanceModel> attendances = App.Database.GetAttendancesUnsync();

                foreach (AttendanceModel attendance in attendances)
                {
                    //Attendance not for Mobile
                    if (attendance.EmployeeID == 0)
                    {
                        // Records with EmployeeID 0 are stamped as synced locally without being
                        // posted.
                        attendance.SyncDate = TimeCheckHelper.DateTimeNow();
                        App.Database.UpdateAttendance(attendance);
                    }
                    else
                    {
                        //If more than two minutes, it is offline
                        if (attendance.EventDateTime < TimeCheckHelper.DateTimeNow().AddMinutes(-2))
                        {
                            // For example, an event at 09:00 posted at 09:03 is more than two
                            // minutes old and is flagged Offline before it is sent.
                            attendance.Offline = true;
                        }

                        try
                        {
                            var resultAttendance = await RestService.PostAsync(attendance, AppConfig.URIRegisterAttendanceV2);
                            if (resultAttendance.IsSuccess)
                            {
                                attendance.SyncDate = TimeCheckHelper.DateTimeNow();
                                App.Database.UpdateAttendance(attendance);
                            }
                        }
                        catch (Exception ex2)
                        {
                            Dictionary<string, string> dicExceptionAttendence = new()
                            {
                                { "Erro", ex2.Message },
                                { "EmployeeID", attendance.EmployeeID.ToString() },
                                { "BaseDate", attendance.BaseDate.ToString() },
                                { "EventDateTime", attendance.EventDateTime.ToString() },
                                { "TimeZone", $"{attendance.TimeZone}" },
                                { "ApproveStatusID", $"{attendance.ApproveStatusID}" },
                                { "WorkerReason", $"{attendance.WorkerReason}" },

                                { "Lat", $"{attendance.Latitude}" },
                                { "Lon", $"{attendance.Longitude}" },
                                { "Accur", $"{attendance.Accuracy}" }
                            };
                            MonitorHelper.TrackError(ex2, dicExceptionAttendence);
                        }
                    }
                }

                // Photos go after the records, under UploadPhotosAsync's own semaphore, so holding
                // semaphoreUploadAsync here does not block it.
                await UploadPhotosAsync();

                // Prunes synced attendances after the upload pass, with 4 as the argument.
                AttendanceHelper.DeleteSyncedAttendances(4);

                await ActivityController.UploadLogsAsync();
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
            finally
            {
                semaphoreUploadAsync?.Release();
            }
        }

        static readonly SemaphoreSlim getWebAttendancesSemaphore = new(1, 1);
        /// <summary>
        /// Replaces the local synced records for one employee and base date with the server's list
        /// for that day.
        /// </summary>
        public static async Task GetWebAttendancesAsync(int employeeID, DateTime baseDate)
        {
            // Demo mode returns before the semaphore is taken, so nothing is waited on or
            // released.
            if (ActivationHelper.IsDemo()) return;

            await getWebAttendancesSemaphore.WaitAsync();
            try
            {

                var resultWebAttendance = await RestService.GetAsync<List<AttendanceModel>>($"{AppConfig.URIListAllAttendances}/{employeeID}/{baseDate:yyyy-MM-dd}");

                // A failed or empty response returns before anything is deleted, so the local
                // records for that day stay as they were.
                if (!resultWebAttendance.IsSuccess || resultWebAttendance.Value.Count == 0) return;

                AttendanceHelper.DeleteSyncedAttendances(employeeID, baseDate);

                foreach (AttendanceModel attendance in resultWebAttendance.Value)
                {
                    attendance.EmployeeID = employeeID;
                    // EmployeeID and BaseDate are overwritten with the requested values, so each
                    // inserted row matches the key used for the deletion above.
                    attendance.BaseDate = baseDate;
                    AttendanceHelper.InsertWebAttendance(attendance);
                }
            }
            catch (HttpRequestException)
            {
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
            finally
            {
                getWebAttendancesSemaphore?.Release();
            }
        }
    }
}
