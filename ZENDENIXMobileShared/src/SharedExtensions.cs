/*
 * Small helpers for time spans, copying objects through JSON, strings and epoch times.
 */
using System;
using Newtonsoft.Json;

namespace ZENDENIX.Mobile.Shared
{
    public static class SharedExtensions
    {
        public static TimeSpan Seconds(this int n)
        {
            return TimeSpan.FromSeconds(n);
        }

        public static T DeepClone<T>(this T source)
        {
            // Copies by round-tripping through JSON with the shared settings, so only the members
            // those settings serialise are carried over.
            var json = JsonConvert.SerializeObject(source, Constants.JsonSettings);
            return JsonConvert.DeserializeObject<T>(json, Constants.JsonSettings);
        }

        public static string Capitalize(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // Only the first character changes: "hello world" becomes "Hello world".
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }

        public static string EnsureNotNull(this string s)
        {
            return s ?? "";
        }

        // Java times are milliseconds since 1970 UTC.
        public static DateTime FromEpochTime(this long milliseconds)
        {
            // For example, 0 gives the Unix epoch as a UTC DateTime, and 1000 gives one second
            // later.
            return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
        }
    }
}
