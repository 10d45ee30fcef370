/*
 * Reads an employee's comp-time summary and comp-time events from the server through a cache entry
 * per employee. Each method accepts clearCache, which drops the entry and returns an empty result,
 * and refreshCache, which forces a fetch. A failed request falls back to the cached value, and an
 * exception returns an empty result.
 */
using Sentry;
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class CompTimeController
    {
        public static async Task<CompTimeModel> GetCompTime(int employeeID, bool refreshCache = false, bool clearCache = false)
        {
            // The key holds only the method name; the employee is kept apart by the employeeID
            // passed next to it on each cache call.
            string key = $"{nameof(GetCompTime)}";

            try
            {
                if (clearCache)
                {
                    CacheHelper.ClearCache(key, employeeID);
                    // Clearing wins over every other flag and returns HasCompTime false without
                    // contacting the server.
                    return new CompTimeModel { HasCompTime = false };
                }

                CompTimeModel? compTimeCached = CacheHelper.GetCache<CompTimeModel>(key, employeeID);

                // A missing entry reads as HasCompTime false, so callers never receive null.
                if (!CacheHelper.IsExpired(key, employeeID) && !refreshCache) return compTimeCached ?? new CompTimeModel { HasCompTime = false };

                var resultCompTime = await RestService.GetAsync<CompTimeModel>($"{AppConfig.URICompTime}/{employeeID}");
                if (resultCompTime.IsSuccess)
                {
                    CacheHelper.SaveCache(resultCompTime.Value, key, employeeID, 12);
                    return resultCompTime.Value;
                }

                return compTimeCached ?? new CompTimeModel { HasCompTime = false };
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return new CompTimeModel { HasCompTime = false };
            }
        }

        public static async Task<List<CompTimeEventModel>> GetCompTimeEvents(int employeeID, DateTime startDate, bool refreshCache = false, bool clearCache = false)
        {
            // The start date is part of the key, so each start date caches its own list for the
            // same employee.
            string key = $"{nameof(GetCompTimeEvents)}{startDate:yyyy-MM-dd}";

            try
            {
                if (clearCache)
                {
                    CacheHelper.ClearCache(key, employeeID);
                    return [];
                }

                List<CompTimeEventModel>? compTimeEventsCached = CacheHelper.GetCache<List<CompTimeEventModel>>(key, employeeID);

                if (!CacheHelper.IsExpired(key, employeeID) && !refreshCache) return compTimeEventsCached ?? [];

                ResultService<List<CompTimeEventModel>> resultCompTimeEvent = await RestService.GetAsync<List<CompTimeEventModel>>($"{AppConfig.URICompTimeEvents}?employeeID={employeeID}&startdate={startDate:yyyy-MM-dd}");

                if (resultCompTimeEvent.IsSuccess)
                {
                    // Newest BaseDate first, the reverse of the order used for attendances.
                    compTimeEventsCached = [.. resultCompTimeEvent.Value.OrderByDescending(tc => tc.BaseDate)];
                    CacheHelper.SaveCache(compTimeEventsCached, key, employeeID, 12);
                    return compTimeEventsCached;
                }

                return compTimeEventsCached ?? [];
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return [];
            }
        }
    }
}
