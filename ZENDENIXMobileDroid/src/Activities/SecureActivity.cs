/*
 * Launcher sign-in screen. On create it goes straight home when the access token is unexpired, the
 * device is linked and the intent does not ask for a logout; otherwise it waits for e-mail and
 * password. Sign-in runs as a background task behind a wait dialog. Its result either goes home,
 * starts device registration (whose outcome returns through OnActivityResult) or shows an error.
 * Going home hides the sign-in panel, connects location if the token is valid, and redirects to
 * the tablet composite fragment or the phone ambient fragment.
 */
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Activities
{
    [Activity(MainLauncher = true, Theme = "@style/Theme.ZENDENIX", WindowSoftInputMode = SoftInput.StateHidden)]
    public class SecureActivity : AccountActivityBase
    {
        /// <summary>
        /// Intent extra; when true, the screen stays on sign-in even with a valid token and a
        /// linked device.
        /// </summary>
        public const string EXTRA_LOGOUT = "zendenix:logout";

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            analyticsView = "Sign In";
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.secure_activity);

            FindViewById<Button>(Resource.Id.btnSignIn).Click += (_, _) => SignIn();

            // A null Intent counts as no logout request.
            var logout = Intent != null && Intent.GetBooleanExtra(EXTRA_LOGOUT, false);
            if (!logout && !AuthContext.IsAccessTokenExpired && !AuthContext.IsDeviceNotLinked)
            {
                GoHome();
            }
        }

        /// <summary>
        /// Connects the location service only while the access token is unexpired; GoHome also
        /// calls this directly.
        /// </summary>
        protected override void OnValidatePlayServicesSuccess()
        {
            if (!AuthContext.IsAccessTokenExpired)
            {
                ServiceLocator.Get<ILocationService>().Connect();
            }
        }

        private void SignIn()
        {
            // Only the e-mail is trimmed; the password is used exactly as typed, and whitespace in
            // it counts as content.
            var email = FindViewById<EditText>(Resource.Id.txtEmail).Text?.Trim();
            var password = FindViewById<EditText>(Resource.Id.txtPassword).Text;
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                this.NotificationDialogBuilder().Warning(Resource.String.sign_in_fields_required);
                return;
            }

            // Runs through Task.Run, so the navigation in the success and registration branches is
            // posted back to the UI thread with RunOnUi.
            async Task SignInAsync()
            {
                var result = await DataService.Auth.SignInAsync(email, password);
                // A null result falls to the default branch and shows the generic sign-in error.
                switch (result?.Status)
                {
                    case SignInStatus.Success:
                        this.RunOnUi(GoHome);
                        break;
                    case SignInStatus.DeviceNotLinked:
                        this.RunOnUi(() =>
                        {
                            var intent = new Intent(this, typeof(DeviceRegistrationActivity));
                            intent.PutExtra(DeviceRegistrationActivity.EXTRA_EMAIL_ADDRESS, email);
                            // This request code is matched in OnActivityResult, which then either
                            // goes home or clears the sign-in.
                            StartActivityForResult(intent, DeviceRegistrationActivity.ACTIVITY_DEVICE_REGISTRATION_1);
                        });
                        break;
                    case SignInStatus.InvalidCredentials:
                        this.NotificationDialogBuilder().Error(Resource.String.sign_in_failed);
                        break;
                    default:
                        this.NotificationDialogBuilder().Error(Resource.String.sign_in_error);
                        break;
                }
            }

            this.WaitForTask(Task.Run(SignInAsync).LogExceptions(), "Signing in...", "Error signing in");
        }

        private void GoHome()
        {
            ApplicationContext.Activity = this;
            FindViewById<View>(Resource.Id.signInPanel).Visibility = ViewStates.Gone;
            OnValidatePlayServicesSuccess();
            if (ScreenHelper.IsTablet)
            {
                NavigationHelper.Redirect<TabletAmbientCompositeFragment, TabletPropertyResultsBundle>(new CompositionContext(), NavigationContext.Default());
            }
            else
            {
                NavigationHelper.Redirect<AmbientFragment>();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            if (requestCode == DeviceRegistrationActivity.ACTIVITY_DEVICE_REGISTRATION_1)
            {
                if (resultCode == Result.Ok)
                {
                    GoHome();
                }
                else
                {
                    // Any result other than Ok, including the user backing out of registration,
                    // clears AuthContext.
                    AuthContext.Clear(true);
                }
                // Returns without calling base, so only this activity handles the registration
                // request code.
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Back pops fragment navigation first; the activity itself is only left when no
            // fragment is shown.
            if (NavigationHelper.InFragment)
            {
                NavigationHelper.Back(this);
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
