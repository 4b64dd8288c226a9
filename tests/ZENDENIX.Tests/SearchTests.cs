/*
 * Checks the distance, travel-time and broker opt-out screens in more detail, starting each test
 * from the home map through the MapTests helpers. The distance test steps the seek bar and
 * compares the circle radius in metres. The travel-time test records the SDK's area requests with
 * a DelegatingHandler and checks the mode, day and hour that each one sends. The broker test
 * checks that one answer is cached, sent once and not asked again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;
using static ZENDENIX.Tests.MapTests;
using Device = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // The distance, travel-time and broker opt-out screens, opened from the tablet home map.
    [Collection("device")]
    public class SearchTests
    {
        [Fact]
        public void DistanceStepsGiveTheirRadiusInMiles()
        {
            Home();
            Menu("mapActionsDistance");
            Assert.True(Wait(() => Device.Find("map_actions_distance_apply_btn") != null));
            // Single() also asserts that the distance map has exactly one circle at each read.
            System.Func<double> radius = () => Map("map_actions_distance_map").Circles.Single().Radius;

            // Seek bar index to miles; only step 0 uses the singular label.
            int[] miles = { 1, 3, 5, 10, 15, 20, 25 };
            for (int step = 0; step < miles.Length; step++)
            {
                Device.Seek("map_action_distance_seekbar", step);
                Assert.Equal(miles[step] + (step == 0 ? " mile" : " miles"), ((TextView)Device.Find("map_actions_distance_seekbar_text")).Text);
                // Each radius is miles × 1609.34 metres, e.g. step 2 gives 5 × 1609.34 = 8046.7.
                Assert.Equal(miles[step] * 1609.34, radius(), 1);
            }

            // A step the bar cannot reach (e.g. from a stored bundle) falls back to 1 mile.
            lock (Device.UiLock)
                ((MapActionsDistanceFragment)NavigationHelper.CurrentFragment).Data.SeekBarIndex = 7;
            // Index 7 lies past the last step (6), and redrawing from the location button falls
            // back to 1 mile.
            Device.Tap("map_actions_distance_location_btn");
            Assert.Equal(1609.34, radius(), 1);

            // Opened without a location, the circle waits for the location button.
            var context = NavigationContext.Default();
            // A bundle with no location makes the screen open without a circle.
            context.Data.PutObject("zendenix:fragment_data", new MapActionsDistanceFragmentBundle { IsPropertySearch = true, Zoom = 14 });
            Device.RunOnUi(() => NavigationHelper.Redirect<MapActionsDistanceFragment>(context));
            Assert.Empty(Map("map_actions_distance_map").Circles);
            Device.Tap("map_actions_distance_location_btn");
            Assert.Equal(1609.34, radius(), 1);
        }

        [Fact]
        public void DistanceSearchFromTheSchoolMapSearchesSchoolsInThatRadius()
        {
            Home();
            Menu("mapActionsSchools");
            Device.Tap("mapActionsSchoolSearchNearbyButton");
            Assert.True(Wait(() => Device.Find("trafficCounts") != null && Map().Circles.Count == 1));
            int schools = Map().Markers.Count;

            Menu("mapActionsDistance");
            Assert.True(Wait(() => Device.Find("map_actions_distance_apply_btn") != null));
            // Applying the default 1 mile radius on the school map narrows the schools within one
            // circle.
            Device.Tap("map_actions_distance_apply_btn");

            Assert.True(Wait(() => Device.Find("trafficCounts") != null && Map().Circles.Count == 1 && Map().Markers.Count < schools));
            Assert.Equal(1609.34, Map().Circles[0].Radius, 1);
        }

        [Fact]
        public void TravelTimeSendsTheModeWithDayAndHourOnlyWhenDrivingAndNeedsAnArea()
        {
            Home();
            var sent = new Recorder();
            var handler = WebApiHttpClient.HandlerFactory;
            // Get is called while the factory is swapped, so the client it builds wraps the
            // Recorder; the original factory is then put back.
            WebApiHttpClient.HandlerFactory = () => sent;
            ServiceLocator.Get<IWebApiHttpClientFactory>().Get(HttpAcceptValue.Json, true);
            WebApiHttpClient.HandlerFactory = handler;
            Menu("mapActionsTravelTime");
            Assert.True(Wait(() => Shown("FirstTimeUseInfoLayout")));
            // The day and time picker is hidden before driving is chosen.
            Assert.False(Shown("PickDate"));

            // Searching before any area exists shows a toast and stays on the first-use info.
            Device.Tap("SearchAreaSearchButton");
            Assert.Contains("No polygon exists to search on.", Device.Toasts);
            Assert.True(Shown("FirstTimeUseInfoLayout"));

            Device.Tap("BeginTourButton");
            Device.Tap("WalkTimeButton");
            Assert.True(Wait(() => sent.Count == 1) && Shown("TravelTimeLabel"));
            // Walking sends mode 1 with day and hour left empty.
            Assert.Equal("1,,", sent[0]);

            Device.Tap("HomeKeyImageButton");
            // The home key hides the travel-time label.
            Assert.False(Shown("TravelTimeLabel"));
            Device.Tap("DriveTimeButton");
            Assert.True(Wait(() => sent.Count == 2));
            // Day 1 at 12 with the first AM/PM entry gives hour 0, sent as "2,1,0"; 3 with the
            // second entry gives 15.
            PickDayTime(1, 12, 0);
            Assert.True(Wait(() => sent.Count == 3));
            Assert.Equal("2,1,0", sent[2]);
            PickDayTime(1, 3, 1);
            Assert.True(Wait(() => sent.Count == 4));
            Assert.Equal("2,1,15", sent[3]);
        }

        [Fact]
        public void BrokerAnswerIsCachedAndSentOnceAndTheQuestionStaysHiddenOnTheNextOpen()
        {
            Home();
            Device.Tap("mapBrokerOptOutBanner");
            Assert.True(Wait(() => Shown("WhyShareElsewhereLayout")));

            // Answering No records a false vote and shows only the No response.
            Device.Tap("FaqQuestionCheckBoxNoAnimImageView");
            var votes = TestHost.Api.FindUser("agent@example.com").BrokerVotes;
            Assert.True(Wait(() => votes.Count == 1 && !votes[0].Vote));
            Assert.True(Shown("FaqResponseNo") && !Shown("FaqResponseYes"));
            // The answer is also kept in the cache under this key.
            Assert.True(ServiceLocator.Get<ICacheService>().TryGet("broker-opt-out-answered-question", out bool answered) && answered);

            Device.Tap("WhyShareElsewhereHeaderImageButton");
            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null));
            lock (Device.UiLock)
                NavigationHelper.Redirect<BrokerOptOutFragment>();
            // Reopened after answering, the screen shows its video and not the question.
            Assert.True(Wait(() => Device.Find("WhyShareElsewhereVideoView") != null));
            Assert.False(Shown("WhyShareElsewhereLayout"));
            // The pause gives a second vote time to arrive; the list must still hold one.
            Thread.Sleep(300);
            Assert.Single(votes);
        }

        /// <summary>
        /// The day, hour and AM/PM pickers take indices, so pm is 0 or 1.
        /// </summary>
        static void PickDayTime(int day, int hour, int pm)
        {
            Device.Tap("DayAndTime");
            Device.Pick("numberpicker_day", day);
            Device.Pick("numberpicker_hour", hour);
            Device.Pick("numberpicker_ampm", pm);
            Device.Tap("traveltime_day_time_ok");
        }

        // Keeps mode, day and hour of each travel-time area request the SDK sends.
        class Recorder : DelegatingHandler
        {
            /// <summary>
            /// One "mode,day,hour" entry per travel-time request, in the order they were sent.
            /// </summary>
            readonly List<string> sent = new List<string>();

            /// <summary>
            /// Wraps a real handler so that recorded requests still go out.
            /// </summary>
            public Recorder() : base(new HttpClientHandler()) { }

            public int Count => sent.Count;

            public string this[int i] => sent[i];

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                // Only requests to the drive-time-polygon endpoint are recorded; all others pass
                // straight through.
                if (request.RequestUri.AbsolutePath.EndsWith("drive-time-polygon"))
                {
                    // Missing JSON fields come out empty in the entry, which is why walking reads
                    // "1,,".
                    var json = JObject.Parse(await request.Content.ReadAsStringAsync());
                    lock (Device.UiLock)
                        sent.Add($"{json["TravelMode"]},{json["DayOfWeek"]},{json["HourOfDay"]}");
                }
                // The request is forwarded after recording, so the app still gets a response.
                return await base.SendAsync(request, token);
            }
        }
    }
}
