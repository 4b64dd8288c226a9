/*
 * Drives the sign-in screen through the simulated device's text fields and taps, then checks where
 * the app lands, which toasts it shows and the token state in AuthContext. A successful sign-in
 * needs LinkThisDevice first, because it adds this device's id to the user record on the test
 * host's API. SignIn and AtHome are also used by the other test classes. The API object is locked
 * whenever it is read or changed, because the app's calls reach it from other threads. The
 * usage-log test moves the saved last-log date back so the app passes its thirty-minute window
 * without waiting.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Views;
using Xunit;
using ZendenixApi;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using AndroidDevice = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // Sign in / sign out, usage log, the data-call exception handler.
    public class ApiSignInTests
    {
        /// <summary>
        /// Adds a linked device record with this device's DeviceHelper.DeviceId to the user with
        /// that email. First throws if there is no such user, and a second call adds a second
        /// record.
        /// </summary>
        internal static void LinkThisDevice(string email)
        {
            lock (TestHost.Api)
            {
                TestHost.Api.Users.First(u => u.Email == email).Devices.Add(new ApiDevice { DeviceId = DeviceHelper.DeviceId, DeviceName = "Test device", IsLinked = true, LastUsedDate = DateTime.UtcNow });
            }
        }

        /// <summary>
        /// Only fills the fields and taps. The sign-in finishes asynchronously, so callers wait for
        /// its outcome themselves.
        /// </summary>
        internal static void SignIn(string email, string password = "secret")
        {
            AndroidDevice.Type("txtEmail", email);
            AndroidDevice.Type("txtPassword", password);
            AndroidDevice.Tap("btnSignIn");
        }

        /// <summary>
        /// All three conditions must hold: the secure activity is on top, its sign-in panel is gone
        /// and NavigationHelper has a current fragment.
        /// </summary>
        internal static bool AtHome() =>
            AndroidDevice.Top is SecureActivity && AndroidDevice.Find("signInPanel").Visibility == ViewStates.Gone && NavigationHelper.CurrentFragment != null;

        static bool Toasted(string text) => AndroidDevice.Toasts.Any(t => t.Contains(text));

        /// <summary>
        /// The count is read under the same lock the API uses while the app's session calls add
        /// events.
        /// </summary>
        static int SessionEvents()
        {
            lock (TestHost.Api)
            {
                return TestHost.Api.SessionEvents.Count;
            }
        }

        [Fact]
        public void SignInLandsHomeAndLogoutShowsTheSignInPanel()
        {
            TestHost.Start(tablet: false);
            Assert.Equal(ViewStates.Visible, AndroidDevice.Find("signInPanel").Visibility);
            LinkThisDevice("agent@example.com");

            SignIn("agent@example.com");

            Assert.True(TestHost.WaitFor(AtHome));
            Assert.IsType<AmbientFragment>(NavigationHelper.CurrentFragment);
            Assert.False(AuthContext.IsAccessTokenExpired);

            // Resetting and starting the app's assembly again acts as a cold start. Landing home
            // without typing anything shows that the session was restored from saved settings.
            AndroidDevice.Reset();
            AndroidDevice.IsTablet = false;
            AndroidDevice.Start(typeof(SecureActivity).Assembly);
            Assert.True(AtHome());

            AndroidDevice.Tap("ambientSettingsButton");
            // Row 3 of the settings list opens the screen that holds the sign-out control.
            AndroidDevice.Item("settingsList", 3);
            AndroidDevice.Tap("accessSignOut");

            // Logging out brings the secure activity back with the "zendenix:logout" extra set and
            // the sign-in panel visible. The token is expired afterwards, and signing in again
            // still works.
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Top is SecureActivity top && top.Intent.GetBooleanExtra("zendenix:logout", false)
                && AndroidDevice.Find("signInPanel").Visibility == ViewStates.Visible));
            Assert.True(AuthContext.IsAccessTokenExpired);
            SignIn("agent@example.com");
            Assert.True(TestHost.WaitFor(AtHome));
        }

        [Fact]
        public void WrongPasswordShowsAnErrorAndAnEmptyFieldAWarning()
        {
            TestHost.Start(tablet: false);

            // Only the email is typed, so the empty password produces the local warning toast.
            AndroidDevice.Type("txtEmail", "agent@example.com");
            AndroidDevice.Tap("btnSignIn");
            Assert.True(Toasted("Please enter your email address and password."));

            SignIn("agent@example.com", "wrong");
            Assert.True(TestHost.WaitFor(() => Toasted("The email address or password is incorrect.")));
            Assert.False(AtHome());
            // A rejected password leaves the token expired and the app off the home screen.
            Assert.True(AuthContext.IsAccessTokenExpired);
        }

        /// <summary>
        /// Writes a last-log date 31 minutes back, one minute past the window, and saves it before
        /// the start so the restarted app reads it.
        /// </summary>
        static void RestartAfterHalfAnHour()
        {
            AndroidDevice.Reset();
            AuthContext.Settings.LastSessionLogDate = DateTime.UtcNow.AddMinutes(-31);
            AuthContext.Settings.SaveClientSettings();
            AndroidDevice.Start(typeof(SecureActivity).Assembly);
        }

        [Fact]
        public void UsageLogIsSentOnceWithinThirtyMinutesAndNotWithAnExpiredToken()
        {
            TestHost.Start(tablet: false);
            LinkThisDevice("agent@example.com");
            SignIn("agent@example.com");
            Assert.True(TestHost.WaitFor(AtHome));
            var before = SessionEvents();

            RestartAfterHalfAnHour();
            Assert.True(TestHost.WaitFor(AtHome));
            // Exactly one new event: the restart past the window sends one usage log.
            Assert.True(TestHost.WaitFor(() => SessionEvents() == before + 1));

            AndroidDevice.Reset();
            AndroidDevice.Start(typeof(SecureActivity).Assembly);
            // An immediate restart is inside the window, so the count must not change. The sleep
            // gives any extra send time to arrive before the check.
            Thread.Sleep(500);
            Assert.Equal(before + 1, SessionEvents());

            // After logout the token is expired. The next half-hour restart still updates
            // LastSessionLogDate to about now, but it sends no event.
            AndroidDevice.RunOnUi(NavigationHelper.Logout);
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Top.Intent.GetBooleanExtra("zendenix:logout", false)));
            RestartAfterHalfAnHour();
            Assert.True(TestHost.WaitFor(() => AuthContext.Settings.LastSessionLogDate > DateTime.UtcNow.AddMinutes(-1)));
            Thread.Sleep(300);
            Assert.Equal(before + 1, SessionEvents());
        }

        [Fact]
        public void NetworkFailuresAreHandledAndOtherErrorsAreNot()
        {
            TestHost.Start(tablet: false);

            // The three Java network, TLS and IO exceptions return true, meaning they are handled.
            // A plain .NET exception returns false and is left to the caller.
            Assert.True(BaseDataService.HandleException(new Java.Net.UnknownHostException("host")));
            Assert.True(BaseDataService.HandleException(new Javax.Net.Ssl.SSLHandshakeException("handshake")));
            Assert.True(BaseDataService.HandleException(new Java.IO.IOException("io")));
            Assert.False(BaseDataService.HandleException(new InvalidOperationException()));

            // The device is taken offline inside try/finally, so it goes back online even if the
            // wait fails.
            AndroidDevice.Online = false;
            try
            {
                SignIn("agent@example.com");
                Assert.True(TestHost.WaitFor(() => Toasted("Unable to sign in.")));
            }
            finally
            {
                AndroidDevice.Online = true;
            }
        }
    }
}
