/*
 * Holds the shared JSON serializer settings and the API base URL, which Initialize takes from the
 * ZENDENIX_API_URL environment variable, or from the default when that is unset or blank.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZENDENIX.Mobile.Shared
{
    public static class Constants
    {
        public const string DefaultApiBaseUrl = "http://127.0.0.1:5080/";

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            Converters = { new StringEnumConverter() }
        };

        public static string ApiBaseUrl { get; private set; } = DefaultApiBaseUrl;

        public static void Initialize(bool isAndroid)
        {
            var url = Environment.GetEnvironmentVariable("ZENDENIX_API_URL");
            if (string.IsNullOrWhiteSpace(url))
            {
                url = DefaultApiBaseUrl;
            }

            // Adds a trailing slash when missing, so a value ending in /v1 is stored as /v1/.
            ApiBaseUrl = url.EndsWith("/") ? url : url + "/";
        }
    }
}
