/*
 * Persistent key-value settings. The JSON file is read once into memory at construction, Get reads
 * from that copy, and every Save rewrites the whole file. One lock covers both, so saves from
 * different threads on this instance don't interleave their writes.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZENDENIX.Mobile.Shared
{
    // Values by key, kept as one JSON file in the given folder.
    public class SettingsService : ISettingsService
    {
        readonly object sync = new object();
        readonly string path;
        readonly JsonSerializer serializer = JsonSerializer.Create(Constants.JsonSettings);
        JObject values;

        public SettingsService(string folder)
        {
            Directory.CreateDirectory(folder);
            this.path = Path.Combine(folder, "settings.json");
            // A file that isn't valid JSON makes JObject.Parse throw, so construction fails.
            this.values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public T Get<T>(string key, Func<T> defaultValue)
        {
            lock (sync)
            {
                var token = values[key];
                // A missing key and a stored JSON null both give the default, and the default is
                // not saved.
                if (token == null || token.Type == JTokenType.Null)
                {
                    return defaultValue();
                }
                return token.ToObject<T>(serializer);
            }
        }

        public void Save<T>(string key, T value)
        {
            lock (sync)
            {
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
                File.WriteAllText(path, values.ToString(Formatting.Indented));
            }
        }
    }
}
