/*
 * Fetches an employee's time cards, their items and wage items from a REST service, keeping each
 * result in a per-employee cache through CacheHelper. The three fetch methods share one pattern.
 * They read the cached list and return it while the entry is unexpired and no refresh is asked.
 * Otherwise they call the service, sort and save a successful reply, and fall back to the cached
 * list or an empty one. Signing posts to the service and then clears the year cache, so the next
 * read loads fresh statuses.
 */
using Sentry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriRo.Helpers;
using MiriRo.Models;
using MiriRo.Services;

namespace MiriRo.Controllers
{
    public static class TimecardController
    {
        public static async Task<List<TimeCardModel>> GetYearTimeCard(bool refreshCache = false, bool clearCache = false)
        {
            string key = "GetYearTimeCard";
            try
            {
                // clearCache wins over refreshCache: it only deletes the entry and returns an
                // empty list, with no service call.
                if (clearCache)
                {
                    CacheHelper.ClearCache(key, Settings.EmployeeID);
                    return new List<TimeCardModel>();
                }

                // The cached list is read before the expiry check so it is still at hand if the
                // service call fails.
                var timeCardsCached = CacheHelper.GetCache<List<TimeCardModel>>(key, Settings.EmployeeID);

                if (!CacheHelper.IsExpired(key, Settings.EmployeeID) && !refreshCache)
                {
                    return timeCardsCached ?? new List<TimeCardModel>();
                }

                // Carregar todos os registros disponíveis (último ano)
                DateTime todayDate = DateTime.Now.Date;
                // The window runs one year back from today, both ends sent as yyyy-MM-dd with the
                // time of day dropped by Date.
                DateTime fromDate = todayDate.AddYears(-1);

                var resultWeb = await RestService.GetAsync<List<TimeCardModel>>(
                    $"{AppConfig.URITimeCards}?employeeID={Settings.EmployeeID}" +
                    $"&fromdate={fromDate:yyyy-MM-dd}&todate={todayDate:yyyy-MM-dd}");

                if (resultWeb.IsSuccess)
                {
                    // Ordenar do mais recente para o mais antigo (decrescente por data)
                    timeCardsCached = resultWeb.Value.OrderByDescending(tc => tc.FromDate).ToList();
                    CacheHelper.SaveCache(timeCardsCached, key, Settings.EmployeeID);
                    return timeCardsCached;
                }

                // A failed reply falls back to the cached list even when it has expired, or to an
                // empty list if nothing was cached.
                return timeCardsCached ?? new List<TimeCardModel>();
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into an empty list, so callers see failure
                // the same as no data.
                MonitorHelper.TrackError(ex, null, SentryLevel.Error);
                return new List<TimeCardModel>();
            }
        }

        public static async Task<List<TimeCardItemModel>> GetTimeCardItems(int payrollAttendanceID, bool refreshCache = false)
        {
            // The attendance ID is part of the key, so each time card's items are cached apart for
            // the current employee.
            string key = "GetTimeCardItems" + payrollAttendanceID;
            try
            {
                var timeCardItemsCache = CacheHelper.GetCache<List<TimeCardItemModel>>(key, Settings.EmployeeID);

                if (!CacheHelper.IsExpired(key, Settings.EmployeeID) && !refreshCache)
                {
                    return timeCardItemsCache ?? new List<TimeCardItemModel>();
                }

                var resultWeb = await RestService.GetAsync<List<TimeCardItemModel>>(
                    $"{AppConfig.URITimeCardItems}?payrollAttendanceID={payrollAttendanceID}");

                if (resultWeb.IsSuccess)
                {
                    // Items are sorted oldest first by BaseDate, the reverse of the year list's
                    // order.
                    timeCardItemsCache = resultWeb.Value.OrderBy(tc => tc.BaseDate).ToList();
                    CacheHelper.SaveCache(timeCardItemsCache, key, Settings.EmployeeID);
                    return timeCardItemsCache;
                }

                return timeCardItemsCache ?? new List<TimeCardItemModel>();
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, null, SentryLevel.Error);
                return new List<TimeCardItemModel>();
            }
        }

        public static async Task<List<TimeCardWageItemModel>> GetWageItems(int employeeID, DateTime fromDate, DateTime toDate, bool refreshCache = false)
        {
            // The key holds both dates in the culture's default ToString format, while the URL
            // uses yyyy-MM-dd; the cache is scoped by Settings.EmployeeID, not by the employeeID
            // argument.
            string key = "GetWageItems" + employeeID + fromDate.ToString() + toDate.ToString();
            try
            {
                var wageItemsCache = CacheHelper.GetCache<List<TimeCardWageItemModel>>(key, Settings.EmployeeID);

                if (!CacheHelper.IsExpired(key, Settings.EmployeeID) && !refreshCache)
                {
                    return wageItemsCache ?? new List<TimeCardWageItemModel>();
                }

                var resultWeb = await RestService.GetAsync<List<TimeCardWageItemModel>>(
                    $"{AppConfig.URIWageItens}?employeeID={employeeID}&fromdate={fromDate:yyyy-MM-dd}&todate={toDate:yyyy-MM-dd}");

                if (resultWeb.IsSuccess)
                {
                    wageItemsCache = resultWeb.Value.OrderBy(tc => tc.BaseDate).ToList();
                    CacheHelper.SaveCache(wageItemsCache, key, Settings.EmployeeID);
                    return wageItemsCache;
                }

                return wageItemsCache ?? new List<TimeCardWageItemModel>();
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, null, SentryLevel.Error);
                return new List<TimeCardWageItemModel>();
            }
        }

        public static async Task<TimeCardModel> GetPendingSign()
        {
            try
            {
                var timeCards = await GetYearTimeCard();

                if (timeCards != null)
                {
                    // The year list is sorted newest first, so Find gives the most recent pending
                    // card, or null when none is pending.
                    return timeCards.Find(w => w.EmployeeSignatureStatusID == (int)Enum.EmployeeSignatureStatus.Pending);
                }

                return null;
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex, null, SentryLevel.Error);
                return null;
            }
        }

        public static async Task<ResultService> PostSignTimeCard(SignTimeCardModel signTime)
        {
            var result = await RestService.PostAsync<SignTimeCardModel>(signTime, AppConfig.URISignTimeCard);
            // The clear runs whatever the post result, so the next year read goes to the service.
            await GetYearTimeCard(false, true);
            return result;
        }
    }
}
