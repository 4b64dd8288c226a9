/*
 * Shared base for the app's Android activities, where each lifecycle override first calls a
 * matching OnView… extension on this activity and then the Android base. On resume it reports the
 * screen to analytics, checks Google Play Services, schedules crash-data capture of the content
 * view and logs an "App Resumed" event. Activity results and permission results for known request
 * codes go to the location service, the messenger hub or helper classes. Unhandled results are
 * passed on to the Android base. Subclasses set analyticsView and may override
 * HandlePermissionResult, OnResumeViewChange and OnValidatePlayServicesSuccess.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Views;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;
using ZENDENIX.Mobile.Shared.Sdk;
using ZENDENIXMobileAndroid;
using static ZENDENIX.Mobile.Shared.CommonEnums.LogLevel;
using static ZENDENIX.Mobile.Shared.ServiceLocator;
using Activity = Android.App.Activity;
using Application = Android.App.Application;
using Exception = System.Exception;

namespace ZENDENIX.Mobile.Droid.Activities;

[SuppressMessage("Major Code Smell", "S110:Inheritance tree of classes should not be too deep", Justification = "<Pending>")]
public abstract class ActivityBase : Activity
{
    /// <summary>
    /// Request code given to the Play Services error dialog; OnActivityResult matches it in its
    /// default branch and finishes the activity when the user cancels the resolution.
    /// </summary>
    private const int GooglePlayServicesResolutionCode = 1973;
    private ILoggingService loggingService { get; set; }

    protected IAnalyticsService Analytics { get; private set; }
    protected SubscriptionList Subscriptions { get; set; }

    /// <summary>
    /// Created empty in the constructor; this class only exposes it to subclasses and to the same
    /// assembly.
    /// </summary>
    protected internal List<IActivityLifetimeListener> LifetimeListeners { get; protected set; }
    /// <summary>
    /// Screen name sent to analytics on every resume; when it is null or empty, OnResumeViewChange
    /// sends no screen event.
    /// </summary>
    protected string? analyticsView;

    /// <summary>
    /// The window's content frame, or null when there is no window yet; SaveCrashData passes it on.
    /// </summary>
    protected View? ContentView => Window?.DecorView.FindViewById(Android.Resource.Id.Content);
        
    /// <summary>
    /// Services are resolved from the service locator at construction, so they must be registered
    /// before any activity is created.
    /// </summary>
    protected ActivityBase()
    {
        loggingService = Get<ILoggingService>();
        Analytics = Get<IAnalyticsService>();
        Subscriptions = new SubscriptionList();
        LifetimeListeners = new List<IActivityLifetimeListener>();
    }

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        this.OnViewCreate(savedInstanceState);
        // The factory is set after OnViewCreate and before subclasses call SetContentView, so
        // layouts they inflate go through DefaultTypeTextFactory.
        LayoutInflater!.Factory = new DefaultTypeTextFactory();
        UpdateOrientation();
    }

    public void UpdateOrientation(bool locked = false)
    {
        // A missing auto-rotate setting reads as 0, so it counts as rotation off. Example:
        // auto-rotate on and locked false gives Sensor; locked true, or auto-rotate off, gives
        // Nosensor.
        var canRotate = Android.Provider.Settings.System.GetInt(ContentResolver, Android.Provider.Settings.System.AccelerometerRotation, 0) == 1;
        RequestedOrientation = !canRotate || locked
            ? ScreenOrientation.Nosensor
            : ScreenOrientation.Sensor;
    }

    protected override void OnStart()
    {
        this.OnViewStart();
        base.OnStart();
    }

    protected override void OnRestart()
    {
        this.OnViewRestart();
        base.OnRestart();
    }

    protected override void OnStop()
    {
        this.OnViewStop();
        base.OnStop();
    }

    protected override void OnResume()
    {
        this.OnViewResume();
        base.OnResume();
            
        // The screen event is sent before the Play Services check, so it goes out even when a
        // services dialog follows; OnValidatePlayServicesSuccess runs only when the check passes.
        OnResumeViewChange();

        if (ValidateGooglePlayServices())
        {
            OnValidatePlayServicesSuccess();
        }

        SaveCrashData();

        Analytics.Event(new AnalyticsEvent("App Resumed"), true);
    }

    protected virtual void OnResumeViewChange()
    {
        if (!string.IsNullOrEmpty(analyticsView))
        {
            Analytics.Screen(analyticsView, AuthContext.PropertyMode.ToString(), true);
        }
    }

    protected override void OnPause()
    {
        this.OnViewPause();
        base.OnPause();
    }

    protected override void OnNewIntent(Android.Content.Intent? intent)
    {
        base.OnNewIntent(intent);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent? data)
    {
        // Request code 1776 with Ok reconnects the location service; request code 1 with Canceled
        // or Ok restarts location updates and publishes an ambient refresh without awaiting it.
        switch (requestCode)
        {
            case 1776:
                if (resultCode == Result.Ok)
                {
                    Get<ILocationService>().Connect();
                }

                break;
            case 1:
                if (resultCode == Result.Canceled || resultCode == Result.Ok)
                {
                    Get<ILocationService>().RestartLocationUpdates();

                    var messenger = Get<ITinyMessengerHub>();
                    _ = messenger.PublishAsync(new AmbientRefreshMessage(this));
                }

                break;
            default:
                // The Play Services code is consumed here and never reaches the base; only a
                // cancelled resolution finishes the activity.
                if (requestCode == GooglePlayServicesResolutionCode)
                {
                    if (resultCode == Result.Canceled)
                    {
                        Finish();
                    }
                }
                else
                {
                    base.OnActivityResult(requestCode, resultCode, data);
                }

                break;
        }
    }

    protected override void OnDestroy()
    {
        this.OnViewDestroy();
        base.OnDestroy();

        // Fire-and-forget: five seconds after destruction it forces a garbage collection, and
        // exceptions go to LogExceptions instead of being thrown.
        _ = Task.Run(async () =>
        {
            await Task.Delay(5.Seconds());
            GC.Collect();
        }).LogExceptions();
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        // An empty result array, as from a cancelled request, skips both the subclass handler and
        // the broadcast. A true return from HandlePermissionResult skips the broadcast and the
        // base call.
        if (grantResults.Length > 0)
        {
            if (HandlePermissionResult(requestCode, permissions, grantResults))
            {
                return;
            }

            var messenger = Get<ITinyMessengerHub>();
            _ = messenger.PublishAsync(new PermissionsChangedMessage(this, requestCode, permissions, grantResults));
        }

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    protected virtual bool HandlePermissionResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        // Denied results return false so they get broadcast, except code 512, which records its
        // outcome whether it is granted or not.
        if (!grantResults.AllGranted() && requestCode != 512)
        {
            return false;
        }

        switch (requestCode)
        {
            case PermissionHelper.REQUEST_CALL_PHONE_PERMISSION:
                // Each helper case reads a value stored in PermissionRequestData before the
                // request; the null-forgiving operator assumes that value was set.
                CallHelper.CallAfterPermissionsCheck(PermissionRequestData.PhoneNumber!);
                return true;

            case PermissionHelper.REQUEST_CONTACTS_PERMISSION:
                ContactsHelper.AddZENDENIXHelpDeskToContacts();
                return true;

            case PermissionHelper.REQUEST_REPORT_PERMISSION:
                ReportHelper.ViewReport(PermissionRequestData.Report!, null);
                return true;

            case PermissionHelper.REQUEST_PLAT_MAP_PERMISSION:
                PropertyActionHelper.DownloadPlatMap(PermissionRequestData.PropertyAddress!, PermissionRequestData.PlatMapUrl!);
                return true;
                
            case PermissionHelper.REQUEST_PROFILE_PHOTO_PERMISSION:
                // When SettingsHelper is not initialized, false lets the result fall through to
                // the PermissionsChangedMessage broadcast.
                if (SettingsHelper.IsInitialized)
                {
                    SettingsHelper.ProfileViewBuilder.AddPhoto();
                    return true;
                }
                return false;
                
            case PermissionHelper.REQUEST_PROFILE_LOGO_PERMISSION:
                if (SettingsHelper.IsInitialized)
                {
                    SettingsHelper.ProfileViewBuilder.AddLogo();
                    return true;
                }
                return false;
                
            case 512:
                // If request is cancelled, the result arrays are empty.
                var isGranted = grantResults.Length == 1 && grantResults[0] == Permission.Granted;
                // The Granted attribute holds bool.ToString output, "True" or "False".
                Analytics.Event(new AnalyticsEvent
                {
                    Action = "Location Services Enabled",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Granted", isGranted.ToString() },
                    }
                }, true);
                // Only a granted result restarts location updates and triggers an ambient refresh;
                // both paths return true, so code 512 is never broadcast.
                if (isGranted)
                {
                    var locationService = Get<ILocationService>();
                    locationService.RestartLocationUpdates(null);
                    var messenger = Get<ITinyMessengerHub>();
                    _ = messenger.PublishAsync(new AmbientRefreshMessage(this));
                }

                return true;
        }

        // Unknown request codes return false, so OnRequestPermissionsResult broadcasts them.
        return false;
    }

    protected virtual void OnValidatePlayServicesSuccess() { }

    private bool ValidateGooglePlayServices()
    {
        var result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
        // A user-resolvable error shows the Play Services dialog, whose result comes back through
        // OnActivityResult. Any other error shows a dialog whose only button finishes the
        // activity.
        if (result != ConnectionResult.Success)
        {
            if (GoogleApiAvailability.Instance.IsUserResolvableError(result))
            {
                ShowPlayServicesErrorDialog(result);
            }
            else
            {
                this.CustomDialogBuilder().Show(new NotificationArgs
                {
                    Title = "Google Play Services Required",
                    Message = "Unfortunately, this device is not supported.",
                    PositiveButtonText = "OK",
                    PositiveAction = Finish,
                    HideNegativeButton = true,
                    PositiveButtonStyle = NotificationArgs.ButtonStyle.RedWithWhiteText,
                });
            }

            return false;
        }

        return true;
    }

    public void ShowPlayServicesErrorDialog(int code)
    {
        GoogleApiAvailability.Instance.GetErrorDialog(this, code, GooglePlayServicesResolutionCode)!.Show();
    }

    private void SaveCrashData()
    {
        // Waits one second on a thread-pool thread before handing the content view to
        // AppCenterLoggingSink; the task is not awaited.
        Task.Run(async () => 
        {
            await Task.Delay(1000);
            AppCenterLoggingSink.SaveCrashData(ContentView);
        });
    }

    public void Log(string message)
    {
        // Logs at Debug level through the logging service resolved in the constructor.
        loggingService.Log(Debug, message);
    }
        
    /// <summary>
    /// Defaults to AuthContext's current property mode; subclasses may override it.
    /// </summary>
    public virtual PropertyMode PropertyMode => AuthContext.PropertyMode;
}
