/*
 * Wraps MonkeyCache's file-based Barrel and scopes keys per employee by appending the ID, so key
 * "rules" with employee 12 becomes "rules12". Read errors never propagate.
 */
using System;
using MonkeyCache.FileStore;

namespace MiriRo.Helpers
{
    public static class CacheHelper
    {
        /// <summary>
        /// Any error reading the barrel counts as expired, so callers fetch fresh data.
        /// </summary>
        public static bool IsExpired(string key, int? employeeID = null)
        {
            try
            {
                return Barrel.Current.IsExpired(GetKey(key, employeeID));
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Any error returns default(TResult).
        /// </summary>
        public static TResult GetCache<TResult>(string key, int? employeeID = null)
        {
            try
            {
                return Barrel.Current.Get<TResult>(GetKey(key, employeeID));
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// Null data is ignored and nothing is cached; entries expire after one hour by default.
        /// </summary>
        public static void SaveCache<T>(T data, string key, int? employeeID = null, int expirationHours = 1)
        {
            if (data == null)
                return;

            Barrel.Current.Add(
                GetKey(key, employeeID),
                data,
                TimeSpan.FromHours(expirationHours)); // Tempo de cache na maquina
        }

        public static void ClearCache(string key, int? employeeID = null)
        {
            Barrel.Current.Empty(GetKey(key, employeeID));
        }

        private static string GetKey(string key, int? employeeID = null)
        {
            if (employeeID != null)
            {
                key = key + employeeID;
            }
            return key;
        }
    }
}
