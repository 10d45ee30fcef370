/*
 * Fetches the locale list from the server, caching one entry for all employees, since no employee
 * ID is passed, with 24 as the lifetime argument. clearCache drops the entry, refreshCache forces
 * a fetch, and a failed fetch returns the previous cached list.
 */
using MiriRo.Services;
using MiriRo.Helpers;
using MiriRo.Models;

namespace MiriRo.Controllers
{
    public static class LocaleController
    {
        public static async Task<List<LocaleModel>> GetLocales(bool refreshCache = false, bool clearCache = false)
        {
            string key = $"{nameof(GetLocales)}";

            try
            {
                if (clearCache)
                {
                    CacheHelper.ClearCache(key);
                    return [];
                }

                List<LocaleModel>? localesCached = CacheHelper.GetCache<List<LocaleModel>>(key);

                if (!CacheHelper.IsExpired(key) && !refreshCache) return localesCached ?? [];

                var resultLocales = await RestService.GetAsync<List<LocaleModel>>(AppConfig.URILocales);
                if (resultLocales.IsSuccess)
                {
                    CacheHelper.SaveCache(resultLocales.Value, key, null, 24);
                    return resultLocales.Value;
                }
                return localesCached ?? [];
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
                return [];
            }
        }
    }
}
