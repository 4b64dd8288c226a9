/*
 * Drives the Android app through the AndroidDevice host and the API server that TestHost starts,
 * checking app start and upgrade, device registration, the welcome guide, the settings text screen
 * and the handling of permission answers. Tests call TestHost.Start first. Restart then relaunches
 * the app over the same stored settings and cache, so the upgrade tests can see what one launch
 * leaves for the next. Server data is read and changed under a lock on TestHost.Api, as the
 * server's handlers lock their state. Work done on the UI thread or in the background is checked
 * by polling with TestHost.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using AndroidDevice = Android.Host.Device;
using static ZENDENIX.Tests.ApiSignInTests;

namespace ZENDENIX.Tests
{
    // App start and upgrade, device registration, welcome guide, settings text, permission answers.
    public class ActivitiesTests
    {
        /// <summary>
        /// Resets the host device and launches the assembly of SecureActivity again as a phone. The
        /// upgrade tests rely on stored settings and cache entries surviving this: the second
        /// launch in UpgradeHandlersRunOnceFromAnOlderBuild expects the entry "k" to still be
        /// there.
        /// </summary>
        static void Restart()
        {
            AndroidDevice.Reset();
            AndroidDevice.IsTablet = false;
            AndroidDevice.Start(typeof(SecureActivity).Assembly);
        }

        /// <summary>
        /// Leaves the stored state a build 505 install would have: that build number, a sign-in
        /// token that expires minutesLeft minutes from now, and a cache entry "k" that the upgrade
        /// is expected to clear.
        /// </summary>
        static void StoreOlderBuildWithSignIn(double minutesLeft)
        {
            var settings = ServiceLocator.Get<ISettingsService>();
            settings.Save(AppDataUpdateService.BUILD_NUMBER_KEY, 505);
            settings.Save("auth-access-token", new AccessTokenModel { Token = "t", Expiration = DateTime.UtcNow.AddMinutes(minutesLeft) });
            ServiceLocator.Get<ICacheService>().Set("k", 1);
        }

        /// <summary>
        /// The first launch after build 505 must clear the cache, expire the 90-minute token and
        /// store 514 as the build number. A fresh "k" must then survive a second launch, which
        /// shows the upgrade handlers do not run again once the stored build is current.
        /// </summary>
        [Fact]
        public void UpgradeHandlersRunOnceFromAnOlderBuild()
        {
            TestHost.Start(tablet: false);
            StoreOlderBuildWithSignIn(90);

            Restart();
            Assert.False(ServiceLocator.Get<ICacheService>().TryGet<int>("k", out _));
            Assert.True(AuthContext.IsAccessTokenExpired);
            Assert.Equal(514, ServiceLocator.Get<ISettingsService>().Get<int?>(AppDataUpdateService.BUILD_NUMBER_KEY, () => null));

            ServiceLocator.Get<ICacheService>().Set("k", 1);
            Restart();
            Assert.True(ServiceLocator.Get<ICacheService>().TryGet<int>("k", out _));
        }

        /// <summary>
        /// Same setup with 45 minutes left instead of 90: after the upgrade this token must still
        /// be valid.
        /// </summary>
        [Fact]
        public void UpgradeKeepsASignInWithLessThanAnHourLeft()
        {
            TestHost.Start(tablet: false);
            StoreOlderBuildWithSignIn(45);

            Restart();
            Assert.False(AuthContext.IsAccessTokenExpired);
        }

        /// <summary>
        /// Walks the lvDevices view tree depth first and collects every CheckBox in visiting order,
        /// so index 0 is the first row found and a nested group is finished before its later
        /// siblings.
        /// </summary>
        static List<CheckBox> DeviceRows()
        {
            var result = new List<CheckBox>();
            void Walk(View view)
            {
                if (view is CheckBox check) result.Add(check);
                if (view is ViewGroup group)
                    for (var i = 0; i < group.ChildCount; i++) Walk(group.GetChildAt(i));
            }
            Walk(AndroidDevice.Find("lvDevices"));
            return result;
        }

        static string Header() => ((TextView)AndroidDevice.Find("tvDescription")).Text;

        /// <summary>
        /// Returns the ids of the user's linked devices, sorted so the comparison does not depend
        /// on the order of the server's device list. First throws if no user has this email.
        /// </summary>
        static List<string> Linked(string email)
        {
            lock (TestHost.Api)
            {
                return TestHost.Api.Users.First(u => u.Email == email).Devices.Where(d => d.IsLinked).Select(d => d.DeviceId).OrderBy(d => d).ToList();
            }
        }

        /// <summary>
        /// Both conditions are awaited: the registration screen must be on top and its header must
        /// already have text before any row is read.
        /// </summary>
        static void OpenRegistration(string email)
        {
            TestHost.Start(tablet: false);
            SignIn(email);
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Top is DeviceRegistrationActivity && !string.IsNullOrEmpty(Header())));
        }

        /// <summary>
        /// Six rows, of which the first four start checked. Saving must leave exactly busy-2,
        /// busy-3, busy-4 and this device's id linked on the server, reach the home screen and
        /// clear the not-linked flag.
        /// </summary>
        [Fact]
        public void RegistrationUnlinksTheOldestOfFourAndSavesTheLinkedIds()
        {
            OpenRegistration("busy@example.com");
            Assert.Contains("Nexus 5", Header());
            Assert.Equal(new[] { true, true, true, true, false, false }, DeviceRows().Select(c => c.Checked));

            AndroidDevice.Tap("btnSave");

            Assert.True(TestHost.WaitFor(AtHome));
            Assert.Equal(new[] { "busy-2", "busy-3", "busy-4", DeviceHelper.DeviceId }.OrderBy(d => d), Linked("busy@example.com"));
            Assert.False(AuthContext.IsDeviceNotLinked);
        }

        /// <summary>
        /// Unchecking row 0 and saving gives the "cannot be unlinked" toast. Checking row 0 again
        /// and also checking row 4 makes five checked rows, which gives the "No more than 4" toast,
        /// and the registration screen stays on top.
        /// </summary>
        [Fact]
        public void RegistrationWarnsOnUnlinkingThisDeviceOrMoreThanFour()
        {
            OpenRegistration("busy@example.com");

            DeviceRows()[0].PerformClick();
            AndroidDevice.Tap("btnSave");
            Assert.Contains(AndroidDevice.Toasts, t => t.Contains("cannot be unlinked"));

            DeviceRows()[0].PerformClick();
            DeviceRows()[4].PerformClick();
            AndroidDevice.Tap("btnSave");
            Assert.Contains(AndroidDevice.Toasts, t => t.Contains("No more than 4"));
            Assert.IsType<DeviceRegistrationActivity>(AndroidDevice.Top);
        }

        /// <summary>
        /// For this user every row starts checked and the header is the plain linking message.
        /// Close returns to the sign-in panel, changes none of the 5 links on the server and leaves
        /// the token expired, so the sign-in is not completed.
        /// </summary>
        [Fact]
        public void UnlimitedProfileUnlinksNobodyAndCloseCancels()
        {
            OpenRegistration("unlimited@example.com");
            Assert.Equal("This device will be linked to your account.", Header());
            Assert.All(DeviceRows(), c => Assert.True(c.Checked));

            AndroidDevice.Tap("btnClose");

            Assert.True(TestHost.WaitFor(() => AndroidDevice.Top is SecureActivity));
            Assert.Equal(ViewStates.Visible, AndroidDevice.Find("signInPanel").Visibility);
            Assert.Equal(5, Linked("unlimited@example.com").Count);
            Assert.True(AuthContext.IsAccessTokenExpired);
        }

        /// <summary>
        /// The guide opens with Settings as its source, and the analytics event must carry that
        /// source. CurrentItem counts from zero, so item 2 is page 3/3. After Done the pager must
        /// have no child views left.
        /// </summary>
        [Fact]
        public void WelcomeGuideShowsItsPagesAndReleasesThemOnClose()
        {
            TestHost.Start(tablet: false);
            var intent = new Intent(AndroidDevice.Top, typeof(WelcomeActivity)).PutExtra(WelcomeActivity.EXTRA_SOURCE, "Settings");
            AndroidDevice.RunOnUi(() => AndroidDevice.Top.StartActivity(intent));
            var pager = (ViewPager)AndroidDevice.Find("pager");
            Assert.Contains("page 1/3", AndroidDevice.Dump());

            AndroidDevice.RunOnUi(() => pager.CurrentItem = 2);
            Assert.Contains("page 3/3", AndroidDevice.Dump());
            Assert.Contains("Save and Share", AndroidDevice.Dump());
            var analytics = (AnalyticsService)ServiceLocator.Get<IAnalyticsService>();
            Assert.Contains(analytics.Events, e => e.Action == "Welcome Guide Viewed" && e.Attributes["Source"] == "Settings");

            AndroidDevice.Tap("btnWelcomeDone");

            Assert.IsType<SecureActivity>(AndroidDevice.Top);
            Assert.Equal(0, ((ViewGroup)pager).ChildCount);
        }

        /// <summary>
        /// The HTML text holds one link. Exactly one span may exist over the whole text, and it
        /// must be a NoUnderlineUrlSpan that keeps the tel: URL and covers just the word "support".
        /// </summary>
        [Fact]
        public void SettingsTextShowsTitleAndLinksWithoutUnderlines()
        {
            TestHost.Start(tablet: false);
            var intent = new Intent(AndroidDevice.Top, typeof(SettingsTextActivity))
                .PutExtra(SettingsTextActivity.EXTRA_TITLE, "FAQs")
                .PutExtra(SettingsTextActivity.EXTRA_TEXT, "<p>Call <a href='tel:5550100'>support</a></p>");
            AndroidDevice.RunOnUi(() => AndroidDevice.Top.StartActivity(intent));

            Assert.Equal("FAQs", ((TextView)AndroidDevice.Find("tvTitle")).Text);
            var text = (Android.Text.SpannableString)((TextView)AndroidDevice.Find("tvText")).TextFormatted;
            var link = Assert.IsType<NoUnderlineUrlSpan>(Assert.Single(text.GetSpans(0, text.Length(), null)));
            Assert.Equal("tel:5550100", link.URL);
            Assert.Equal("support", text.ToString().Substring(text.GetSpanStart(link), text.GetSpanEnd(link) - text.GetSpanStart(link)));
            Assert.Contains(((AnalyticsService)ServiceLocator.Get<IAnalyticsService>()).Events, e => e.Action == "Info Viewed" && e.Attributes["Title"] == "FAQs");

            AndroidDevice.Tap("btnBack");
            Assert.IsType<SecureActivity>(AndroidDevice.Top);
        }

        /// <summary>
        /// Subscribes before the permission result is delivered, so messages published during the
        /// call are caught. The list is locked because the handler may run on another thread, and
        /// it may still grow after it is returned, so callers poll it with WaitFor.
        /// </summary>
        static List<PermissionsChangedMessage> Answer(int requestCode, Permission answer)
        {
            var published = new List<PermissionsChangedMessage>();
            ServiceLocator.Get<ITinyMessengerHub>().Subscribe<PermissionsChangedMessage>(m => { lock (published) published.Add(m); });
            AndroidDevice.RunOnUi(() => AndroidDevice.Top.OnRequestPermissionsResult(requestCode, new[] { "p" }, new[] { answer }));
            return published;
        }

        /// <summary>
        /// Request code 511 granted dials the stored phone number and publishes no change message;
        /// 515 opens an insert for the help desk contact.
        /// </summary>
        [Fact]
        public void GrantedPermissionsContinueTheirAction()
        {
            TestHost.Start(tablet: false);
            PermissionRequestData.PhoneNumber = "555-010-0199";
            Assert.Empty(Answer(511, Permission.Granted));
            Assert.Contains(AndroidDevice.Intents, i => i.Action == Intent.ActionDial && i.Data.ToString() == "tel:555-010-0199");

            Answer(515, Permission.Granted);
            Assert.Contains(AndroidDevice.Intents, i => i.Action == "android.intent.action.INSERT" && i.GetStringExtra("name") == "ZENDENIX Help Desk");

            LinkThisDevice("agent@example.com");
            SignIn("agent@example.com");
            Assert.True(TestHost.WaitFor(AtHome));
            lock (TestHost.Api)
            {
                // The server sets a report's ReadyDate to the request time plus
                // ReportGenerationTime, so zero makes the report ready as soon as it is requested.
                TestHost.Api.ReportGenerationTime = TimeSpan.Zero;
            }
            var report = DataSdk.Reports.RequestReportAsync(new ReportRequestInputModel { PropertyId = 1001, ReportType = ReportType.Tenant }).Result;
            PermissionRequestData.PropertyAddress = "1 Main St";
            PermissionRequestData.PlatMapUrl = $"api/reports/{report.ReportId}/file";
            Answer(522, Permission.Granted);
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Intents.Any(i => i.Action == Intent.ActionChooser)));
            // Counting the intents first lets the next wait require a new chooser intent from the
            // queued report, rather than the one already sent for code 522.
            var sent = AndroidDevice.Intents.Count;
            ReportHelper.AddToQueue(new PropertySearchDetailViewModel { PropertyId = 1001 }, ReportType.Tenant, report.ReportId.Value);
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Intents.Count > sent && AndroidDevice.Intents.Last().Action == Intent.ActionChooser));

            var refreshed = false;
            ServiceLocator.Get<ITinyMessengerHub>().Subscribe<AmbientRefreshMessage>(m => refreshed = true);
            // Code 512 granted also publishes no change message; it must instead cause an ambient
            // refresh and a location analytics event with Granted set to True.
            Assert.Empty(Answer(512, Permission.Granted));
            Assert.True(TestHost.WaitFor(() => refreshed));
            Assert.Contains(((AnalyticsService)ServiceLocator.Get<IAnalyticsService>()).Events, e => e.Action == "Location Services Enabled" && e.Attributes["Granted"] == "True");
        }

        /// <summary>
        /// With location off, GetCurrentLocation(true) returns null. Turning it on and answering Ok
        /// to the settings result must publish one location that matches the device's latitude, and
        /// moving the device must publish a second one.
        /// </summary>
        [Fact]
        public void LocationSettingsResultRestartsUpdatesAndLocationChangesArePublished()
        {
            TestHost.Start(tablet: false, () => AndroidDevice.LocationEnabled = false);
            try
            {
                AndroidDevice.SetPermission(Android.Manifest.Permission.AccessFineLocation, true);
                var locations = new List<GeoPointModel>();
                ServiceLocator.Get<ITinyMessengerHub>().Subscribe<LocationChangedMessage>(m => { lock (locations) locations.Add(m.Content); });
                Assert.Null(new GpsHelper().GetCurrentLocation(true));

                AndroidDevice.LocationEnabled = true;
                AndroidDevice.AnswerResult(Android.App.Result.Ok);
                Assert.True(TestHost.WaitFor(() => locations.Count == 1));
                Assert.Equal((decimal)AndroidDevice.Latitude.Value, ServiceLocator.Get<ILocationService>().LastLocation.Latitude);

                AndroidDevice.SetLocation(47.61, -122.33);
                Assert.True(TestHost.WaitFor(() => locations.Count == 2 && locations[1].Latitude == 47.61m));
            }
            finally
            {
                // AndroidDevice is static, so location is turned back on even when an assertion
                // fails.
                AndroidDevice.LocationEnabled = true;
            }
        }

        /// <summary>
        /// A denied 511 must publish exactly one change message carrying that code, start no intent
        /// and log no location analytics event.
        /// </summary>
        [Fact]
        public void DeniedPermissionsOnlyPublishTheirChange()
        {
            TestHost.Start(tablet: false);
            PermissionRequestData.PhoneNumber = "555-010-0199";

            var published = Answer(511, Permission.Denied);

            Assert.True(TestHost.WaitFor(() => published.Count == 1));
            Assert.Equal(511, published[0].RequestCode);
            Assert.Empty(AndroidDevice.Intents);
            Assert.DoesNotContain(((AnalyticsService)ServiceLocator.Get<IAnalyticsService>()).Events, e => e.Action == "Location Services Enabled");
        }
    }
}
