using System;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Caching
{
    /// <summary>
    /// Process-wide key/value store with per-entry expiry; nothing is evicted automatically,
    /// expired entries stay until overwritten or cleared.
    /// </summary>
    public static class Cache
    {
        class CachedObject
        {
            public string key;
            public object value;
            public DateTime expiration;
        }

        static Dictionary<string, CachedObject> cache = new Dictionary<string, CachedObject>();

        /// <summary>Tries to load an object from the cache.</summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <param name="key">Cache key.</param>
        /// <param name="value">Loaded object.</param>
        /// <returns>Returns valid, expired or doesn't exist, based on the state of the cache.</returns>
        public static CacheState TryGetObject<T>(string key, out T value)
        {
            // Value is default for both missing and expired keys, so callers must check the
            // returned state.
            value = default(T);
            CachedObject cachedObject;
            if (cache.TryGetValue(key, out cachedObject))
            {
                // Uses local time; a clock change can expire or extend entries.
                if (DateTime.Now < cachedObject.expiration)
                {
                    // Throws InvalidCastException if the stored object is not a T.
                    value = (T)cachedObject.value;
                    return CacheState.Valid;
                }
                return CacheState.Expired;
            }
            else
                return CacheState.DoesNoExist;
        }

        /// <summary>Gets an object if it exist, otherwise returns null.</summary>
        /// <typeparam name="T"> The type of of the object.</typeparam>
        /// <param name="key">Cache key.</param>
        /// <returns>Object.</returns>
        public static T GetObject<T>(string key)
        {
            // Ignores expiry, so stale values are returned too.
            CachedObject cachedObject;
            if (cache.TryGetValue(key, out cachedObject))
            {
                return (T)cachedObject.value;
            }
            return default(T);
        }

        /// <summary>Sets a new value in the cache.</summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">Object value.</param>
        /// <param name="expiration">Cache expiration time.</param>
        public static void SetObject(string key, object value, TimeSpan expiration)
        {
            cache[key] = new CachedObject
            {
                key            = key,
                value          = value,
                expiration     = expiration == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.Now + expiration
            };
        }

        /// <summary>Clears the cache for the given key.</summary>
        /// <param name="key">Cache key.</param>
        public static void ClearCache(string key)
        {
            if (cache.ContainsKey(key))
            {
                // Removing a missing key is a no-op, so the check only guards intent.
                cache.Remove(key);
            }
        }

        /// <summary>Stores a string in the local cache.</summary>
        /// <param name="key">Cache key.</param>
        /// <param name="value">String value.</param>
        /// <param name="expiration">Cache expiration time.</param>
        public static void SetString(string key, string value, TimeSpan expiration)
        {
            SetObject(key, value, expiration);
        }

        /// <summary>Gets the string with the given key from the local cache, or null.</summary>
        /// <param name="key">Cache key.</param>
        /// <returns>String or null.</returns>
        public static string GetString(string key)
        {
            string value;
            // Returns null for missing, expired, or a stored null string alike.
            if (TryGetObject<string>(key, out value) == CacheState.Valid)
            {
                return value;
            }
            return null;
        }
    }
}
