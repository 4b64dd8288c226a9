// Stand-in for Mono.Android: Android.Content.Res (Resources read from the app's Resources/values[-large] files, Configuration).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Content.Res;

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
    /// <summary>
    /// The system resources are built with no app folder, so they hold no values and every lookup
    /// by id throws NotFoundException, unlike Android's framework resources.
    /// </summary>
    public static Resources System => system ??= new Resources(null);
    readonly Dictionary<string, string> values = new Dictionary<string, string>();

    Resources(string appDir)
    {
        if (appDir == null) return;

        foreach (var folder in Device.ResourceFolders("values"))
        {
            foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                foreach (var element in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)element.Attribute("name");
                    var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                    if (name == null || type == null) continue;
                    this.values[type + "/" + name] = element.Value;
                }
            }
        }
    }

    public Configuration Configuration => new Configuration();
    public DisplayMetrics DisplayMetrics => new DisplayMetrics();

    string Value(int id, string type)
    {
        var (kind, name) = Device.ResourceName(id);
        if (name == null || !this.values.TryGetValue(type + "/" + name, out var value)) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        return this.Resolve(value);
    }

    string Resolve(string value)
    {
        value = value.Trim();
        if (value.StartsWith("@") && value.Contains('/'))
        {
            var key = value.Substring(1).Replace("android:", string.Empty);
            if (this.values.TryGetValue(key, out var other)) return this.Resolve(other);
        }

        return value;
    }

    internal string ResolveText(string text) => text != null && text.StartsWith("@string/") && this.values.TryGetValue(text.Substring(1), out var v) ? Unescape(this.Resolve(v)) : text;
    static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\@", "@");
    public string GetString(int id) => Unescape(this.Value(id, "string"));
    public string GetText(int id) => this.GetString(id);
    public bool GetBoolean(int id) => this.Value(id, "bool") == "true";
    const int StatusBarHeight = 0x01050000; // the platform's dimen/status_bar_height, 24dp
    public float GetDimension(int id) => ToPixels(id == StatusBarHeight ? "24dp" : this.Value(id, "dimen"));
    /// <summary>
    /// Math.Round rounds halves to even and turns a small nonzero size such as 0.3 into 0. Android
    /// rounds halves away from zero and gives at least one pixel for a nonzero size.
    /// </summary>
    public int GetDimensionPixelSize(int id) => (int)Math.Round(this.GetDimension(id));
    internal string RawValue(string kind, string name) => this.values.TryGetValue(kind + "/" + name, out var v) ? this.Resolve(v) : null;
    internal string DimenValue(string name) => this.values.TryGetValue("dimen/" + name, out var v) ? this.Resolve(v) : "0";
    internal int ColorValue(int id) => ParseColor(this.Value(id, "color"));
    /// <summary>
    /// For package "android", only dimen/status_bar_height resolves in this stub and every other
    /// framework name gives 0. Any other package name, including an unrelated one, is looked up
    /// among the app's own ids.
    /// </summary>
    public int GetIdentifier(string name, string defType, string defPackage) => defPackage != "android" ? Device.ResourceId(defType, name) : name == "status_bar_height" && defType == "dimen" ? StatusBarHeight : 0;

    public string GetResourceName(int id)
    {
        var (kind, name) = Device.ResourceName(id);
        if (name == null) throw new NotFoundException("Unable to find resource ID #0x" + id.ToString("x"));
        return Device.PackageName + ":" + kind + "/" + name;
    }

    internal static float ToPixels(string value)
    {
        var metrics = new DisplayMetrics();
        value = value.Trim();
        // A unit other than dp, dip, sp or pt, such as in or mm, falls through as plain pixels
        // here, while Android converts those units.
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
        if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
        var argb = uint.Parse(hex, NumberStyles.HexNumber);
        if (hex.Length == 6) argb |= 0xFF000000;
        return unchecked((int)argb);
    }

    public Color GetColor(int id) => new Color(this.ColorValue(id));
    public Drawable GetDrawable(int id) => this.DrawableFor(id);

    internal Drawable DrawableFor(int id)
    {
        var (kind, name) = Device.ResourceName(id);
        if (kind == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        var value = kind == "color" || kind == "drawable" ? this.RawValue(kind, name) : null;
        return value != null && value.StartsWith("#") ? new ColorDrawable(new Color(ParseColor(value))) : new BitmapDrawable(this, BitmapFactory.DecodeResource(this, id));
    }
    public partial class NotFoundException(string message) : Java.Lang.RuntimeException(message);
}

public enum Orientation { Portrait = 1, Landscape = 2 }

public partial class Configuration : Java.Lang.Object
{
    public Configuration()
    {
        this.Orientation = Device.Landscape ? Orientation.Landscape : Orientation.Portrait;
        var metrics = new DisplayMetrics();
        this.ScreenWidthDp = (int)(metrics.WidthPixels / metrics.Density);
        this.ScreenHeightDp = (int)(metrics.HeightPixels / metrics.Density);
        this.SmallestScreenWidthDp = Math.Min(this.ScreenWidthDp, this.ScreenHeightDp);
    }

    public Orientation Orientation { get; set; }
    public int ScreenWidthDp { get; set; }
    public int ScreenHeightDp { get; set; }
    public int SmallestScreenWidthDp { get; set; }
}
