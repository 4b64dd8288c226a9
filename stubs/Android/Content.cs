// Stand-in for Mono.Android: Android.Content (Context, ContextWrapper, Intent, ContentResolver, dialog interfaces) — the device (Android.Host.Device) answers.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content;

public abstract partial class Context : Java.Lang.Object
{
    public const string KeyguardService = "keyguard";
    public const string ConnectivityService = "connectivity";
    public const string PowerService = "power";
    public const string LocationService = "location";
    public const string InputMethodService = "input_method";
    public const string WindowService = "window";
    public const string LayoutInflaterService = "layout_inflater";
    protected Context() { }
    protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    public virtual Resources Resources => Resources.ForDevice;
    public virtual ContentResolver ContentResolver => ContentResolver.Instance;
    public virtual PackageManager PackageManager => PackageManager.Instance;
    public virtual string PackageName => Device.PackageName;
    public virtual Java.IO.File FilesDir => Device.Dir("files");
    public virtual Java.IO.File GetExternalFilesDir(string type) => Device.Dir(Path.Combine("external/files", type ?? string.Empty));
    public virtual Java.Lang.Object GetSystemService(string name) => name == LayoutInflaterService ? LayoutInflater.From(this) : Device.SystemService(name);
    /// <summary>
    /// This stub ignores the call and grants nothing, unlike Android, which gives the named package
    /// access to the URI for the requested read or write mode.
    /// </summary>
    public virtual void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }
    public Permission CheckSelfPermission(string permission) => Device.Granted(permission) ? Permission.Granted : Permission.Denied;
}

public partial class ContextWrapper : Context
{
    public ContextWrapper() { }
    protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
}

public partial class ComponentName : Java.Lang.Object
{
    public ComponentName(string pkg, string cls)
    {
        this.PackageName = pkg;
        this.ClassName = cls;
    }

    /// <summary>
    /// This stub ignores the context and uses the .NET full name of the type, unlike Mono.Android,
    /// which takes the package from the context and the Java class name that is registered for the
    /// type.
    /// </summary>
    public ComponentName(Context context, Type cls) : this(Device.PackageName, cls.FullName) => this.Type = cls;
    public string PackageName { get; }
    public string ClassName { get; }
    internal Type Type { get; }
}

[Flags]
public enum ActivityFlags
{
    GrantReadUriPermission = 1,
    GrantWriteUriPermission = 2,
    NoHistory = 0x40000000,
    SingleTop = 0x20000000,
    NewTask = 0x10000000,
    ClearTop = 0x04000000,
    ClearTask = 0x00008000,
}

public partial class Intent : Java.Lang.Object, IParcelable
{
    public const string ActionView = "android.intent.action.VIEW";
    public const string ActionDial = "android.intent.action.DIAL";
    public const string ActionCall = "android.intent.action.CALL";
    public const string ActionSend = "android.intent.action.SEND";
    public const string ActionSendto = "android.intent.action.SENDTO";
    public const string ActionChooser = "android.intent.action.CHOOSER";
    public const string ActionMain = "android.intent.action.MAIN";
    public const string ActionPick = "android.intent.action.PICK";
    public const string ActionGetContent = "android.intent.action.GET_CONTENT";
    public const string ActionInsert = "android.intent.action.INSERT";
    public const string ActionEdit = "android.intent.action.EDIT";
    public const string CategoryDefault = "android.intent.category.DEFAULT";
    public const string CategoryLauncher = "android.intent.category.LAUNCHER";
    public const string ExtraIntent = "android.intent.extra.INTENT";
    public const string ExtraTitle = "android.intent.extra.TITLE";
    public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
    Bundle extras;
    readonly List<string> categories = new List<string>();
    public Intent() { }
    public Intent(string action) => this.Action = action;

    public Intent(string action, Android.Net.Uri uri)
    {
        this.Action = action;
        this.Data = uri;
    }

    public Intent(Context packageContext, global::System.Type type) => this.Component = new ComponentName(packageContext, type);
    public string Action { get; private set; }
    public Android.Net.Uri Data { get; private set; }
    public string Type { get; private set; }
    public ActivityFlags Flags { get; private set; }
    public ComponentName Component { get; private set; }
    public ClipData ClipData { get; set; }
    public Bundle Extras => this.extras == null ? null : new Bundle(this.extras);
    Bundle Values => this.extras ??= new Bundle();

    public Intent SetAction(string action)
    {
        this.Action = action;
        return this;
    }

    public Intent SetData(Android.Net.Uri data)
    {
        // Any type set earlier is kept here, unlike Android, whose setData clears the type.
        this.Data = data;
        return this;
    }

    public Intent SetType(string type)
    {
        // The data URI is kept here, unlike Android, whose setType clears the data.
        this.Type = type;
        return this;
    }

    public Intent SetDataAndType(Android.Net.Uri data, string type)
    {
        this.Data = data;
        this.Type = type;
        return this;
    }

    public Intent SetFlags(ActivityFlags flags)
    {
        this.Flags = flags;
        return this;
    }

    public Intent AddFlags(ActivityFlags flags)
    {
        this.Flags |= flags;
        return this;
    }

    public Intent AddCategory(string category)
    {
        // A category that is added twice is stored twice in this list, unlike Android, whose
        // category set holds each one only once.
        this.categories.Add(category);
        return this;
    }

    public bool HasExtra(string name) => this.extras != null && this.extras.ContainsKey(name);
    public Intent PutExtra(string name, string value) => this.Put(name, value);
    public Intent PutExtra(string name, int value) => this.Put(name, value);
    public Intent PutExtra(string name, bool value) => this.Put(name, value);
    public Intent PutExtra(string name, IParcelable value) => this.Put(name, value);
    public Intent PutExtra(string name, Java.IO.ISerializable value) => this.Put(name, value);
    public Intent PutStringArrayListExtra(string name, IList<string> value) => this.Put(name, value);

    Intent Put(string name, object value)
    {
        this.Values.PutRaw(name, value);
        return this;
    }

    public string GetStringExtra(string name) => this.extras?.GetRaw(name) as string;
    public IList<string> GetStringArrayListExtra(string name) => this.extras?.GetRaw(name) as IList<string>;
    public int GetIntExtra(string name, int defaultValue) => this.extras?.GetRaw(name) is int v ? v : defaultValue;
    public bool GetBooleanExtra(string name, bool defaultValue) => this.extras?.GetRaw(name) is bool v ? v : defaultValue;
    public Java.Lang.Object GetParcelableExtra(string name) => this.extras?.GetRaw(name) as Java.Lang.Object;
    public ComponentName ResolveActivity(PackageManager pm) => Device.Resolve(this);
    public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

    /// <summary>
    /// This stub leaves out flags and categories, prints only the class name after cmp=, and prints
    /// the extras' contents. Android shows flg= and cat=, prints cmp= as package/class, and prints
    /// only "(has extras)".
    /// </summary>
    public override string ToString()
    {
        var parts = new List<string>();
        if (this.Action != null) parts.Add("act=" + this.Action);
        if (this.Data != null) parts.Add("dat=" + this.Data);
        if (this.Type != null) parts.Add("typ=" + this.Type);
        if (this.Component != null) parts.Add("cmp=" + this.Component.ClassName);
        if (this.extras != null && !this.extras.IsEmpty) parts.Add("extras=" + this.extras);
        return "Intent { " + string.Join(" ", parts) + " }";
    }
}

public partial class ClipData : Java.Lang.Object
{
    readonly List<Item> items = new List<Item>();
    ClipData(Item item) => this.items.Add(item);
    public int ItemCount => this.items.Count;
    public Item GetItemAt(int index) => this.items[index];
    public void AddItem(Item item) => this.items.Add(item);
    /// <summary>
    /// This stub drops the label, unlike Android, which keeps it in the clip's description.
    /// </summary>
    public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(new Item(uri));

    public partial class Item(Android.Net.Uri uri) : Java.Lang.Object
    {
        public Android.Net.Uri Uri { get; } = uri;
    }
}

public partial class ActivityNotFoundException(string message) : Java.Lang.RuntimeException(message);

public partial class ContentResolver : Java.Lang.Object
{
    internal static readonly ContentResolver Instance = new ContentResolver();
    public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(Device.LocalPath(uri));
}

public partial interface IDialogInterface : IJavaObject
{
    void Cancel();
    void Dismiss();
}

public partial interface IDialogInterfaceOnCancelListener : IJavaObject
{
    void OnCancel(IDialogInterface dialog);
}

public abstract partial class Context
{
    public Drawable GetDrawable(int id) => this.Resources.GetDrawable(id);
}

public abstract partial class ContentProvider : Java.Lang.Object { }
