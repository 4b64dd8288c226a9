// Stand-in for an Android device: the host that starts the app, runs activity/permission/intent handling, holds device settings and drives views (Android.Host.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace Android.Host;

public static partial class Device
{
    /// <summary>
    /// Plays the Android system for the app: Start reads the app's Resource constants and manifest,
    /// creates the Application once and launches the main-launcher activity onto a private activity
    /// stack. All state is static and guarded by UiLock, and Transition holds back lifecycle work
    /// started during other lifecycle work so that it runs afterwards, in order. Outside intents
    /// are only recorded and are answered through AnswerResult. Reset tears the stack down, clears
    /// what was recorded, bumps generation so that late permission answers are dropped, and
    /// restores Defaults.
    /// </summary>
    public static bool IsTablet;
    public static bool Landscape;
    public static double? Latitude;
    public static double? Longitude;
    public static bool LocationEnabled;
    public static bool Online;
    public static bool AirplaneMode;
    public static bool PowerSaving;
    public static bool KeyguardSecure;
    public static string AndroidId;
    public static string Manufacturer;
    public static string Model;
    public static int SdkInt;
    public static string OsRelease;
    public static string VersionName;
    public static int VersionCode;
    public static DateTime InstallTime;
    public static Dictionary<string, string> SystemSettings;
    public static Dictionary<string, string> GlobalSettings;
    public static Dictionary<string, string> SecureSettings;
    public static HashSet<string> IntentHandlers;
    public static bool GrantPermissions;
    public static string DataDir = Path.Combine(Path.GetTempPath(), "zendenix-device");
    public static readonly object UiLock = new object();
    public static readonly List<Dialog> Dialogs = new List<Dialog>();
    public static readonly List<string> Toasts = new List<string>();
    public static readonly List<Intent> Intents = new List<Intent>();
    public static event Action<double, double> LocationChanged;
    static readonly List<Activity> stack = new List<Activity>();
    static readonly HashSet<string> granted = new HashSet<string>();
    static readonly HashSet<string> denied = new HashSet<string>();
    static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
    static readonly Queue<Action> pending = new Queue<Action>();
    static int depth;
    static int generation;
    static int uiDepth;
    static readonly Queue<Action> later = new Queue<Action>();
    static (Activity Activity, int RequestCode, Fragment Fragment, Intent Intent)? awaiting;
    static int toastsSeen;
    static int intentsSeen;
    public static Assembly AppAssembly { get; private set; }
    public static string AppDir { get; private set; }
    public static string PackageName { get; private set; } = "com.standin.app";
    public static string FileProviderAuthority { get; private set; }
    public static Application App { get; private set; }
    static Device() => Defaults();

    /// <summary>Puts the device settings back to their plain defaults (DataDir stays); Reset does it too.</summary>
    public static void Defaults()
    {
        // Every device value is a fixed setting rather than one read from hardware.
        IsTablet = true;
        Landscape = true;
        Latitude = 33.4484;
        Longitude = -112.0740;
        LocationEnabled = true;
        Online = true;
        AirplaneMode = false;
        PowerSaving = false;
        KeyguardSecure = true;
        AndroidId = "5a3e9c0f7b21d864";
        Manufacturer = "StandIn";
        Model = "StandIn Tab";
        SdkInt = 29;
        OsRelease = "10";
        VersionName = null;
        VersionCode = 0;
        InstallTime = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        SystemSettings = new Dictionary<string, string>();
        GlobalSettings = new Dictionary<string, string>();
        SecureSettings = new Dictionary<string, string>();
        IntentHandlers = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Intent.ActionView, Intent.ActionDial, Intent.ActionCall, Intent.ActionSend, Intent.ActionSendto,
            Intent.ActionPick, Intent.ActionGetContent, Intent.ActionInsert, Intent.ActionEdit,
            "android.media.action.IMAGE_CAPTURE", "android.speech.action.RECOGNIZE_SPEECH",
            "android.settings.LOCATION_SOURCE_SETTINGS", "android.settings.APPLICATION_DETAILS_SETTINGS", "android.settings.SETTINGS",
        };
        GrantPermissions = true;
    }
    public static Activity Top => stack.Count == 0 ? null : stack[stack.Count - 1];

    public static void Start(Assembly app) => RunOnUi(() =>
    {
        Load(app);
        Directory.CreateDirectory(DataDir);
        var appType = app.GetTypes().First(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
        if (App == null)
        {
            App = (Application)Activator.CreateInstance(appType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null);
            Application.Context = App;
            App.OnCreate();
        }

        // Android opens the launcher activity from the home screen, but here it is the first type
        // marked MainLauncher found by reflection, and First throws when there is none.
        var launcher = app.GetTypes().First(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var intent = new Intent(App, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
        Transition(() => LaunchNow(null, intent, -1, null));
    });

    static void Load(Assembly app)
    {
        AppAssembly = app;
        AppDir = Path.GetDirectoryName(app.Location);
        Android.Content.Res.Resources.Forget();
        ResourceNames.Clear();
        ResourceIds.Clear();
        var resource = app.GetType("ZENDENIX.Mobile.Droid.Resource");
        foreach (var nested in resource?.GetNestedTypes() ?? System.Type.EmptyTypes)
        {
            var kind = nested.Name switch
            {
                "Boolean" => "bool",
                "Dimension" => "dimen",
                "Attribute" => "attr",
                "Animation" => "anim",
                var n => n.ToLowerInvariant(),
            };
            foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
            {
                var id = (int)field.GetRawConstantValue();
                ResourceNames[id] = (kind, field.Name);
                ResourceIds[kind + "/" + field.Name] = id;
            }
        }

        var manifest = Path.Combine(AppDir, "AndroidManifest.xml");
        if (File.Exists(manifest))
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(manifest).Root;
            PackageName = (string)root.Attribute("package") ?? PackageName;
            VersionName ??= (string)root.Attribute(android + "versionName");
            if (VersionCode == 0 && int.TryParse((string)root.Attribute(android + "versionCode"), out var code)) VersionCode = code;
            FileProviderAuthority = root.Descendants("provider").Select(p => (string)p.Attribute(android + "authorities")).FirstOrDefault();
        }

        VersionName ??= "1.0";
        VersionCode = VersionCode == 0 ? 1 : VersionCode;
    }

    public static void Reset()
    {
        lock (UiLock)
        {
            foreach (var activity in stack.AsEnumerable().Reverse().ToList())
            {
                try
                {
                    Teardown(activity);
                }
                catch (System.Exception)
                {
                    // A failing teardown does not stop the reset.
                }
            }

            stack.Clear();
            Dialogs.Clear();
            Toasts.Clear();
            Intents.Clear();
            granted.Clear();
            denied.Clear();
            services.Clear();
            pending.Clear();
            later.Clear();
            awaiting = null;
            toastsSeen = intentsSeen = 0;
            depth = 0;
            App = null;
            Application.Context = null;
            generation++;
            Defaults();
        }
    }

    /// <summary>Runs UI work under the UI lock; work it leaves for later (Later) runs when the outermost UI work is over.</summary>
    public static void RunOnUi(Action action)
    {
        lock (UiLock)
        {
            uiDepth++;
            try
            {
                action();
            }
            finally
            {
                uiDepth--;
            }

            while (uiDepth == 0 && later.Count > 0) RunOnUi(later.Dequeue());
        }
    }

    static void Later(Action action)
    {
        lock (UiLock)
        {
            if (uiDepth > 0)
            {
                later.Enqueue(action);
                return;
            }
        }

        RunOnUi(action);
    }

    /// <summary>Lifecycle work started while another is running waits for it, as Android's main loop does.</summary>
    static void Transition(Action action) => RunOnUi(() =>
    {
        if (depth > 0)
        {
            pending.Enqueue(action);
            return;
        }

        depth++;
        try
        {
            action();
            while (pending.Count > 0) pending.Dequeue()();
        }
        catch
        {
            pending.Clear();
            throw;
        }
        finally
        {
            depth--;
        }
    });

    internal static void Launch(Activity caller, Intent intent, int requestCode, Fragment fragment = null)
    {
        var type = ActivityType(intent);
        if (type == null)
        {
            // Other apps' activities are never started: a matching intent is only added to
            // Intents, and its result comes only when AnswerResult is called.
            lock (UiLock)
            {
                if (Resolve(intent) == null) throw new ActivityNotFoundException("No Activity found to handle " + intent);
                Intents.Add(intent);
                if (requestCode >= 0 && caller != null) awaiting = (caller, requestCode, fragment, intent);
            }

            return;
        }

        Transition(() => LaunchNow(caller, intent, requestCode, fragment));
    }

    static Type ActivityType(Intent intent)
    {
        var type = intent.Component?.Type;
        if (type == null && intent.Component != null && intent.Component.PackageName == PackageName) type = AppAssembly?.GetType(intent.Component.ClassName);
        return type != null && typeof(Activity).IsAssignableFrom(type) ? type : null;
    }

    static void LaunchNow(Activity caller, Intent intent, int requestCode, Fragment fragment)
    {
        var type = ActivityType(intent);
        var flags = intent.Flags;
        var attribute = type.GetCustomAttribute<ActivityAttribute>();
        var singleTop = (flags & ActivityFlags.SingleTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTop;
        // Only the ClearTask with NewTask, ClearTop, SingleTop and NoHistory flags and modes are
        // handled, so a SingleTask or SingleInstance launch mode acts as standard here, whereas
        // Android reuses the existing task.
        if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
        {
            foreach (var a in stack.ToList().AsEnumerable().Reverse()) Teardown(a);
        }
        else if ((flags & ActivityFlags.ClearTop) != 0)
        {
            var existing = stack.LastOrDefault(a => a.GetType() == type);
            if (existing != null)
            {
                foreach (var a in stack.Skip(stack.IndexOf(existing) + 1).Reverse().ToList()) Teardown(a);

                if (!singleTop)
                {
                    Teardown(existing);
                }
                else
                {
                    existing.PerformNewIntent(intent);
                    if (existing.state == Activity.State.Stopped || existing.state == Activity.State.Created) existing.PerformStart();
                    if (existing.state != Activity.State.Resumed) existing.PerformResume();
                    return;
                }
            }
        }
        else if (singleTop && Top != null && Top.GetType() == type)
        {
            Top.PerformNewIntent(intent);
            return;
        }

        var previous = Top;
        if (previous?.state == Activity.State.Resumed) previous.PerformPause();
        var activity = (Activity)Activator.CreateInstance(type, true);
        activity.Intent = intent;
        if (requestCode >= 0)
        {
            activity.caller = caller;
            activity.requestCode = requestCode;
            activity.resultFragment = fragment;
        }

        if (attribute != null && attribute.ScreenOrientation != ScreenOrientation.Unspecified && attribute.ScreenOrientation != default) activity.RequestedOrientation = attribute.ScreenOrientation;
        stack.Add(activity);
        activity.PerformCreate(null);
        if (!activity.IsFinishing) activity.PerformStart();
        if (!activity.IsFinishing) activity.PerformResume();

        if (previous != null && stack.Contains(previous) && previous.state == Activity.State.Paused)
        {
            previous.PerformStop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || (previous.Intent?.Flags & ActivityFlags.NoHistory) != 0) Teardown(previous);
        }

        if (activity.IsFinishing) FinishNow(activity);
    }

    static void Teardown(Activity activity)
    {
        activity.IsFinishing = true;
        if (activity.state == Activity.State.Resumed) activity.PerformPause();
        if (activity.state == Activity.State.Paused || activity.state == Activity.State.Started) activity.PerformStop();
        stack.Remove(activity);
        Dialogs.RemoveAll(d => d.OwnerActivity == activity);
        if (activity.state != Activity.State.Destroyed) activity.PerformDestroy();
    }

    internal static void Finish(Activity activity)
    {
        if (activity.IsDestroyed) return;
        activity.IsFinishing = true;
        Transition(() => FinishNow(activity));
    }

    static void FinishNow(Activity activity)
    {
        if (activity.state == Activity.State.Destroyed || !stack.Contains(activity)) return;
        var wasTop = Top == activity;
        if (activity.state == Activity.State.Resumed) activity.PerformPause();
        stack.Remove(activity);
        Dialogs.RemoveAll(d => d.OwnerActivity == activity);
        var below = wasTop ? Top : null;
        if (below != null && below.state != Activity.State.Resumed && below.state != Activity.State.Started) below.PerformStart();
        if (activity.requestCode >= 0 && activity.caller != null && !activity.caller.IsDestroyed) DeliverResult(activity.caller, activity.resultFragment, activity.requestCode, activity.resultCode, activity.resultData);
        if (below != null && below.state != Activity.State.Resumed) below.PerformResume();
        if (activity.state != Activity.State.Stopped && activity.state != Activity.State.Created) activity.PerformStop();
        activity.PerformDestroy();
    }

    static void DeliverResult(Activity activity, Fragment fragment, int requestCode, Result result, Intent data)
    {
        if (fragment != null) fragment.OnActivityResult(requestCode, result, data);
        else activity.PerformActivityResult(requestCode, result, data);
    }

    public static void AnswerResult(Result result, Intent data = null) => Transition(() =>
    {
        if (awaiting is { } a)
        {
            awaiting = null;
            // The camera writes a blank picture, and only on an Ok answer to an intent that named
            // an output uri.
            if (result == Result.Ok && a.Intent.Action == Android.Provider.MediaStore.ActionImageCapture && a.Intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) is Android.Net.Uri output) TakePhoto(LocalPath(output, false));
            DeliverResult(a.Activity, a.Fragment, a.RequestCode, result, data);
        }
    });

    internal static ComponentName Resolve(Intent intent)
    {
        var type = ActivityType(intent);
        if (type != null) return new ComponentName(PackageName, type.FullName);
        if (intent.Action == null) return null;
        if (intent.Action == Intent.ActionChooser) return intent.GetParcelableExtra(Intent.ExtraIntent) is Intent target && Resolve(target) != null ? new ComponentName("android", "chooser") : null;
        var shortName = intent.Action.Substring(intent.Action.LastIndexOf('.') + 1);
        return IntentHandlers.Contains(intent.Action) || IntentHandlers.Contains(shortName) ? new ComponentName("handler", intent.Action) : null;
    }

    /// <summary>The user answers later, as on Android: after the UI work that asked is over.</summary>
    internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode, Fragment fragment = null)
    {
        var session = generation;
        Later(() => Transition(() =>
        {
            if (session != generation || activity.IsDestroyed) return;
            // No dialog is shown, and every permission gets the same answer from GrantPermissions,
            // even one already granted, whereas Android lets the user choose and grants held
            // permissions without asking.
            var results = permissions.Select(p => GrantPermissions ? Permission.Granted : Permission.Denied).ToArray();
            foreach (var p in permissions)
            {
                SetPermission(p, GrantPermissions);
                _ = GrantPermissions ? denied.Remove(p) : denied.Add(p);
            }

            if (fragment != null) fragment.OnRequestPermissionsResult(requestCode, permissions, results);
            else activity.OnRequestPermissionsResult(requestCode, permissions, results);
        }));
    }

    internal static bool Granted(string permission)
    {
        lock (UiLock) return granted.Contains(permission);
    }

    /// <summary>As Android: true for a permission that the user denied when asked before.</summary>
    internal static bool DeniedBefore(string permission)
    {
        lock (UiLock) return denied.Contains(permission);
    }

    public static void SetPermission(string permission, bool isGranted)
    {
        lock (UiLock) _ = isGranted ? granted.Add(permission) : granted.Remove(permission);
    }

    public static void SetLocation(double latitude, double longitude)
    {
        lock (UiLock)
        {
            Latitude = latitude;
            Longitude = longitude;
            LocationChanged?.Invoke(latitude, longitude);
        }
    }

    internal static void AddToast(string text)
    {
        lock (UiLock) Toasts.Add(text);
    }

    internal static Java.IO.File Dir(string sub)
    {
        var path = Path.Combine(DataDir, sub);
        Directory.CreateDirectory(path);
        return new Java.IO.File(path);
    }

    internal static string ApkPath()
    {
        var path = Path.Combine(Dir("app").Path, "base.apk");
        if (!File.Exists(path))
        {
            // This base.apk is a zip with one classes.dex entry holding only the assembly name,
            // written once and kept.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            var entry = zip.CreateEntry("classes.dex");
            entry.LastWriteTime = AppAssembly == null ? DateTimeOffset.UtcNow : File.GetLastWriteTime(AppAssembly.Location);
            using var writer = new StreamWriter(entry.Open());
            writer.Write(AppAssembly?.FullName ?? string.Empty);
        }

        return path;
    }

    internal static Java.Lang.Object SystemService(string name)
    {
        lock (UiLock)
        {
            if (!services.TryGetValue(name, out var service))
            {
                service = name switch
                {
                    Context.KeyguardService => new KeyguardManager(),
                    Context.PowerService => new Android.OS.PowerManager(),
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.WindowService => WindowManager.Instance,
                    Context.ConnectivityService => new Android.Net.ConnectivityManager(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    _ => null,
                };
                if (service != null) services[name] = service;
            }

            return service;
        }
    }

    // The camera app's plain photo: a blank JPEG, wider than the app's 721 px.
    static void TakePhoto(string path)
    {
        using var bitmap = new SkiaSharp.SKBitmap(1600, 1200);
        bitmap.Erase(SkiaSharp.SKColors.White);
        File.WriteAllBytes(path, bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 90).ToArray());
    }

    internal static string LocalPath(Android.Net.Uri uri, bool existing = true)
    {
        string path;
        switch (uri.Scheme)
        {
            case "file":
            case null:
                path = uri.Path;
                break;
            case "content" when uri.Authority == FileProviderAuthority:
                path = Path.Combine(DataDir, uri.Path.TrimStart('/'));
                break;
            case "content":
                path = Path.Combine(DataDir, "content", uri.Authority ?? string.Empty, uri.Path.TrimStart('/'));
                break;
            default:
                throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        if (existing && !File.Exists(path)) throw new Java.IO.FileNotFoundException(uri + ": open failed: ENOENT (No such file or directory)");
        return path;
    }

    internal static Android.Net.Uri ContentUri(string authority, Java.IO.File file)
    {
        // Any file under DataDir is shared with its relative path, whereas Android's FileProvider
        // serves only the roots listed in its paths resource and names them by those entries.
        var root = Path.GetFullPath(DataDir).TrimEnd('/') + "/";
        var path = Path.GetFullPath(file.Path);
        if (authority != FileProviderAuthority || !path.StartsWith(root))
        {
            throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path);
        }

        return Android.Net.Uri.Parse("content://" + authority + "/" + string.Join("/", path.Substring(root.Length).Split('/').Select(Android.Net.Uri.Encode)));
    }
}
