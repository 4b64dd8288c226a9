// Stand-in for Mono.Android: Android.OS (Bundle as a dictionary, Build values from the device, Handler/Looper run at once under the UI lock).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.Runtime;

namespace Android.OS
{
    public partial interface IParcelable : IJavaObject
    {
    }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                foreach (var pair in other.values)
                {
                    this.values[pair.Key] = pair.Value;
                }
            }
        }

        public bool IsEmpty => this.values.Count == 0;

        public int Size() => this.values.Count;

        public ICollection<string> KeySet() => this.values.Keys.ToList();

        public bool ContainsKey(string key) => key != null && this.values.ContainsKey(key);

        public void Remove(string key) => this.values.Remove(key);

        public void Clear() => this.values.Clear();

        public Java.Lang.Object Get(string key) => this.values.TryGetValue(key, out var v) ? Wrap(v) : null;

        internal object GetRaw(string key) => this.values.TryGetValue(key, out var v) ? v : null;

        internal void PutRaw(string key, object value) => this.values[key] = value;

        static Java.Lang.Object Wrap(object v) => v switch
        {
            null => null,
            Java.Lang.Object o => o,
            string s => s,
            bool b => b,
            int i => i,
            long l => l,
            double d => d,
            _ => new Java.Lang.String(v.ToString()),
        };

        T Read<T>(string key, T defaultValue) => key != null && this.values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => this.values[key] = value;

        public string GetString(string key) => this.Read<string>(key, null);

        public string GetString(string key, string defaultValue) => this.Read(key, defaultValue);

        public int GetInt(string key) => this.Read(key, 0);

        public int GetInt(string key, int defaultValue) => this.Read(key, defaultValue);

        public bool GetBoolean(string key) => this.Read(key, false);

        public bool GetBoolean(string key, bool defaultValue) => this.Read(key, defaultValue);

        public IList<string> GetStringArrayList(string key) => this.Read<IList<string>>(key, null);

        public override string ToString() => "Bundle[" + string.Join(", ", this.values.Select(p => p.Key + "=" + p.Value)) + "]";
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        IceCreamSandwich = 14,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }

    public static partial class Build
    {
        public static string Manufacturer => global::Android.Host.Device.Manufacturer;

        public static string Model => global::Android.Host.Device.Model;

        public static string Product => global::Android.Host.Device.Model;

        public static string Device => global::Android.Host.Device.Model;

        public static string Hardware => "standin";

        public static string Id => "STANDIN";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)global::Android.Host.Device.SdkInt;

            public static int Sdk => global::Android.Host.Device.SdkInt;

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
}
