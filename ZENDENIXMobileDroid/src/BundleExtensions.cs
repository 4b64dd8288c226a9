using Android.OS;

using Newtonsoft.Json;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// Objects go into a Bundle as JSON strings; without a key, the type's full name is the key.
    /// </summary>
    public static class BundleExtensions
    {
        public static void PutObject<T>(this Bundle bundle, T value)
        {
            bundle.PutObject(typeof(T).FullName, value);
        }

        public static void PutObject<T>(this Bundle bundle, string key, T value)
        {
            bundle.PutString(key, JsonConvert.SerializeObject(value));
        }

        public static T GetObject<T>(this Bundle bundle, string key)
        {
            var json = bundle.GetString(key);
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
