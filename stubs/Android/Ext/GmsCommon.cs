// Stand-in for Google Play Services Base: Android.Gms.Common (Play Services always answer that they are available).
using Android.App;
using Android.Content;

namespace Android.Gms.Common;

public static partial class ConnectionResult
{
    public const int Success = 0;
    public const int ServiceMissing = 1;
    public const int ServiceVersionUpdateRequired = 2;
    public const int ServiceDisabled = 3;
    public const int ServiceInvalid = 9;
}

public partial class GoogleApiAvailability : Java.Lang.Object
{
    public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
    public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled || errorCode == ConnectionResult.ServiceInvalid;
    /// <summary>
    /// Any code other than success gives a blank dialog here, with no message or button, unlike
    /// Play Services' error dialog.
    /// </summary>
    public Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => errorCode == ConnectionResult.Success ? null : new Dialog(activity);
}
