using Android;
using Android.Content.PM;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// The device location through the location service. Asking the user to enable location
    /// goes through ActivityBase's result handlers: permission 512, location settings request 1.
    /// </summary>
    public class GpsHelper
    {
        const int LOCATION_PERMISSION_REQUEST = 512;
        const int LOCATION_SETTINGS_REQUEST = 1;

        // The application that was asked: one prompt per run of the app.
        static Context promptedApplication;

        static ILocationService LocationService => ServiceLocator.Get<ILocationService>();

        public bool CanGetLocation => LocationService.CanGetLocation;

        public GeoPointModel GetCurrentLocation(bool promptIfUnavailable = false)
        {
            if (promptIfUnavailable && !CanGetLocation)
            {
                Prompt();
            }

            return LocationService.LastLocation;
        }

        /// <summary>
        /// False (stop loading) only the first time location is unavailable in this run, when the user is asked.
        /// </summary>
        public bool PromptIfNoLocationOnce()
        {
            if (CanGetLocation || promptedApplication == Android.App.Application.Context)
            {
                return true;
            }

            promptedApplication = Android.App.Application.Context;
            Prompt();
            return false;
        }

        static void Prompt()
        {
            var activity = ApplicationContext.Activity;
            if (activity == null)
            {
                return;
            }

            if (activity.CheckSelfPermission(Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                activity.RequestPermissions(new[] { Manifest.Permission.AccessFineLocation }, LOCATION_PERMISSION_REQUEST);
            }
            else
            {
                activity.TryLaunchIntentForResult(new Intent(Android.Provider.Settings.ActionLocationSourceSettings), LOCATION_SETTINGS_REQUEST);
            }
        }
    }
}
