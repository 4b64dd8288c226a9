// Stand-in for Mono.Android: Android.Content.Res (Resources read from the app's Resources/values[-large] files, Configuration), Android.Content.PM (package info from the device) and Android.Util.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        static Resources system;
        static Resources device;
        static bool deviceTablet;

        internal static Resources ForDevice
        {
            get
            {
                if (device == null || deviceTablet != Device.IsTablet)
                {
                    deviceTablet = Device.IsTablet;
                    device = new Resources(Device.AppDir);
                }

                return device;
            }
        }

        internal static void Forget() => device = null;

        public static Resources System => system ??= new Resources(null);

        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly Dictionary<string, List<string>> arrays = new Dictionary<string, List<string>>();

        Resources(string appDir)
        {
            if (appDir == null)
            {
                return;
            }

            foreach (var folder in Device.ResourceFolders("values"))
            {
                foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)element.Attribute("name");
                        var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                        if (name == null || type == null)
                        {
                            continue;
                        }

                        if (type.EndsWith("-array") || type == "array")
                        {
                            this.arrays["array/" + name] = element.Elements("item").Select(i => i.Value).ToList();
                        }
                        else
                        {
                            this.values[type + "/" + name] = element.Value;
                        }
                    }
                }
            }
        }

        public Configuration Configuration => new Configuration();

        public DisplayMetrics DisplayMetrics => new DisplayMetrics();

        string Value(int id, string type)
        {
            var (kind, name) = Device.ResourceName(id);
            if (name == null || !this.values.TryGetValue(type + "/" + name, out var value))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }

            return this.Resolve(value, type);
        }

        string Resolve(string value, string type)
        {
            value = value.Trim();
            if (value.StartsWith("@") && value.Contains('/'))
            {
                var key = value.Substring(1).Replace("android:", string.Empty);
                if (this.values.TryGetValue(key, out var other))
                {
                    return this.Resolve(other, type);
                }
            }

            return value;
        }

        internal string ResolveText(string text)
        {
            if (text != null && text.StartsWith("@string/"))
            {
                return this.values.TryGetValue(text.Substring(1), out var v) ? Unescape(this.Resolve(v, "string")) : text;
            }

            return text;
        }

        static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\@", "@");

        public string GetString(int id) => Unescape(this.Value(id, "string"));

        public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat(this.GetString(id), formatArgs);

        public string GetText(int id) => this.GetString(id);

        public bool GetBoolean(int id) => this.Value(id, "bool") == "true";

        public float GetDimension(int id) => ToPixels(this.Value(id, "dimen"));

        public int GetDimensionPixelSize(int id) => (int)Math.Round(this.GetDimension(id));

        internal string RawValue(string kind, string name) => this.values.TryGetValue(kind + "/" + name, out var v) ? this.Resolve(v, kind) : null;

        internal string DimenValue(string name) => this.values.TryGetValue("dimen/" + name, out var v) ? this.Resolve(v, "dimen") : "0";

        internal int ColorValue(int id) => ParseColor(this.Value(id, "color"));

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android")
            {
                return 0;
            }

            return Device.ResourceId(defType, name);
        }

        public string GetResourceName(int id)
        {
            var (kind, name) = Device.ResourceName(id);
            if (name == null)
            {
                throw new NotFoundException("Unable to find resource ID #0x" + id.ToString("x"));
            }

            return Device.PackageName + ":" + kind + "/" + name;
        }

        internal static float ToPixels(string value)
        {
            var metrics = new DisplayMetrics();
            value = value.Trim();
            var unit = new string(value.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var number = float.Parse(value.Substring(0, value.Length - unit.Length), CultureInfo.InvariantCulture);
            return unit switch
            {
                "dp" or "dip" => number * metrics.Density,
                "sp" => number * metrics.ScaledDensity,
                "pt" => number * metrics.Xdpi / 72f,
                _ => number,
            };
        }

        internal static int ParseColor(string value)
        {
            var hex = value.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }

            var argb = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6)
            {
                argb |= 0xFF000000;
            }

            return unchecked((int)argb);
        }

        internal static string JavaFormat(string format, Java.Lang.Object[] args)
        {
            var values = args.Select(a => a is Java.Lang.Integer i ? (object)i.Value : a is Java.Lang.Double d ? d.Value : a is Java.Lang.Long l ? l.Value : a?.ToString()).ToArray();
            var index = 0;
            var result = global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sdfx%])", m =>
            {
                if (m.Groups[5].Value == "%")
                {
                    return "%";
                }

                var i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : index++;
                var v = i < values.Length ? values[i] : null;
                return m.Groups[5].Value switch
                {
                    "d" => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(m.Groups[2].Value.Contains(',') ? "N0" : "D", CultureInfo.InvariantCulture),
                    "f" => Convert.ToDouble(v, CultureInfo.InvariantCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), CultureInfo.InvariantCulture),
                    "x" => Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString("x"),
                    _ => v?.ToString() ?? "null",
                };
            });
            return result;
        }

        public partial class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException()
            {
            }

            public NotFoundException(string message) : base(message)
            {
            }
        }

        public partial class Theme : Java.Lang.Object
        {
        }
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    [Flags]
    public enum ScreenLayout
    {
        SizeUndefined = 0,
        SizeSmall = 1,
        SizeNormal = 2,
        SizeLarge = 3,
        SizeXlarge = 4,
        SizeMask = 15,
    }

    public partial class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
            this.Orientation = Device.Landscape ? Orientation.Landscape : Orientation.Portrait;
            this.ScreenLayout = Device.IsTablet ? ScreenLayout.SizeLarge : ScreenLayout.SizeNormal;
            var metrics = new DisplayMetrics();
            this.ScreenWidthDp = (int)(metrics.WidthPixels / metrics.Density);
            this.ScreenHeightDp = (int)(metrics.HeightPixels / metrics.Density);
            this.SmallestScreenWidthDp = Math.Min(this.ScreenWidthDp, this.ScreenHeightDp);
        }

        public Orientation Orientation { get; set; }

        public ScreenLayout ScreenLayout { get; set; }

        public int ScreenWidthDp { get; set; }

        public int ScreenHeightDp { get; set; }

        public int SmallestScreenWidthDp { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 65536,
        MatchAll = 131072,
        Activities = 1,
        MetaData = 128,
        Permissions = 4096,
    }

    [Flags]
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public partial class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }

            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = Device.VersionName,
                VersionCode = Device.VersionCode,
                FirstInstallTime = new DateTimeOffset(Device.InstallTime).ToUnixTimeMilliseconds(),
                LastUpdateTime = new DateTimeOffset(Device.InstallTime).ToUnixTimeMilliseconds(),
            };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }

            return new ApplicationInfo { PackageName = packageName, SourceDir = Device.ApkPath(), DataDir = Device.DataDir };
        }

        public Permission CheckPermission(string permName, string pkgName) => Device.Granted(permName) ? Permission.Granted : Permission.Denied;

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.ResolveActivity(this) == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo() };

        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags) => intent.ResolveActivity(this) == null ? null : new ResolveInfo();

        public partial class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public int VersionCode { get; set; }

        public long FirstInstallTime { get; set; }

        public long LastUpdateTime { get; set; }
    }

    public partial class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string SourceDir { get; set; }

        public string DataDir { get; set; }
    }

    public partial class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; } = new ActivityInfo();
    }

    public partial class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; } = "handler";

        public string Name { get; set; }
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        string GetAttributeValue(string namespaceUri, string name);
    }

    public partial class AndroidException : Java.Lang.Exception
    {
        public AndroidException()
        {
        }

        public AndroidException(string message) : base(message)
        {
        }
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics()
        {
            this.Density = Device.IsTablet ? 2f : 3f;
            this.ScaledDensity = this.Density;
            this.DensityDpi = (int)(this.Density * 160);
            this.Xdpi = this.Ydpi = this.DensityDpi;
            int w = Device.IsTablet ? 1600 : 1080, h = Device.IsTablet ? 2560 : 1920;
            this.WidthPixels = Device.Landscape ? h : w;
            this.HeightPixels = Device.Landscape ? w : h;
        }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public int DensityDpi { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => value,
        };
    }

    public static partial class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        static int Write(string level, string tag, string msg)
        {
            Device.Log.Add(level + "/" + tag + ": " + msg);
            return 0;
        }
    }
}
