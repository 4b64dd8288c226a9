/*
 * Key-value cache for JSON-serialisable values, stored as a dictionary of JSON tokens under a
 * single settings key. Every call reads the whole dictionary from settings, and Set writes it all
 * back. One lock covers these calls, so concurrent Sets on this instance don't lose each other's
 * entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZENDENIX.Mobile.Shared
{
    // Kept under one key of the settings service, so it survives restarts.
    public class CacheService : ICacheService
    {
        const string CACHE_KEY = "cache";
        readonly object sync = new object();
        readonly ISettingsService settings;
        readonly JsonSerializer serializer = JsonSerializer.Create(Constants.JsonSettings);

        public CacheService(ISettingsService settings)
        {
            this.settings = settings;
        }

        public bool TryGet<T>(string key, out T value)
        {
            lock (sync)
            {
                var entries = settings.Get(CACHE_KEY, () => new Dictionary<string, JToken>());
                if (entries.TryGetValue(key, out var token) && token != null)
                {
                    // If the stored JSON doesn't fit T, ToObject throws rather than returning
                    // false.
                    value = token.ToObject<T>(serializer);
                    return true;
                }
                value = default;
                return false;
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (sync)
            {
                var entries = settings.Get(CACHE_KEY, () => new Dictionary<string, JToken>());
                entries[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
                settings.Save(CACHE_KEY, entries);
            }
        }

        public void Clear()
        {
            lock (sync)
            {
                // Replaces the whole dictionary, dropping every key at once.
                settings.Save(CACHE_KEY, new Dictionary<string, JToken>());
            }
        }
    }
}
