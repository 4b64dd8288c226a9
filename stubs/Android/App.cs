// Stand-in for Mono.Android: Android.App Application, Activity, ActionBar, KeyguardManager and the manifest attributes; the device (Android.Host.Device) runs the lifecycle.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

public enum Result { Canceled = 0, Ok = -1 }

[AttributeUsage(AttributeTargets.Class)]
public sealed partial class ApplicationAttribute : Attribute
{
    public bool Debuggable { get; set; }
    public string Theme { get; set; }
    public bool HardwareAccelerated { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed partial class ActivityAttribute : Attribute
{
    public bool MainLauncher { get; set; }
    public string Theme { get; set; }
    public bool NoHistory { get; set; }
    public bool Exported { get; set; }
    public SoftInput WindowSoftInputMode { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
    public LaunchMode LaunchMode { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed partial class IntentFilterAttribute(string[] actions) : Attribute
{
    public string[] Categories { get; set; }
    public string DataHost { get; set; }
    public string DataScheme { get; set; }
}

public partial class Application : ContextWrapper
{
    static Context context;
    protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    public static Context Context { get => context; internal set => context = value; }
    public virtual void OnCreate() { }
}

public partial class Activity : ContextThemeWrapper
{
    internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
    internal State state;
    internal Activity caller;
    internal int requestCode = -1;
    internal Result resultCode = Result.Canceled;
    internal Intent resultData;
    internal Fragment resultFragment;
    Window window;
    FragmentManager fragmentManager;
    ActionBar actionBar;
    public Activity() { }
    public Intent Intent { get; set; }
    public bool IsFinishing { get; internal set; }
    public bool IsDestroyed => this.state == State.Destroyed;
    public Window Window => this.window ??= new Window(this);
    public LayoutInflater LayoutInflater => LayoutInflater.From(this);
    public IWindowManager WindowManager => Android.Views.WindowManager.Instance;
    /// <summary>
    /// In this stub, an action bar is left out only when the activity attribute's Theme name
    /// contains "NoActionBar", and the Application attribute's theme is never consulted. Android
    /// instead reads the window action bar attribute of the theme in effect.
    /// </summary>
    public ActionBar ActionBar => this.actionBar ??= (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<ActivityAttribute>(this.GetType())?.Theme?.Contains("NoActionBar") == true ? null : new ActionBar(this));
    public FragmentManager FragmentManager => this.fragmentManager ??= new FragmentManager(this, null);
    /// <summary>
    /// In this stub, setting this only stores the value; on Android it asks the system to rotate
    /// the activity to that orientation.
    /// </summary>
    public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
    public View CurrentFocus => this.Window.DecorView.FindFocus();
    protected virtual void OnCreate(Bundle savedInstanceState) { }
    protected virtual void OnPostCreate(Bundle savedInstanceState) { }
    protected virtual void OnStart() { }
    protected virtual void OnRestart() { }
    protected virtual void OnResume() { }
    protected virtual void OnPostResume() { }
    protected virtual void OnPause() { }
    protected virtual void OnStop() { }
    protected virtual void OnDestroy() { }
    protected virtual void OnNewIntent(Intent intent) { }
    protected virtual void OnSaveInstanceState(Bundle outState) { }
    protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
    public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

    public virtual void OnBackPressed()
    {
        if (this.fragmentManager != null && this.fragmentManager.BackStackEntryCount > 0)
        {
            this.fragmentManager.PopBackStack();
            return;
        }

        this.Finish();
    }

    public virtual void SetContentView(int layoutResID) => this.Window.SetContentView(this.LayoutInflater.Inflate(layoutResID, null));
    public T FindViewById<T>(int id) where T : View => this.Window.DecorView.FindViewById<T>(id);
    public View FindViewById(int id) => this.Window.DecorView.FindViewById(id);

    public void SetResult(Result resultCode)
    {
        this.resultCode = resultCode;
        this.resultData = null;
    }

    public virtual void Finish() => Device.Finish(this);
    public void StartActivity(Intent intent) => Device.Launch(this, intent, -1);
    public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Launch(this, intent, requestCode);
    public void RequestPermissions(string[] permissions, int requestCode) => Device.RequestPermissions(this, permissions, requestCode);
    public bool ShouldShowRequestPermissionRationale(string permission) => Device.DeniedBefore(permission);
    public void RunOnUiThread(Action action) => Device.RunOnUi(action);

    internal void PerformCreate(Bundle state)
    {
        this.state = State.Created;
        this.OnCreate(state);
        this.OnPostCreate(state);
    }

    internal void PerformStart()
    {
        if (this.state == State.Stopped) this.OnRestart();
        this.state = State.Started;
        this.OnStart();
        this.fragmentManager?.Dispatch(Fragment.StartedState);
    }

    internal void PerformResume()
    {
        this.state = State.Resumed;
        this.OnResume();
        this.OnPostResume();
        this.fragmentManager?.Dispatch(Fragment.ResumedState);
    }

    internal void PerformPause()
    {
        this.fragmentManager?.Dispatch(Fragment.StartedState);
        this.state = State.Paused;
        this.OnPause();
    }

    internal void PerformStop()
    {
        this.fragmentManager?.Dispatch(Fragment.ActivityCreatedState);
        this.OnSaveInstanceState(new Bundle());
        this.state = State.Stopped;
        this.OnStop();
    }

    internal void PerformDestroy()
    {
        this.fragmentManager?.Dispatch(Fragment.InitialState);
        this.state = State.Destroyed;
        this.OnDestroy();
    }

    internal void PerformNewIntent(Intent intent) => this.OnNewIntent(intent);
    internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => this.OnActivityResult(requestCode, resultCode, data);

    internal int FragmentState => this.state switch
    {
        State.New => Fragment.InitialState,
        State.Created => Fragment.ActivityCreatedState,
        State.Started or State.Paused => Fragment.StartedState,
        State.Resumed => Fragment.ResumedState,
        State.Stopped => Fragment.ActivityCreatedState,
        _ => Fragment.InitialState,
    };
}

public partial class ActionBar : Java.Lang.Object
{
    readonly Activity activity;
    internal ActionBar(Activity activity) => this.activity = activity;
    public bool IsShowing { get; private set; } = true;
    public View CustomView { get; set; }
    /// <summary>
    /// In this stub, the height is a fixed 56 dp times density, or 0 while hidden. On Android it
    /// comes from the laid-out action bar view.
    /// </summary>
    public int Height => this.IsShowing ? (int)(56 * new Android.Util.DisplayMetrics().Density) : 0;
    public void Hide() => this.IsShowing = false;
    public void Show() => this.IsShowing = true;
    public void SetCustomView(int resId) => this.CustomView = this.activity.LayoutInflater.Inflate(resId, null);
}

public partial class KeyguardManager : Java.Lang.Object
{
    public bool IsKeyguardSecure => Device.KeyguardSecure;
}
