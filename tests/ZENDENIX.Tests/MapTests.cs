/*
 * Drives the agent's tablet home map through its actions menu and checks what each action changes:
 * parcel and traffic overlays, drawn search areas, map type, reload, school search, saving a
 * search, the broker opt-out banner, the distance and travel-time searches and the compass mode.
 * Every test starts from Home(), which signs in on a fresh host and waits until the first search
 * has settled. The tests then tap views by id and read the GoogleMap and the map fragment's bundle
 * through Map() and Data(). Some other test classes reuse these helpers through a static import.
 */
using System.Linq;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using Device = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // The map actions menus, the property map's header and footer and the
    // distance, travel-time and broker opt-out screens they open, driven on the tablet
    // home map of the agent (Phoenix sample data).
    [Collection("device")]
    public class MapTests
    {
        /// <summary>
        /// Returns a map only if the ready listener fires before GetMapAsync returns; otherwise the
        /// result is null. The id selects which MapView to read, so the same helper serves the
        /// distance and travel-time screens.
        /// </summary>
        internal static GoogleMap Map(string id = "mapView")
        {
            GoogleMap map = null;
            var listener = new MapReadyListener();
            listener.MapReady += (sender, m) => map = m;
            ((MapView)Device.Find(id)).GetMapAsync(listener);
            return map;
        }

        /// <summary>
        /// The home map's view cast to TouchMapView, used to read whether drawing mode is on.
        /// </summary>
        static TouchMapView MapView => (TouchMapView)Device.Find("mapView");

        /// <summary>
        /// True only when the view exists and is actually shown; a missing view counts as hidden
        /// rather than throwing.
        /// </summary>
        internal static bool Shown(string id) => Device.Find(id)?.IsShown == true;

        static string Text(string id) => ((TextView)Device.Find(id)).Text;

        internal static bool Wait(System.Func<bool> condition) => TestHost.WaitFor(condition);

        internal static void Home()
        {
            // The location is set before start so the first search runs around these coordinates.
            TestHost.Start(beforeStart: () => { Device.Latitude = 33.451; Device.Longitude = -112.07; });
            ApiSignInTests.LinkThisDevice("agent@example.com");
            ApiSignInTests.SignIn("agent@example.com");
            // The home is ready once the menu button exists, the map has more than one marker and
            // the summary has text; the device dump is the failure message.
            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null && Map().Markers.Count > 1 && Device.Find("ambientSummary") is TextView { Text.Length: > 0 }), Device.Dump());

            // The home may search more than once while it starts; the tests begin once it is still.
            object shown = null;
            // Polls up to 30 times at 300 ms, about 9 s, and returns once two polls see the same
            // SearchResponse object. If no two polls match, it falls through without failing.
            for (int i = 0; i < 30; i++)
            {
                System.Threading.Thread.Sleep(300);
                lock (Device.UiLock)
                {
                    // This is a reference comparison, so a new search with equal content still
                    // counts as a change.
                    if (shown == Data().SearchResponse)
                        return;
                    shown = Data().SearchResponse;
                }
            }
        }

        /// <summary>
        /// Opens the actions menu and checks that it appeared before tapping the item, so a missing
        /// menu fails here rather than at the item tap.
        /// </summary>
        internal static void Menu(string item)
        {
            Device.Tap("mapActionsOpenButton");
            Assert.True(Shown("mapActionsMenuContainer"));
            Device.Tap(item);
        }

        /// <summary>
        /// Camera moves go through the UI lock so they do not race the map's own UI work.
        /// </summary>
        static void Zoom(float zoom)
        {
            lock (Device.UiLock)
                Map().MoveCamera(CameraUpdateFactory.ZoomTo(zoom));
        }

        /// <summary>
        /// Valid only while the tablet composite fragment is current; on any other screen the cast
        /// throws.
        /// </summary>
        internal static PropertyResultsFragmentBundle Data() => ((TabletAmbientCompositeFragment)NavigationHelper.CurrentFragment).FindFragmentByTag<TabletPropertyMapFragment>().Data;

        [Fact]
        public void ParcelBoundariesAreSavedOnTheApiAndZoomIn()
        {
            Home();

            Menu("mapActionsParcels");

            // The setting is stored as a JSON string, so the value includes its quotes.
            Assert.True(Wait(() => TestHost.Api.FindUser("agent@example.com").Settings.Values.Any(s => s.TryGetValue("SearchResultsShowParcelBoundaries", out var v) && v == "\"True\"")));
            // Turning parcels on also zooms the map to at least 17 and adds exactly one tile
            // overlay.
            Assert.True(Wait(() => Map().CameraPosition.Zoom >= 17 && Map().TileOverlays.Count == 1));
            Assert.False(Shown("mapActionsMenuContainer"));
        }

        [Fact]
        public void DrawAsksToZoomInBelow12AndEndingItPlotsTheSearchArea()
        {
            Home();
            // At zoom 10 the draw action first asks to zoom in, so drawing is still off right
            // after the menu tap.
            Zoom(10);
            Menu("mapActionsDrop");
            Assert.False(MapView.IsDrawingModeEnabled);

            Device.Tap("featureDialog_positiveButton");
            Assert.True(MapView.IsDrawingModeEnabled);
            // Accepting the dialog zooms to about 12; the range allows a small overshoot up to
            // 12.2.
            Assert.InRange(Map().CameraPosition.Zoom, 12f, 12.2f);
            Assert.Empty(Map().Circles);

            // The four points make a square, and lifting the stroke ends drawing mode on its own.
            Device.Stroke("mapView", (600, 300), (700, 300), (700, 400), (600, 400));
            Assert.False(MapView.IsDrawingModeEnabled);
            Assert.True(Wait(() => Map().Polygons.Count == 1 && Data().SearchResponse.Criteria.Polygons?.Count == 1));

            // At 13 no dialog appears; drawing starts at once and the plotted area is removed
            // while drawing.
            Zoom(13);
            Menu("mapActionsDrop");
            Assert.True(MapView.IsDrawingModeEnabled && Map().Polygons.Count == 0);
            Assert.True(Wait(() => Shown("mapModeBar")));
            Device.Tap("mapModeBarDone");
            Assert.False(MapView.IsDrawingModeEnabled);
            // Done with nothing drawn brings the previous area back as the single polygon.
            Assert.Single(Map().Polygons);
            Assert.True(Shown("mapHeaderOverlay"));
        }

        [Fact]
        public void TrafficCountsHideOverlaysAndPauseMapChangesUntilLeft()
        {
            Home();
            // Marker count before traffic mode, compared again after leaving it.
            int properties = Map().Markers.Count;

            Menu("mapActionsTraffic");
            // Traffic markers are titled with the formatted count; the property address marker
            // must be gone.
            Assert.True(Wait(() => Map().Markers.Any(m => m.Title == 28500.ToString("N0"))));
            Assert.DoesNotContain(Map().Markers, m => m.Title == "137 N 1st St");
            Assert.False(Shown("mapHeaderOverlay") || Shown("mapFooterOverlay") || Shown("mapBrokerOptOutBanner"));
            Device.TapMarker("mapView", 28500.ToString("N0"));
            Assert.Contains(28500.ToString("N0") + " vehicles a day", ((TextView)Device.Find("mapTrafficCountDetails")).Text);
            // While traffic counts are shown, panning must not offer the redo-search button.
            Device.Pan("mapView", 33.46, -112.08);
            Assert.False(Shown("mapRedoSearchButton"));

            Assert.True(Wait(() => Shown("mapModeBar")));
            Device.Tap("mapModeBarDone");
            Assert.True(Shown("mapHeaderOverlay") && Shown("mapFooterOverlay"));
            // Leaving traffic mode restores the same number of property markers.
            Assert.Equal(properties, Map().Markers.Count);
            // After leaving, the same kind of pan now does offer a redo search.
            Device.Pan("mapView", 33.45, -112.07);
            Assert.True(Shown("mapRedoSearchButton"));
        }

        [Fact]
        public void MapTypeIsSavedAndApplied()
        {
            Home();

            Menu("mapActionsMap");
            Assert.True(Shown("mapActionsMapViewOptions"));
            Device.Tap("mapActionsMapViewSatelliteButton");

            Assert.True(Wait(() => Map().MapType == GoogleMap.MapTypeSatellite));
            Assert.False(Shown("mapActionsMapViewOptions"));
            // The choice is kept in the app settings and also written to some file under the data
            // directory, which the next assertion finds by key.
            Assert.Equal(ZENDENIX.Mobile.Shared.CommonEnums.MapType.Satellite, ((DroidUserSettings)AuthContext.Settings).MapDisplayMode);
            Assert.Contains(System.IO.Directory.EnumerateFiles(Device.DataDir, "*", System.IO.SearchOption.AllDirectories),
                f => System.IO.File.ReadAllText(f).Contains("\"MapDisplayMode\""));
        }

        [Fact]
        public void ReloadRunsTheOriginalSearchAgain()
        {
            Home();
            int properties = Map().Markers.Count;
            Zoom(13);
            Menu("mapActionsDrop");
            // A small square is drawn so that fewer markers than the full search remain.
            Device.Stroke("mapView", (630, 390), (650, 390), (650, 410), (630, 410));
            Assert.True(Wait(() => Map().Polygons.Count == 1 && Map().Markers.Count < properties));

            Menu("mapActionsRefresh");

            // Refresh runs the search from before the drawing: all markers back and no polygon.
            Assert.True(Wait(() => Map().Markers.Count == properties && Map().Polygons.Count == 0));
        }

        [Fact]
        public void SchoolsNearbyOpensTheSchoolMapWhoseMenuWorks()
        {
            Home();
            Menu("mapActionsSchools");
            Assert.True(Shown("mapActionsSchoolSearchOptions"));

            Device.Tap("mapActionsSchoolSearchNearbyButton");

            // The school map is recognised by its own menu item id together with a school marker.
            Assert.True(Wait(() => Device.Find("trafficCounts") != null && Map().Markers.Any(m => m.Title.StartsWith("Central Elementary School"))));
            int schools = Map().Markers.Count;

            // On the school map the traffic and reload menu items use these ids.
            Menu("trafficCounts");
            Assert.True(Wait(() => Map().Markers.Any(m => m.Title == 28500.ToString("N0"))));
            Assert.False(Shown("mapHeaderOverlay"));
            Assert.True(Wait(() => Shown("mapModeBar")));
            Device.Tap("mapModeBarDone");
            Assert.True(Shown("mapHeaderOverlay"));
            Assert.Equal(schools, Map().Markers.Count);

            Menu("reload");
            // Reload closes the menu and gives back the same schools with their search circle.
            Assert.True(Wait(() => !Shown("mapActionsMenuContainer") && Map().Markers.Count == schools && Map().Circles.Count == 1));
        }

        [Fact]
        public void WithNothingFoundTheMapShowsTheSearchedAreaAndSchoolsNearbySearchThere()
        {
            // A start location where the search finds nothing.
            TestHost.Start(beforeStart: () => { Device.Latitude = 33.40; Device.Longitude = -111.84; });
            ApiSignInTests.LinkThisDevice("agent@example.com");
            ApiSignInTests.SignIn("agent@example.com");
            // With no results the map still draws the searched 1 mile circle and centres on the
            // start location.
            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null && Map().Circles.Count == 1 && Text("ambientSummary") == "0 properties within 1 mi"));
            Assert.Equal(33.40, Map().CameraPosition.Target.Latitude, 2);

            Menu("mapActionsSchools");
            Device.Tap("mapActionsSchoolSearchNearbyButton");
            // The school search runs around that same empty area and finds one school.
            Assert.True(Wait(() => Device.Find("trafficCounts") != null && Text("mapFooterResultCount") == "1 school"));
        }

        [Fact]
        public void SavedSearchKeepsItsNameOnTheApiAndTellsOtherScreens()
        {
            Home();
            FragmentRefreshMessage refresh = null;
            // The subscription records the refresh message that a save sends to other screens; the
            // token is disposed once the message has arrived.
            var token = ServiceLocator.Get<ITinyMessengerHub>().Subscribe<FragmentRefreshMessage>(m => refresh = m);

            Device.Tap("imgBtnSaveEditSearch");
            Device.Type("reportName", "Downtown Phoenix");
            Device.Tap("featureDialog_positiveButton");

            Assert.True(Wait(() => refresh != null));
            token.Dispose();
            // Exactly one saved search must exist for the agent, carrying the typed name.
            var saved = TestHost.Api.Searches.Single(s => s.Email == "agent@example.com" && s.IsSaved);
            Assert.Equal("Downtown Phoenix", saved.UserDisplayName);
            Assert.Equal(saved.SearchCriteriaId, refresh.SearchCriteriaId);
            Assert.Equal("Downtown Phoenix", refresh.CustomData);
            Assert.Equal("Downtown Phoenix", Text("txtViewSearchTitle"));

            // The next search is another, unsaved one.
            Device.SetLocation(33.415, -112.04);
            // Moving the device starts a new search that is titled with its coordinates instead of
            // the saved name.
            Assert.True(Wait(() => Text("txtViewSearchTitle") == "33.415, -112.04" && Text("mapFooterResultCount") == "1 property"));
        }

        [Fact]
        public void BuyerTourIsRenamedAndOverlaysHideWhileResultsAreAList()
        {
            Home();
            var data = Data();
            // Marks the current results as a buyer tour so that saving renames the tour instead of
            // saving a search.
            data.ReportConfig = new ReportConfigModel { State = new ReportStateModel { IsBuyerTour = true, BuyerTour = new BuyerTourModel { Name = "Tour" } } };

            Device.Tap("imgBtnSaveEditSearch");
            Device.Type("reportName", "Saturday tour");
            Device.Tap("featureDialog_positiveButton");

            Assert.Equal("Saturday tour", data.ReportConfig.State.BuyerTour.Name);
            Assert.Equal("Saturday tour", ((TextView)Device.Find("txtViewSearchTitle")).Text);
            // Renaming the tour saves no search on the API.
            Assert.Empty(TestHost.Api.Searches.Where(s => s.IsSaved));

            // With results shown as a list, opening and cancelling the map view options must keep
            // both overlays hidden.
            Device.Tap("buttonMapListToggle");
            Menu("mapActionsMap");
            Device.Tap("propertyMapViewCancelButton");
            Assert.False(Shown("mapHeaderOverlay") || Shown("mapFooterOverlay"));
        }

        [Fact]
        public void BrokerOptOutBannerOpensTheQuestionUntilItIsAnswered()
        {
            Home();
            Assert.True(Shown("mapBrokerOptOutBanner"));

            // The banner opens the question screen with its overlay visible.
            Device.Tap("mapBrokerOptOutBanner");

            Assert.True(Wait(() => Device.Find("WhyShareElsewhereLayout") != null));
            Assert.True(BrokerOptOutHelper.IsOverlayVisible);
            // Answering hides the overlay and sends exactly one vote.
            Device.Tap("FaqQuestionTextView2");
            Assert.False(BrokerOptOutHelper.IsOverlayVisible);
            Assert.True(Wait(() => TestHost.Api.FindUser("agent@example.com").BrokerVotes.Count == 1));

            Device.Back();
            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null));
            // Back on the map, an answered question no longer shows the banner.
            Assert.False(Shown("mapBrokerOptOutBanner"));
        }

        [Fact]
        public void DistanceSearchFromTheMenuSearchesThatRadiusOnTheMap()
        {
            Home();

            Menu("mapActionsDistance");
            Assert.True(Wait(() => Device.Find("map_actions_distance_apply_btn") != null));
            // Step 3 of the seek bar is 10 miles.
            Device.Seek("map_action_distance_seekbar", 3);
            Assert.Equal("10 miles", ((TextView)Device.Find("map_actions_distance_seekbar_text")).Text);
            // Dragging the marker sets the search centre; the latitude is later compared exactly
            // as a decimal.
            Device.DragMarker("map_actions_distance_map", 33.4123456, -112.1);
            Device.Tap("map_actions_distance_apply_btn");

            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null && Data().SearchResponse.Criteria.RadiusInMiles == 10 && Map().Circles.Count == 1));
            Assert.Equal(33.4123456m, Data().SearchResponse.Criteria.Center.Latitude);
            // The circle radius is in metres: 10 × 1609.34 = 16093.4.
            Assert.Equal(10 * 1609.34, Map().Circles[0].Radius, 1);
            // The search title shows the centre with at most four decimal places.
            Assert.Matches(@"^33\.\d{1,4}, -112\.\d{1,4}$", Text("txtViewSearchTitle"));
        }

        [Fact]
        public void TravelTimeSearchFromTheMenuSearchesInsideTheArea()
        {
            Home();

            Menu("mapActionsTravelTime");
            // The first-use info is shown before a travel mode can be chosen.
            Assert.True(Wait(() => Shown("FirstTimeUseInfoLayout")));
            Device.Tap("BeginTourButton");
            Device.Tap("WalkTimeButton");
            // The travel-time screen's own map draws the walking area as one polygon.
            Assert.True(Wait(() => Map("TouchMapView").Polygons.Count == 1));
            Device.Tap("SearchAreaSearchButton");

            // Searching returns home with the area as the one search polygon.
            Assert.True(Wait(() => Device.Find("mapActionsOpenButton") != null && Data().SearchResponse.Criteria.Polygons?.Count == 1 && Map().Polygons.Count == 1));
        }

        [Fact]
        public void CompassUserModeMovesBetweenTheMenuAndTheMap()
        {
            Home();
            Device.Tap("mapActionsOpenButton");
            // The compass starts in the menu and not on the map.
            Assert.True(Shown("mapActionsCompassNear") && !Shown("mapCompassNear"));

            Device.Tap("mapActionsCompassNear");
            // Choosing the compass turns on my-location and swaps in the reset-north button.
            Assert.True(Map().MyLocationEnabled && Shown("mapActionsResetNorth"));
            Device.Tap("mapActionsCloseButton");
            // Closing the menu moves reset north from the menu onto the map.
            Assert.True(Shown("mapResetNorth") && !Shown("mapActionsResetNorth"));

            Device.Tap("mapResetNorth");
            // Reset north turns my-location off, sets the bearing to 0 and puts the compass back
            // on the map.
            Assert.True(!Map().MyLocationEnabled && Map().CameraPosition.Bearing == 0 && Shown("mapCompassNear"));
        }
    }
}
