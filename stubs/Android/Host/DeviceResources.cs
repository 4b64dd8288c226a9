// Stand-in for an Android device: resource ids and names (through the app's generated Resource class), layout files and widget types for inflation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Host;

public static partial class Device
{
    static readonly Dictionary<int, (string Kind, string Name)> ResourceNames = new Dictionary<int, (string, string)>();
    static readonly Dictionary<string, int> ResourceIds = new Dictionary<string, int>();
    static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
    internal static (string Kind, string Name) ResourceName(int id) => ResourceNames.TryGetValue(id, out var n) ? n : (null, null);
    internal static int ResourceId(string kind, string name) => ResourceIds.TryGetValue(kind + "/" + name, out var id) ? id : 0;
    static readonly Dictionary<string, int> frameworkIds = new Dictionary<string, int> { ["content"] = Android.Resource.Id.Content, ["list"] = Android.Resource.Id.List, ["empty"] = Android.Resource.Id.Empty, ["text1"] = Android.Resource.Id.Text1, ["text2"] = Android.Resource.Id.Text2 };
    internal static int FrameworkId(string name) => frameworkIds.GetValueOrDefault(name);

    public static string IdName(int id)
    {
        if (id == -1 || id == 0) return string.Empty;
        var framework = frameworkIds.FirstOrDefault(p => p.Value == id).Key;
        if (framework != null) return "android:" + framework;
        var (kind, name) = ResourceName(id);
        return kind == "id" ? name : "0x" + id.ToString("x");
    }

    internal static IEnumerable<string> ResourceFolders(string kind)
    {
        if (AppDir == null) yield break;
        // Only the plain folder and, on a tablet, its "-large" variant are searched here, whereas
        // Android matches many more configuration qualifiers.
        var folders = IsTablet ? new[] { kind, kind + "-large" } : new[] { kind };
        foreach (var folder in folders)
        {
            var path = Path.Combine(AppDir, "Resources", folder);
            if (Directory.Exists(path)) yield return path;
        }
    }

    internal static XElement LoadLayout(int id)
    {
        var (kind, name) = ResourceName(id);
        if (kind != "layout") throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a layout");

        foreach (var folder in ResourceFolders("layout").Reverse())
        {
            // The layout is read as a plain XML text file and its name is matched ignoring case,
            // unlike Android, which reads compiled resources.
            var file = Directory.GetFiles(folder, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            if (file != null) return XDocument.Load(file).Root;
        }

        throw new Android.Content.Res.Resources.NotFoundException("Layout file not found: " + name);
    }

    internal static Type ViewType(string name)
    {
        lock (viewTypes)
        {
            if (!viewTypes.TryGetValue(name, out var type))
            {
                var names = name.Contains('.') ? new[] { name } : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => ns + name);
                viewTypes[name] = type = names.Select(n => new[] { typeof(Device).Assembly, AppAssembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => typeof(Android.Views.View).IsAssignableFrom(t) && string.Equals(t.FullName?.Replace('+', '.'), n, StringComparison.OrdinalIgnoreCase))).FirstOrDefault(t => t != null);
            }

            return type;
        }
    }
}
