/*
 * Signs in on a simulated tablet placed at fixed Phoenix-area coordinates and drives the home
 * composite fragment: its property list, map markers, collapsible ambient column and details
 * column. The helpers read state directly from views found by id and from NavigationHelper. Run
 * takes the device's UI lock so that direct calls into navigation don't interleave with the app's
 * UI work. Searches, paging and report requests finish asynchronously, so the tests wait on
 * conditions. The class is in the "device" xUnit collection, so it never runs in parallel with
 * other members of that collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using ZendenixApi;
using Device = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // Navigation, the tablet home with its ambient, map, list and details columns,
    // paged results and the tenant report of the details column, on the Phoenix sample data.
    [Collection("device")]
    public class FragmentsTests
    {
        /// <summary>
        /// Waits with TestHost's default timeout.
        /// </summary>
        static bool Wait(System.Func<bool> condition) => TestHost.WaitFor(condition);

        /// <summary>
        /// A view that is missing counts as not shown.
        /// </summary>
        static bool Shown(string id) => Device.Find(id)?.Visibility == ViewStates.Visible;

        /// <summary>
        /// Null whenever the current fragment is not the tablet composite.
        /// </summary>
        static TabletAmbientCompositeFragment Home => NavigationHelper.CurrentFragment as TabletAmbientCompositeFragment;

        static ListView List => Device.Find("propertyList") as ListView;

        /// <summary>
        /// Reads only the rows the list has currently rendered as child views, each cast to
        /// TextView. Returns an empty list when the list view is missing.
        /// </summary>
        static List<string> Rows() => Enumerable.Range(0, List?.ChildCount ?? 0).Select(i => ((TextView)List.GetChildAt(i)).Text).ToList();

        /// <summary>
        /// beforeStart runs inside TestHost.Start, after the location is set and before the app
        /// starts. afterStart runs after the start but before sign-in, so a subscription made there
        /// sees the first search.
        /// </summary>
        static void SignIn(System.Action beforeStart = null, bool tablet = true, System.Action afterStart = null)
        {
            TestHost.Start(tablet, () =>
            {
                Device.Latitude = 33.451;
                Device.Longitude = -112.07;
                beforeStart?.Invoke();
            });
            afterStart?.Invoke();
            ApiSignInTests.LinkThisDevice("agent@example.com");
            ApiSignInTests.SignIn("agent@example.com");
        }

        static void HomeLoaded(System.Action beforeStart = null)
        {
            SignIn(beforeStart);
            // The home counts as loaded once the first sample address is listed and the ambient
            // summary has text. The device dump becomes the failure message.
            Assert.True(Wait(() => Rows().Contains("137 N 1st St") && Device.Find("ambientSummary") is TextView { Text.Length: > 0 }), Device.Dump());
        }

        /// <summary>
        /// The map is captured only if the listener fires during the GetMapAsync call itself;
        /// otherwise this returns null, and the callers' waits retry.
        /// </summary>
        static GoogleMap Map()
        {
            GoogleMap map = null;
            var listener = new MapReadyListener();
            listener.MapReady += (sender, m) => map = m;
            ((MapView)Device.Find("mapView")).GetMapAsync(listener);
            return map;
        }

        /// <summary>
        /// Holding the device's UI lock keeps the action from running alongside the app's own UI
        /// work.
        /// </summary>
        static void Run(System.Action action)
        {
            lock (Device.UiLock)
            {
                action();
            }
        }

        [Fact]
        public void RedirectBackAndBackHomeKeepTheHistory()
        {
            HomeLoaded();
            var activity = Device.Top;

            Device.Tap("buttonHistory");
            Assert.IsType<RecentActivityFragment>(NavigationHelper.CurrentFragment);
            Assert.True(Shown("recent_activity_title"));
            // History is taken as the fragment resumes, before its own back stack entry is added.
            Assert.Equal("Current Fragment: RecentActivityFragment, History (oldest --> recent): TabletAmbientCompositeFragment", NavigationHelper.History);
            Assert.EndsWith("TabletAmbientCompositeFragment, RecentActivityFragment", NavigationHelper.ToString());

            // The home type is chosen once per process, and this process also runs phone apps.
            typeof(NavigationHelper).GetField("AmbientTypeName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, typeof(TabletAmbientCompositeFragment).FullName);
            Run(() => NavigationHelper.Redirect<SavedFragment>());
            Run(() => NavigationHelper.BackHome());
            Assert.NotNull(Home);
            // BackHome clears back to the single home entry, and the history string lists only the
            // home.
            Assert.Equal(1, activity.FragmentManager.BackStackEntryCount);
            Assert.Equal("Current Fragment: TabletAmbientCompositeFragment, History (oldest --> recent): TabletAmbientCompositeFragment", NavigationHelper.ToString());

            Device.Tap("buttonFavorites");
            Assert.IsType<SavedFragment>(NavigationHelper.CurrentFragment);
            // The first Back returns home with the summary still filled. A second Back at home
            // finishes the activity.
            Device.Back();
            Assert.NotNull(Home);
            Assert.NotEmpty(((TextView)Device.Find("ambientSummary")).Text);
            Assert.False(activity.IsFinishing);
            Device.Back();
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void PhoneHomeOpensSettings()
        {
            SignIn(tablet: false);
            Assert.True(Wait(() => NavigationHelper.CurrentFragment is AmbientFragment));

            Device.Tap("ambientSettingsButton");

            // The settings fragment replaces the phone's ambient fragment, and Back restores the
            // ambient fragment.
            Assert.Equal("SettingsFragment", NavigationHelper.CurrentFragment.GetType().Name);
            Device.Back();
            Assert.IsType<AmbientFragment>(NavigationHelper.CurrentFragment);
        }

        [Fact]
        public void HomeSearchesAroundTheDeviceAndRequeriesWhenItMoves()
        {
            HomeLoaded();
            // More than one marker must show, and the nearest sample address is first in the list.
            Assert.True(Wait(() => Map().Markers.Count > 1));
            Assert.Equal("137 N 1st St", Rows()[0]);

            // Moving the device triggers a new search, so the first row changes and
            // CurrentLocation follows the new latitude as the decimal 33.35.
            Device.SetLocation(33.35, -112.18);

            Assert.True(Wait(() => Rows().FirstOrDefault() == "581 S 35th Ave"));
            Assert.Equal(33.35m, Home.Data.CurrentLocation.Latitude);
        }

        [Fact]
        public void AModeSwitchedInSettingsIsSearchedInOnTheWayBack()
        {
            HomeLoaded();

            Device.Tap("buttonSettings");
            // The property-type toggle in settings changes the mode. The next search on returning
            // home uses PropertyMode.Web.
            Device.Tap("PropertyTypeToggle");
            Device.Back();

            Assert.True(Wait(() => Home?.Data.SearchResponse.Criteria.PropertyMode == ZENDENIX.Mobile.Shared.Sdk.PropertyMode.Web));
        }

        [Fact]
        public void AmbientColumnCollapsesAndReopensKeepingTheSort()
        {
            HomeLoaded();
            // The criteria object is kept so the test can later see that it was replaced. SortBy
            // is set to "Price" to check that it carries over.
            var criteria = Home.Data.SearchResponse.Criteria;
            criteria.SortBy = "Price";

            // Opening the map's action menu collapses the column to a sliver.
            Device.Tap("mapActionsOpenButton");
            Assert.True(Wait(() => !Shown("ambientFragmentId")));

            Device.Tap("buttonAmbientFlowIndicator");
            // Reopening puts a new criteria object in place, and that object still has the "Price"
            // sort.
            Assert.True(Wait(() => Shown("ambientFragmentId") && Home.Data.SearchResponse.Criteria != criteria));
            Assert.Equal("Price", Home.Data.SearchResponse.Criteria.SortBy);

            // Panning the map collapses it and offers a redo search; a right swipe from the edge
            // reopens it and a left swipe inside it collapses it.
            Device.Pan("mapView", 33.46, -112.08);
            Assert.True(Wait(() => !Shown("ambientFragmentId") && Shown("mapRedoSearchButton")));
            // The first stroke starts 2 pixels from the left edge and moves right. The second
            // starts inside the column and moves left.
            Device.Stroke("compositeScrollView", (2, 100), (400, 100));
            Assert.True(Wait(() => Shown("ambientFragmentId")));
            Device.Stroke("compositeScrollView", (200, 100), (0, 100));
            Assert.True(Wait(() => !Shown("ambientFragmentId")));
        }

        [Fact]
        public void WithoutLocationTheMapAndColumnSayNoLocation()
        {
            try
            {
                // Location is switched off before the app starts. The finally turns it back on so
                // later tests have location.
                SignIn(() => Device.LocationEnabled = false);

                Assert.True(Wait(() => Shown("mapNoLocationAlert") && Shown("ambientNoLocation")));
                Assert.Empty(Rows());
            }
            finally
            {
                Device.LocationEnabled = true;
            }
        }

        [Fact]
        public void ReachingTheEndOfTheListAppendsTheNextPageAndPublishesIt()
        {
            var pages = new List<PropertySearchResponseMessage>();
            SignIn(() =>
            {
                // Adds 30 properties with ids 5000 to 5029, all next to the device's position, so
                // every one of them matches the home search.
                for (var i = 0; i < 30; i++)
                {
                    TestHost.Api.Properties.Add(new ApiProperty { PropertyId = 5000 + i, Address = $"{i} Test St", City = "Phoenix", Location = new GeoPoint { Latitude = 33.452m, Longitude = -112.07m } });
                }
            }, afterStart: () => ServiceLocator.Get<ITinyMessengerHub>().Subscribe<PropertySearchResponseMessage>(m => { lock (pages) pages.Add(m); }));

            // Every row is on the stand-in's screen, so the first page shown is scrolled to its end.
            Assert.True(Wait(() => List?.Adapter?.Count == 33 && Home.Data.SearchResponse.TotalCount == 33));
            // 33 rows means the 30 added plus 3 sample properties, all distinct. A second page of
            // 8 therefore means the first page held 25.
            Assert.Equal(33, Rows().Distinct().Count());
            Assert.True(Wait(() => { lock (pages) return pages.Any(m => m.SearchContext.PagedResults && m.Content.PageNumber == 2 && m.Content.Results.Count == 8); }));
        }

        [Fact]
        public void AFailedPageShowsTheErrorToast()
        {
            TestHost.Start();
            // A paging view with 30 total results and fresh criteria. Passing null to
            // NextPageLoaded acts as a failed page load.
            var results = new PagingPropertySearchResponseView(new PropertySearchResponseView { Criteria = new PropertySearchCriteriaModel(), TotalCount = 30 });

            Run(() => results.NextPageLoaded(null));

            Assert.True(Wait(() => Device.Toasts.Contains("Error retrieving search results")));
            // The failed page leaves the criteria on page 1.
            Assert.Equal(1, results.Criteria.PageNumber);
        }

        [Fact]
        public void TenantReportIsGeneratingThenAlreadyQueuedThenCapped()
        {
            HomeLoaded();
            Device.Item("propertyList", 0);
            Assert.Equal("137 N 1st St", ((TextView)Device.Find("propertyDetailsAddress")).Text);

            // The first request is queued for the selected property, 1001, and is the only report
            // on the API.
            Device.Tap("Request_Tenant_Report");
            Assert.True(Wait(() => Device.Toasts.Contains("Your report is generating.")));
            lock (TestHost.Api)
            {
                Assert.Equal(1001, Assert.Single(TestHost.Api.Reports).PropertyId);
            }

            // Asking again for the same property is refused as a similar report already running.
            Device.Tap("Request_Tenant_Report");
            Assert.True(Wait(() => Device.Toasts.Any(t => t.StartsWith("You are running a similar report"))));

            lock (TestHost.Api)
            {
                TestHost.Api.DailyReportCap = 1;
            }

            // With the daily cap lowered to 1, a request for a different property is refused as
            // over the cap.
            Device.Item("propertyList", 1);
            Device.Tap("Request_Tenant_Report");
            Assert.True(Wait(() => Device.Toasts.Contains("You have requested too many reports today.")));
        }
    }
}
