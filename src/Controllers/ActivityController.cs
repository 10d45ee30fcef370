using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class ActivityController
    {
        /// <summary>
        /// Downloads the activities of the device's employees into the local table, at most once a
        /// day unless forced.
        /// </summary>
        public static async Task GetActivitiesAsync(bool force = false)
        {
            if (ActivationHelper.IsDemo()) return;

            try
            {
                if (!force && Settings.DownloadActivitiesExpiresIn >= DateTime.UtcNow)
                    return;

                var result = await RestService.GetAsync<List<ActivityModel>>(AppConfig.URIListActivities);
                if (!result.IsSuccess)
                {
                    Settings.DownloadActivitiesExpiresIn = DateTime.MinValue;
                    return;
                }

                foreach (var activity in App.Database.GetAllActivities())
                {
                    App.Database.DeleteActivity(activity);
                }
                foreach (var activity in result.Value)
                {
                    App.Database.SaveActivity(activity);
                }

                Settings.DownloadActivitiesExpiresIn = DateTime.UtcNow.AddDays(1);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens a log of the activity for the current employee, ending the one still open.
        /// </summary>
        public static async Task<ActivityLogModel> StartActivityAsync(ActivityModel activity)
        {
            var now = DateTime.Now;
            await EndActivityAsync("", now);

            var geolocation = await GeolocationHelper.GetGeolocationAsync();
            var log = new ActivityLogModel(activity.ActivityID, Settings.EmployeeID, now, geolocation.Latitude ?? 0,
                geolocation.Longitude ?? 0, geolocation.Accuracy, Guid.NewGuid().ToString())
            {
                AppVersion = FunctionsHelper.Truncate(AppConfig.AppVersionFull(), 200)
            };
            App.Database.SaveActivityLog(log);

            await UploadLogsAsync();
            return log;
        }

        /// <summary>
        /// Closes the employee's open activity log, if any; it runs on every punch.
        /// </summary>
        public static async Task EndActivityAsync(string comments, DateTime? end = null)
        {
            var log = App.Database.GetActivitylogOpen(Settings.EmployeeID);
            if (log == null) return;

            var geolocation = await GeolocationHelper.GetGeolocationAsync();
            log.EndTime = end ?? DateTime.Now;
            log.Comments = FunctionsHelper.Truncate(comments, 1000);
            log.EndLatitude = geolocation.Latitude;
            log.EndLongitude = geolocation.Longitude;
            log.EndAccuracy = geolocation.Accuracy;
            log.SyncDate = null;
            App.Database.SaveActivityLog(log);

            await UploadLogsAsync();
        }

        /// <summary>
        /// Sends every log not yet synced and marks each one the server took.
        /// </summary>
        public static async Task UploadLogsAsync()
        {
            if (ActivationHelper.IsDemo()) return;

            foreach (var log in App.Database.GetActivitylogsUnsync())
            {
                var result = await RestService.PostAsync(log, AppConfig.URIUploadActivityLog);
                if (result.IsSuccess)
                {
                    log.SyncDate = DateTime.Now;
                    App.Database.SaveActivityLog(log);
                }
            }
        }
    }
}
