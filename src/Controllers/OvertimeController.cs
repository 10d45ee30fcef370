/*
 * Creates overtime requests and caches the employee's most recent overtime. PostAsync refreshes
 * that cache after each post, whether or not the post succeeded. Unlike the other cached reads, a
 * failed fetch clears the entry instead of returning the old one.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class OvertimeController
    {
        public static async Task<ResultService> PostAsync(OvertimeRequisitionModel overtime)
        {
            var result = await RestService.PostAsync(overtime, AppConfig.URICreateOvertimeRequisition);

            // Uses the employee in Settings, not any ID carried by the request, and forces a
            // refetch.
            await GetLastOvertime(Settings.EmployeeID, true);

            return result;
        }

        public static async Task<LastOvertimeModel> GetLastOvertime(int employeeID, bool refreshCache = false, bool clearCache = false)
        {
            // Demo mode returns an empty model before the cache is read or cleared.
            if (ActivationHelper.IsDemo())
                return new LastOvertimeModel();

            string key = $"{nameof(GetLastOvertime)}";

            try
            {
                // The cache is keyed by Settings.EmployeeID, while the fetch below uses the
                // employeeID argument.
                LastOvertimeModel? lastOverTime = CacheHelper.GetCache<LastOvertimeModel>(key, Settings.EmployeeID);

                if (clearCache)
                {
                    CacheHelper.ClearCache(key, Settings.EmployeeID);
                    return new LastOvertimeModel();
                }

                // A null cached value forces a fetch even when the entry has not expired.
                if (!CacheHelper.IsExpired(key, Settings.EmployeeID) && !refreshCache && lastOverTime is not null)
                    return lastOverTime;

                var resultLastOvertime = await RestService.GetAsync<LastOvertimeModel>($"{AppConfig.URIOverTimeGetLastOvertime}/{employeeID}");

                if (resultLastOvertime.IsSuccess)
                {
                    int expiresInHours = 24;
                    // An overtime without a BaseDate is kept for 4 hours instead of 24, so it is
                    // checked again sooner.
                    if (!resultLastOvertime.Value.BaseDate.HasValue)
                        expiresInHours = 4;

                    CacheHelper.SaveCache(resultLastOvertime.Value, key, Settings.EmployeeID, expiresInHours);
                    return resultLastOvertime.Value;
                }
                else
                {
                    // The stale entry is dropped, so the next call fetches again rather than
                    // reusing old data.
                    CacheHelper.ClearCache(key, Settings.EmployeeID);
                    return new LastOvertimeModel();
                }

            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, new()
                {
                    { nameof(Settings.CompanyID), Settings.CompanyID.ToString() },
                    { nameof(Settings.EmployeeID), Settings.EmployeeID.ToString() }
                });
                return new LastOvertimeModel();
            }
        }
    }
}
