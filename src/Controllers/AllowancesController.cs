/*
 * Allowance data from the server. GetAllowanceTypesAsync caches the types in the local database at
 * most once a day. The other three methods call the server directly on each use: they list one
 * day's requests, post a new request with an attached file, and delete a request by its ID.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class AllowancesController
    {
        /// <summary>
        /// Downloads the company's allowance types into the local table, at most once a day unless
        /// refresh is set.
        /// </summary>
        public static async Task GetAllowanceTypesAsync(bool refresh = false)
        {
            // In demo mode the server is never contacted and the local table stays as it is.
            if (ActivationHelper.IsDemo()) return;

            try
            {
                // Skipped while the expiry is still later than now, unless refresh is set.
                if (!refresh && Settings.DownloadAllowancesExpiresIn >= DateTime.UtcNow)
                    return;

                var result = await RestService.GetAsync<List<AllowanceTypeModel>>(AppConfig.URIGetAllowanceTypes);
                if (!result.IsSuccess)
                {
                    // A failed download sets the expiry to the earliest date, so the next call
                    // tries again.
                    Settings.DownloadAllowancesExpiresIn = DateTime.MinValue;
                    return;
                }

                // The whole list is handed to the database in one call, and the expiry advances a
                // day only after it.
                App.Database.SaveAllowanceType(result.Value);
                Settings.DownloadAllowancesExpiresIn = DateTime.UtcNow.AddDays(1);
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
        }

        /// <summary>
        /// The employee's allowance requests for one day, each with its status name.
        /// </summary>
        public static async Task<List<AllowanceRequestModel>> GetEmployeeAllowances(int employeeID, DateTime baseDate)
        {
            // Only the date part of baseDate is sent, formatted year-month-day, so the time of day
            // has no effect.
            var result = await RestService.GetAsync<List<AllowanceRequestModel>>($"{AppConfig.URIGetAllowances}?employeeID={employeeID}&baseDate={baseDate:yyyy-MM-dd}");

            // A failed call yields an empty list, so callers cannot tell a failure from a day with
            // no requests.
            return result.IsSuccess ? FunctionsHelper.SetApproveStatusName(result.Value) : [];
        }

        public static async Task<ResultService> AddAllowanceRequest(AllowanceRequestModel allowanceRequest, string filePath, string contentType)
        {
            // The request, file path and content type go to RestService together, and its result
            // is returned unchanged.
            return await RestService.PostFileAsync(allowanceRequest, AppConfig.URIAddAllowanceRequest, filePath, contentType);
        }

        public static async Task<ResultService> DeleteAllowanceRequest(AllowanceRequestModel allowanceRequest)
        {
            // The request's ID is appended to the delete URI as a path segment.
            return await RestService.DeleteAsync($"{AppConfig.URIDeleteAllowanceRequest}/{allowanceRequest.AllowanceRequestID}");
        }
    }
}
