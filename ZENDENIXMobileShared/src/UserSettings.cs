using System;

namespace ZENDENIX.Mobile.Shared
{
    // The signed-in user's client settings (AuthContext.Settings); the app may derive its own type (AuthContext.SettingsType).
    public class UserSettings
    {
        public const int DefaultSearchRadiusInMiles = 1;

        // UTC
        public DateTime? LastSessionLogDate { get; set; }

        public string ApiEnvironment { get; set; } = "Default";

        public int SearchRadiusInMiles { get; set; } = DefaultSearchRadiusInMiles;

        public virtual bool HasDefaultValues()
        {
            return SearchRadiusInMiles == DefaultSearchRadiusInMiles;
        }

        public void SaveClientSettings()
        {
            AuthContext.SaveSettings();
        }
    }
}
