/*
 * Builds and fills the account access settings view. Create wires the buttons once: managing
 * devices opens device registration for the profile's primary e-mail, and sign out goes through
 * NavigationHelper.Logout. Populate can be called again on the same view and writes the e-mail and
 * device allowance from the current AuthContext profile.
 */
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "Access to ZENDENIX": the signed-in e-mail, the linked devices (device registration in
    /// edit mode) and sign out.
    /// </summary>
    public class AccessViewBuilder
    {
        public View Create()
        {
            var view = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_access, null);
            view.FindViewById<Button>(Resource.Id.accessManageDevices).Click += (sender, e) =>
            {
                // The activity is read at click time rather than captured in Create, so the
                // current foreground activity starts registration.
                var activity = ApplicationContext.Activity;
                var intent = new Intent(activity, typeof(DeviceRegistrationActivity));
                intent.PutExtra(DeviceRegistrationActivity.EXTRA_EMAIL_ADDRESS, AuthContext.Profile?.PrimaryEmailAddress);
                activity.StartActivity(intent);
            };
            view.FindViewById<Button>(Resource.Id.accessSignOut).Click += (sender, e) => NavigationHelper.Logout();
            return view;
        }

        public void Populate(View view)
        {
            var profile = AuthContext.Profile;
            view.FindViewById<TextView>(Resource.Id.accessEmail).Text = profile?.PrimaryEmailAddress;
            // A null profile, or one without unlimited devices, shows the limit text built from
            // MAX_DEVICES.
            view.FindViewById<TextView>(Resource.Id.accessDevices).Text = profile != null && profile.UnlimitedDevices
                ? "Unlimited devices"
                : $"Up to {DeviceRegistrationActivity.MAX_DEVICES} devices";
        }
    }
}
