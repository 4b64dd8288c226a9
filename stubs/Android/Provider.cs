// Stand-in for Mono.Android: Android.Provider (Settings.System/Global/Secure answer from the device's dictionaries; MediaStore and contacts constants).
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Host;

namespace Android.Provider;

public static partial class Settings
{
    public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

    static int GetInt(Dictionary<string, string> values, string name, int def) =>
        values.TryGetValue(name, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : def;

    public static partial class System
    {
        public const string AccelerometerRotation = "accelerometer_rotation";
        /// <summary>
        /// The resolver argument is ignored in this stub, while Android reads the setting through
        /// it. Here the value comes from the device's dictionary, with the default for a missing or
        /// unparsable entry.
        /// </summary>
        public static int GetInt(ContentResolver cr, string name, int def) => Settings.GetInt(Device.SystemSettings, name, def);
    }

    public static partial class Global
    {
        public const string AirplaneModeOn = "airplane_mode_on";

        public static int GetInt(ContentResolver cr, string name, int def) =>
            name == AirplaneModeOn && !Device.GlobalSettings.ContainsKey(name) ? (Device.AirplaneMode ? 1 : 0) : Settings.GetInt(Device.GlobalSettings, name, def);
    }

    public static partial class Secure
    {
        public const string AndroidId = "android_id";

        public static string GetString(ContentResolver cr, string name) =>
            Device.SecureSettings.TryGetValue(name, out var v) ? v : name == AndroidId ? Device.AndroidId : null;
    }
}

public static partial class MediaStore
{
    public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
    public const string ExtraOutput = "output";
}
