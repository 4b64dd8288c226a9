/*
 * Drives the settings screen, the voice search toggle and the password strength control through
 * the test device, then checks what the app and the in-process API hold afterwards. Each test
 * starts a fresh app and server. Home links the device and signs in, and OpenSettings continues
 * from there to the settings fragment. Helpers read server data under a lock on TestHost.Api and
 * views under Device.UiLock. Saves reach the server after the screen is left, so results are
 * polled with TestHost.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using static ZENDENIX.Tests.ApiSignInTests;
using Device = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // Settings screen, voice search input, password strength.
    [Collection("device")]
    public class SettingsTests
    {
        /// <summary>
        /// Starts the app, links and signs in the given account, then waits until home is shown. It
        /// also waits for no dialogs to be open, so later taps start from a settled screen.
        /// </summary>
        static void Home(bool tablet, string email = "agent@example.com")
        {
            TestHost.Start(tablet);
            LinkThisDevice(email);
            SignIn(email);
            Assert.True(TestHost.WaitFor(() => AtHome() && Device.Dialogs.Count == 0));
        }

        static void OpenSettings(bool tablet, string email = "agent@example.com")
        {
            Home(tablet, email);
            // Tablet and phone layouts expose different settings buttons, so the id is chosen by
            // form factor.
            Device.Tap(tablet ? "buttonSettings" : "ambientSettingsButton");
            Assert.IsType<SettingsFragment>(NavigationHelper.CurrentFragment);
        }

        static ExpandableListView List => (ExpandableListView)Device.Find("settingsList");

        /// <summary>
        /// Reads the group titles from the adapter under the UI lock. Each title's position is the
        /// index later passed to Device.Item to open that group.
        /// </summary>
        static List<string> Groups()
        {
            lock (Device.UiLock)
            {
                var adapter = List.ExpandableListAdapter;
                return Enumerable.Range(0, adapter.GroupCount).Select(g => adapter.GetGroup(g).ToString()).ToList();
            }
        }

        /// <summary>
        /// If Device.Find returns null, the cast stays null and the null-conditional yields null
        /// instead of throwing.
        /// </summary>
        static string Text(string id) => ((TextView)Device.Find(id))?.Text;

        /// <summary>
        /// Returns a user's stored setting for one mode, or null when either the mode or the name
        /// has no entry. The app's PropertyMode is cast to the API's enum, so the two must keep
        /// matching numeric values. Values are stored quoted, so a radius of 5 reads back as the
        /// string "5" including its quotes.
        /// </summary>
        static string Setting(string email, PropertyMode mode, string name)
        {
            lock (TestHost.Api)
            {
                var user = TestHost.Api.Users.First(u => u.Email == email);
                return user.Settings.TryGetValue((ZendenixApi.PropertyMode)mode, out var settings) && settings.TryGetValue(name, out var value) ? value : null;
            }
        }

        static ZendenixApi.PropertyMode? ApiMode(string email)
        {
            lock (TestHost.Api)
            {
                return TestHost.Api.Users.First(u => u.Email == email).Profile.PreferredPropertyMode;
            }
        }

        /// <summary>
        /// Reads the agent id of the first listing source from the default agent's profile extras.
        /// The ListingSources key and the AgentId property are both matched ignoring case.
        /// </summary>
        static string ApiAgentId()
        {
            static bool Named(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
            lock (TestHost.Api)
            {
                var sources = TestHost.Api.Users.First(u => u.Email == "agent@example.com").Profile.Extra.First(p => Named(p.Key, "ListingSources")).Value;
                return sources[0].EnumerateObject().First(p => Named(p.Name, "AgentId")).Value.GetString();
            }
        }

        [Fact]
        public void TabletModeSwitchAndUserSettingsAreSavedOnLeaving()
        {
            OpenSettings(tablet: true);
            // The tablet lists seven groups and already shows the welcome pager.
            Assert.Equal(new[] { "Welcome Guide", "Profile", "User Settings", "Access to ZENDENIX", "MLS / CIE Sources", "FAQs", "Legal" }, Groups());
            Assert.NotNull(Device.Find("Welcome_Pager"));
            var refreshed = 0;
            // Counts mode refresh messages so the test can show that the mode switch is announced
            // exactly once. The subscription is disposed when the test ends.
            using var token = ServiceLocator.Get<ITinyMessengerHub>().Subscribe<PropertyModeRefreshMessage>(m => refreshed++);

            // Toggling the mode only changes the screen; the server still reports Agent until the
            // screen is left.
            Device.Tap("PropertyTypeToggle");
            Device.Item("settingsList", 2);
            Assert.Equal("Settings for Web mode", Text("userSettingsMode"));
            ViewStates Indicator(int g) => List.GetChildAt(g).FindViewById(Resource.Id.ExpandCollapseIndicator).Visibility;
            // Group 0 shows its expand indicator, while the opened User Settings group does not.
            Assert.Equal((ViewStates.Visible, ViewStates.Invisible), (Indicator(0), Indicator(2)));
            Device.Check("userSettingsParcelBoundaries");
            // Seek position 4 is expected to store a radius of 5 miles, so positions sit one below
            // the mile value.
            Device.Seek("userSettingsSearchRadius", 4);
            // Picking entry 2 of the map type list is expected to save Hybrid.
            Device.Pick("userSettingsMapType", 2);
            Assert.Equal(ZendenixApi.PropertyMode.Agent, ApiMode("agent@example.com"));

            // Leaving the screen is what sends both the mode and the Web mode settings.
            Device.Back();

            // Once the radius has arrived, the mode and the refresh count are expected to be
            // final, so they are checked without waiting. The other two values are still polled.
            Assert.True(TestHost.WaitFor(() => Setting("agent@example.com", PropertyMode.Web, "SearchRadiusInMiles") != null));
            Assert.Equal(ZendenixApi.PropertyMode.Web, ApiMode("agent@example.com"));
            Assert.Equal(PropertyMode.Web, AuthContext.PropertyMode);
            Assert.Equal(1, refreshed);
            Assert.True(TestHost.WaitFor(() => Setting("agent@example.com", PropertyMode.Web, "MapDisplayMode") == "\"Hybrid\""
                && Setting("agent@example.com", PropertyMode.Web, "SearchResultsShowParcelBoundaries") == "\"True\""));
            Assert.Equal("\"5\"", Setting("agent@example.com", PropertyMode.Web, "SearchRadiusInMiles"));
            // The local settings object must agree with what the server received.
            var settings = (DroidUserSettings)AuthContext.Settings;
            Assert.True(settings.SearchResultsShowParcelBoundaries && settings.SearchRadiusInMiles == 5);
        }

        [Fact]
        public void TabletTestingIsListedWhenAllowedOrAfterFiveTapsOnTheVersion()
        {
            // An account allowed to test sees the Testing group at once, and its FAQ text targets
            // web mode.
            OpenSettings(tablet: true, "unlimited@example.com");
            Assert.Equal("Testing", Groups().Last());
            Device.Item("settingsList", 5);
            Assert.Contains("tablet support for web mode", Text("MainText"));

            OpenSettings(tablet: true);
            Device.Item("settingsList", 5);
            Assert.Contains("tablet support for agents", Text("MainText"));
            // Testing must stay hidden before every tap and appear only after the last of the
            // required taps on the version line.
            for (int i = 0; i < ContactViewBuilder.TAPS_TO_SHOW_TEST_SETTINGS; i++)
            {
                Assert.DoesNotContain("Testing", Groups());
                Device.Tap("contactVersion");
            }
            Assert.Equal("Testing", Groups().Last());

            // Once Testing is listed, it is group 7. The typed environment takes effect after
            // leaving the screen.
            Device.Item("settingsList", 7);
            Device.Type("testApiEnvironment", "Staging");
            Device.Back();
            Assert.True(TestHost.WaitFor(() => AuthContext.Settings.ApiEnvironment == "Staging"));
        }

        [Fact]
        public void PhoneOpensOneGroupAtATimeAndFaqsWelcomeAndLegalAsScreens()
        {
            OpenSettings(tablet: false);
            var list = List;
            // Group 1 is the profile.
            Device.Item("settingsList", 1);
            Assert.Equal("Alex Agent", Text("profileName"));
            Device.Tap("profileAddPhoto");
            Assert.True(TestHost.WaitFor(() => Device.Find("TakePhotoFromGallery") != null));
            Device.Tap("TakePhotoFromGallery");
            // Answers the gallery picker with a photo URI; no error dialog may follow.
            Device.AnswerResult(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://photos/1.jpg")));
            Assert.Empty(Device.Dialogs);
            Device.Item("settingsList", 3);
            // Opening group 3 collapses group 1, because the phone keeps one group open at a time.
            Assert.True(list.IsGroupExpanded(3) && !list.IsGroupExpanded(1));
            Assert.Equal("agent@example.com", Text("accessEmail"));
            Device.Tap("accessManageDevices");
            // Manage devices opens the registration screen, and closing it returns to the secure
            // activity.
            Assert.True(TestHost.WaitFor(() => Device.Top is DeviceRegistrationActivity && Device.Dialogs.Count == 0));
            Device.Tap("btnClose");
            Assert.IsType<SecureActivity>(Device.Top);

            // On the phone, FAQs, legal and welcome open separate screens instead of expanding,
            // which the final assertion checks.
            Device.Item("settingsList", 5);
            Assert.True(TestHost.WaitFor(() => Device.Top is SettingsTextActivity));
            Assert.Contains("phone support for agents", Text("tvText"));
            Device.Back();

            Device.Item("settingsList", 6);
            Assert.True(TestHost.WaitFor(() => Device.Top is SettingsLegalActivity));
            Device.Tap("legalPrivacyPolicy");
            Device.Tap("legalBack");

            Device.Item("settingsList", 0);
            Assert.IsType<WelcomeActivity>(Device.Top);
            Assert.False(list.IsGroupExpanded(5) || list.IsGroupExpanded(6) || list.IsGroupExpanded(0));
        }

        [Fact]
        public void ListingSourcesAreSavedOnlyWhenAnAgentIdChanged()
        {
            OpenSettings(tablet: false);
            // A source can come without an organization.
            lock (Device.UiLock)
                AuthContext.Profile.ListingSources[0].Organization = null;
            // With nothing edited, saving must report that there are no changes.
            Device.Item("settingsList", 4);
            Device.Tap("listingSourcesSave");
            Assert.Contains(Device.Toasts, t => t.Contains("No changes"));

            // Changing the agent id is what makes the save go through. Afterwards the source is
            // marked with IsAgentIdValid false.
            Device.Type("listingSourceAgentId", "ZZ999");
            Device.Tap("listingSourcesSave");
            Assert.True(TestHost.WaitFor(() => ApiAgentId() == "ZZ999"));
            Assert.False(AuthContext.Profile.ListingSources[0].IsAgentIdValid);
        }

        [Fact]
        public void VoiceSearchListensAgainAfterAnyResultAndTheResultReplacesTheText()
        {
            Home(tablet: false);
            var fragment = NavigationHelper.CurrentFragment;
            // Builds a minimal layout carrying the search text and voice toggle ids, and routes
            // the fragment's activity results to the builder.
            var layout = new LinearLayout(Device.Top);
            var text = new EditText(Device.Top) { Id = Resource.Id.SearchText, Text = "old" };
            var toggle = new CachedImageView(Device.Top, null) { Id = Resource.Id.VoiceToggle };
            layout.AddView(text);
            layout.AddView(toggle);
            var builder = new VoiceRecordingBuilder(layout);
            builder.Initialize();
            fragment.ActivityResult += builder.HandleVoiceCommandResult;
            // Counts the speech recognition intents sent so far.
            int Recognitions() => Device.Intents.Count(i => i.Action == Android.Speech.RecognizerIntent.ActionRecognizeSpeech);

            Device.RunOnUi(() => toggle.PerformClick());
            Assert.Equal(1, Recognitions());
            // A cancelled result must still let the next tap start listening again.
            Device.AnswerResult(Result.Canceled);
            Device.RunOnUi(() => toggle.PerformClick());
            Assert.Equal(2, Recognitions());

            var answer = new Intent();
            answer.PutStringArrayListExtra(Android.Speech.RecognizerIntent.ExtraResults, new List<string> { "123 Main St" });
            // A successful result replaces the old text with the recognized phrase.
            Device.AnswerResult(Result.Ok, answer);
            Assert.Equal("123 Main St", text.Text);
            Device.RunOnUi(() => toggle.PerformClick());
            Assert.Equal(3, Recognitions());
        }

        [Fact]
        public void PasswordStrengthNeedsAllFourRules()
        {
            TestHost.Start(tablet: false);
            // Valid means at least eight characters, upper and lower case, and a digit or a
            // symbol. For example, Abcdefgh fails for lacking a digit or symbol, while Abc1! fails
            // on length alone.
            var cases = new Dictionary<string, bool>
            {
                [""] = false, ["Abc1!"] = false, ["abcdefg1"] = false, ["ABCDEFG1"] = false, ["Abcdefgh"] = false, ["Abcdefg1"] = true, ["Abcdefg!"] = true
            };
            Device.RunOnUi(() =>
            {
                var strength = new PasswordStrength(Device.Top, null);
                var lengthIcon = strength.FindViewById<ImageView>(Resource.Id.password_strength_icon1);
                // The length icon shows unmet before any password is set.
                Assert.Equal(Resource.Drawable.password_rule_unmet, lengthIcon.ImageResource);
                foreach (var (password, valid) in cases)
                {
                    strength.Password = password;
                    Assert.Equal(valid, strength.IsValid);
                    // The length icon follows only the length rule and is met from eight
                    // characters on.
                    Assert.Equal(password.Length >= 8 ? Resource.Drawable.password_rule_met : Resource.Drawable.password_rule_unmet, lengthIcon.ImageResource);
                }
            });
        }
    }
}
