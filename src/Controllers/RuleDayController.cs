/*
 * Fetches an employee's rule days from the server through a per-employee cache with 24 as the
 * lifetime argument. clearCache drops the entry, refreshCache forces a fetch, and a failed fetch
 * falls back to the cached list.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class RuleDayController
    {
        public static async Task<List<RuleDayModel>> GetRuleDaysAsync(int employeeID, bool refreshCache = false, bool clearCache = false)
        {
            string key = $"{nameof(GetRuleDaysAsync)}";

            try
            {
                if (clearCache)
                {
                    CacheHelper.ClearCache(key, employeeID);
                    return [];
                }

                List<RuleDayModel>? rulesCache = CacheHelper.GetCache<List<RuleDayModel>>(key, employeeID);

                if (!CacheHelper.IsExpired(key, employeeID) && !refreshCache) return rulesCache ?? [];

                // The server is always asked for 7 days; callers cannot change this.
                int days = 7;
                ResultService<List<RuleDayModel>> rulesResult = await RestService.GetAsync<List<RuleDayModel>>($"{AppConfig.URIGetRuleDays}?employeeID={employeeID}&days={days}");

                if (rulesResult.IsSuccess)
                {
                    CacheHelper.SaveCache(rulesResult.Value, key, employeeID, 24);
                    return rulesResult.Value;
                }

                return rulesCache ?? [];
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return [];
            }
        }
    }
}
