using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Process-wide in-memory cache of server replies, in named caches of keyed items.
    /// </summary>
    public class CacheManager
    {
        private static readonly CacheManager instance = new CacheManager();

        private readonly ConcurrentDictionary<string, Entry> entries = new ConcurrentDictionary<string, Entry>();

        public static CacheManager getInstance() => instance;

        /// <summary>
        /// The cached item, or null when it is absent, expired, or older than lastUpdatedDate
        /// (when that is given and is a date).
        /// </summary>
        public CacheItem getCacheItem(string cacheName, string key, string lastUpdatedDate)
        {
            var fullKey = cacheName + "|" + key;
            if (!entries.TryGetValue(fullKey, out var entry))
                return null;
            var now = DateTime.UtcNow;
            if (now >= entry.ExpiresAt
                || (!string.IsNullOrEmpty(lastUpdatedDate)
                    && DateTime.TryParse(lastUpdatedDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var updated)
                    && updated > entry.SavedAt))
            {
                entries.TryRemove(fullKey, out _);
                return null;
            }
            if (entry.Policy.Sliding)
                entry.ExpiresAt = now + entry.Policy.Expiry;
            return entry.Item;
        }

        public void saveCacheItem(string cacheName, string key, CacheItem item, CachePolicy policy)
        {
            var now = DateTime.UtcNow;
            entries[cacheName + "|" + key] = new Entry { Item = item, Policy = policy, SavedAt = now, ExpiresAt = now + policy.Expiry };
        }

        private class Entry
        {
            public CacheItem Item;
            public CachePolicy Policy;
            public DateTime SavedAt;
            public DateTime ExpiresAt;
        }

        public class CacheItem
        {
            public CacheItem(string value)
            {
                Value = value;
            }

            public string Value { get; }
        }

        /// <summary>
        /// Expiry after saving; with sliding, each hit restarts it.
        /// </summary>
        public class CachePolicy
        {
            public CachePolicy(TimeSpan expiry, bool sliding)
            {
                Expiry = expiry;
                Sliding = sliding;
            }

            public TimeSpan Expiry { get; }

            public bool Sliding { get; }
        }
    }
}
