/*
 * Initialize must run once, after ServiceLocator is set up, to load the four stored entries into
 * the static properties; the other methods change a property and write it back under the same key.
 * Settings are kept as a JObject and rebuilt as SettingsType at run time, so a platform can
 * substitute a UserSettings subclass before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    // The sign-in (token, profile, device state) and the user's client settings, kept in the settings service.
    public static class AuthContext
    {
        const string TOKEN_KEY = "auth-access-token";
        const string PROFILE_KEY = "auth-profile";
        const string DEVICE_NOT_LINKED_KEY = "auth-device-not-linked";
        const string SETTINGS_KEY = "auth-settings";

        static readonly JsonSerializer serializer = JsonSerializer.Create(Constants.JsonSettings);

        /// <summary>
        /// Must be UserSettings or a subclass with a parameterless constructor, or the creation or
        /// cast in Initialize fails.
        /// </summary>
        public static Type SettingsType { get; set; } = typeof(UserSettings);

        public static AccessTokenModel AccessToken { get; private set; }

        public static UserProfileViewModel Profile { get; set; }

        public static UserSettings Settings { get; private set; }

        public static bool IsDeviceNotLinked { get; private set; }

        /// <summary>
        /// Agent when no profile is loaded.
        /// </summary>
        public static PropertyMode PropertyMode => Profile?.PreferredPropertyMode ?? PropertyMode.Agent;

        /// <summary>
        /// True with no token, and from the Expiration instant on; Expiration is compared with
        /// UtcNow, so it must be stored in UTC.
        /// </summary>
        public static bool IsAccessTokenExpired => AccessToken == null || AccessToken.Expiration <= DateTime.UtcNow;

        static ISettingsService Store => ServiceLocator.Get<ISettingsService>();

        public static void Initialize()
        {
            AccessToken = Store.Get<AccessTokenModel>(TOKEN_KEY, () => null);
            Profile = Store.Get<UserProfileViewModel>(PROFILE_KEY, () => null);
            IsDeviceNotLinked = Store.Get(DEVICE_NOT_LINKED_KEY, () => false);
            // With nothing stored, a fresh SettingsType instance with its own defaults is used
            // instead.
            var settings = Store.Get<JObject>(SETTINGS_KEY, () => null);
            Settings = (UserSettings)(settings?.ToObject(SettingsType, serializer) ?? Activator.CreateInstance(SettingsType));
        }

        // A new sign-in. settings: name → JSON value, applied over the client settings.
        public static void SignIn(AccessTokenModel accessToken, UserProfileViewModel profile, bool isDeviceNotLinked, Dictionary<string, string> settings = null)
        {
            AccessToken = accessToken;
            Profile = profile;
            IsDeviceNotLinked = isDeviceNotLinked;
            Store.Save(TOKEN_KEY, accessToken);
            Store.Save(PROFILE_KEY, profile);
            Store.Save(DEVICE_NOT_LINKED_KEY, isDeviceNotLinked);

            if (settings != null && settings.Count > 0)
            {
                // Each value must be JSON text, so strings arrive quoted; one bad value throws
                // before Populate runs, after the sign-in itself has already been saved. Populate
                // overwrites only the named properties.
                var values = new JObject(settings.Select(s => new JProperty(s.Key, JToken.Parse(s.Value))));
                using (var reader = values.CreateReader())
                {
                    serializer.Populate(reader, Settings);
                }
            }
            // Runs even without incoming values, so each sign-in rewrites the stored settings.
            SaveSettings();
        }

        public static void SetDeviceNotLinked(bool isDeviceNotLinked)
        {
            IsDeviceNotLinked = isDeviceNotLinked;
            Store.Save(DEVICE_NOT_LINKED_KEY, isDeviceNotLinked);
        }

        // Signs out locally. persist: also forget the stored sign-in.
        public static void Clear(bool persist)
        {
            // Settings are left as they are, in memory and in the store.
            AccessToken = null;
            Profile = null;
            IsDeviceNotLinked = false;

            if (persist)
            {
                Store.Save<AccessTokenModel>(TOKEN_KEY, null);
                Store.Save<UserProfileViewModel>(PROFILE_KEY, null);
                Store.Save(DEVICE_NOT_LINKED_KEY, false);
            }
        }

        public static async Task SaveProfileAsync(UserProfileViewModel profile)
        {
            var saved = await DataSdk.Users.SaveProfileAsync(profile);
            // A null reply keeps the profile that was sent, and that is what gets stored.
            Profile = saved ?? profile;
            Store.Save(PROFILE_KEY, Profile);
        }

        public static void SaveSettings()
        {
            Store.Save<object>(SETTINGS_KEY, Settings);
        }
    }
}
