// Stand-in for Mono.Android: Android.OS (Bundle as a dictionary, Build values from the device, Handler/Looper run at once under the UI lock).
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.Runtime;

namespace Android.OS;

public partial interface IParcelable : IJavaObject { }

public partial class Bundle : Java.Lang.Object, IParcelable
{
    internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public Bundle() { }

    public Bundle(Bundle other)
    {
        if (other != null) foreach (var pair in other.values) this.values[pair.Key] = pair.Value;
    }

    public bool IsEmpty => this.values.Count == 0;
    public bool ContainsKey(string key) => key != null && this.values.ContainsKey(key);
    internal object GetRaw(string key) => this.values.TryGetValue(key, out var v) ? v : null;
    internal void PutRaw(string key, object value) => this.values[key] = value;
    /// <summary>
    /// A null key throws ArgumentNullException from the dictionary in this stub, unlike Android's
    /// Bundle, which accepts a null key.
    /// </summary>
    public void PutString(string key, string value) => this.values[key] = value;
    public string GetString(string key) => key != null && this.values.TryGetValue(key, out var v) ? v as string : null;
    public override string ToString() => "Bundle[" + string.Join(", ", this.values.Select(p => p.Key + "=" + p.Value)) + "]";
}

public enum BuildVersionCodes { Lollipop = 21 }

public static partial class Build
{
    public static string Manufacturer => global::Android.Host.Device.Manufacturer;
    public static string Model => global::Android.Host.Device.Model;
    /// <summary>
    /// Product repeats the device model in this stub, while Android reports a separate product
    /// name.
    /// </summary>
    public static string Product => global::Android.Host.Device.Model;

    public static partial class VERSION
    {
        public static BuildVersionCodes SdkInt => (BuildVersionCodes)global::Android.Host.Device.SdkInt;
        public static string Release => global::Android.Host.Device.OsRelease;
    }
}

public partial class PowerManager : Java.Lang.Object
{
    public bool IsPowerSaveMode => Device.PowerSaving;
}

public static partial class Environment
{
    public static string DirectoryPictures = "Pictures";
    public static string DirectoryDcim = "DCIM";
    public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Device.Dir(System.IO.Path.Combine("external", type ?? string.Empty));
}
