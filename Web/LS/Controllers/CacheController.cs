using System;
using System.Web;
using System.Web.Caching;
using LS.Enums;

namespace LS.Controllers
{
    /// <summary>
    /// What the whole site shares, read from the database at most every ten minutes.
    /// </summary>
    public static class CacheController
    {
        public static object GetFromCache(CacheItem item)
        {
            var key = "LS.CacheItem." + item;
            var value = HttpRuntime.Cache[key];
            if (value == null)
            {
                value = new License(ConfigManager.Setting("license").Value);
                HttpRuntime.Cache.Insert(key, value, null, DateTime.UtcNow.AddMinutes(10), Cache.NoSlidingExpiration);
            }

            return value;
        }

        /// <summary>
        /// Drops what the cache keeps of the item, so that the next read takes it from the database.
        /// </summary>
        public static void Remove(CacheItem item)
        {
            HttpRuntime.Cache.Remove("LS.CacheItem." + item);
        }
    }
}
