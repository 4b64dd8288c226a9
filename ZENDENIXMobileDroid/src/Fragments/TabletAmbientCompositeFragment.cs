/*
 * A tablet screen that places an ambient column, map, result list, property details and
 * traffic-count details into navigator columns chosen by screen size and orientation, and keeps
 * them fed with searches around the device location. On first load, BuildDataTasks supplies an
 * initial property search and an ambient data fetch. Later refreshes go through RequeryData, which
 * runs a radius search and then an ambient fetch, all on a background task.
 * UpdateAmbientColumnDisplay switches the ambient column between Visible and Sliver, and it is
 * driven by swipes, the indicator button, action bar buttons and map-moved messages. The shared
 * state is the data object (locations, ChangedLocation, SearchResponse, column mode), the
 * navigator and the cts token. The location subscription lives only between OnResume and OnPause.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;

using Microsoft.Extensions.DependencyInjection;
using ZENDENIX.Mobile.Shared.AdvancedSearch;
using ZENDENIX.Mobile.Shared.SavedData;
using ZENDENIX.Mobile.Shared.Sdk;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    // Embeds: TabletAmbientVerticalFragment | TabletPropertyMapFragment | TabletPropertyListFragment | DetailsFragment | TrafficCountDetailsFragment
    public class TabletAmbientCompositeFragment : TabletPropertyResultsCompositeFragment
    {
        /// <summary>
        /// One fixed key, so OnResume and OnPause add and remove exactly the location-change
        /// subscription without touching the other subscriptions.
        /// </summary>
        const string LOCATION_TOKEN_KEY = "location-token-key";

        public TabletAmbientCompositeFragment() : base()
        {

        }

        public TabletAmbientCompositeFragment(CompositionContext context) : base(context)
        {

        }

        // Parent fragments (container fragments) should be created in this method, and should be initialized in the Initialize method below
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The map fragment is looked up only after the base call, so it is expected to exist
            // by now; touch-driven camera moves are switched on for it here.
            var mapFrag = FindFragmentByTag<TabletPropertyMapFragment>();
            mapFrag.TouchCameraMoveEventsEnabled = true;
        }

        public override void SubscribeToMessages()
        {
            base.SubscribeToMessages();

            // Only messages whose CorrelationId matches this instance act, so another instance of
            // this fragment cannot collapse or expand this screen's column; the message content is
            // used as the show flag.
            Subscriptions.Add<MapMovedMessage>(m =>
            {
                if (m.CorrelationId == InstanceId)
                {
                    UpdateAmbientColumnDisplay(View, m.Content);
                }
            });

            // The cache is cleared first so the requery fetches fresh ambient data; passing null
            // uses the GPS position, and false drops the existing sort and filter.
            Subscriptions.Add<AmbientRefreshMessage>(m =>
            {
                AmbientUtilities.InvalidateCache();

                RequeryData(null, false);
            });

            // Only ambient data is fetched again here, not the property search; awaiting it means
            // the indicator icon resets after the fetch finishes or fails.
            Subscriptions.Add<PropertyModeRefreshMessage>(async m =>
            {
                AmbientUtilities.InvalidateCache();

                await GetAmbientSearchTask();

                RunOnUi(() =>
                {
                    var buttonAmbientIndicator = layoutView.FindViewById<CachedImageView>(Resource.Id.buttonAmbientFlowIndicator);
                    buttonAmbientIndicator.SetImageResource(Theme.AmbientSearchIndicatorArrowDrawableId);
                });
            });

            Subscriptions.Add<MapActionBarChangedMessage>(m =>
            {
                RunOnUi(() =>
                {
                    var actionBar = Activity.ActionBar;

                    // The custom view is set before the setup calls, because
                    // SetupCustomActionBarEvents reads its buttons from actionBar.CustomView and
                    // must wire the newly inflated layout.
                    if (actionBar != null && m.Content == MapActionBar.Ambient)
                    {
                        actionBar.SetCustomView(Resource.Layout.tablet_ambient_flow_action_bar);
                        SetupDefaultActionBarEvents(actionBar);
                        SetupCustomActionBarEvents(actionBar);
                        UpdateActionBarColor();
                    }
                });
            });
        }

        // All child/innner fragments should be initialized in this method
        protected override void Initialize(Bundle savedInstanceState)
        {
            // Handlers are attached on every Initialize call, including after re-creation, because
            // the views come from the current layout.
            SetupEvents();

            // If the activity is re-created, we don't need to repopulate the ambient column
            if (navigator != null && savedInstanceState == null)
            {
                // Kept from the previous session; comparing it with a fresh GPS reading tells
                // whether the stored results still fit.
                var lastLocation = data.CurrentLocation;
                GeoPointModel currentLocation = null;

                // The GPS reading is taken only when a previous location exists, so with no
                // previous location currentLocation stays null and the results are always searched
                // again.
                if (lastLocation != null)
                {
                    currentLocation = GpsHelper.GetCurrentLocation();
                }

                // If we had no data previously (like after a crash) or the user hasn't moved locations, clear out previous search data
                // and setup a new search query.
                bool hasReloadedResults = !data.ChangedLocation && currentLocation != null && lastLocation != null && GeoUtilities.IsCloseTo(currentLocation, lastLocation);
                // Results of the other property mode are searched again too: a mode switched in Settings
                // is published while this screen is paused, without its subscriptions.
                hasReloadedResults &= data.SearchResponse?.Criteria?.PropertyMode == PropertyMode;

                // ResetSearch(true, true) shows the ambient column and, once it is visible,
                // requeries while keeping sort and filter.
                if (!hasReloadedResults)
                {
                    ResetSearch(true, true);
                }
            }
        }

        /// <summary>
        /// Portrait on a non-XLarge screen gives three columns: ambient; map with list; details
        /// with traffic counts. XLarge or landscape gives four columns: ambient; map; list; details
        /// with traffic counts. Each embedded fragment object is created once and placed in one
        /// column.
        /// </summary>
        protected override void AddNavigationColumns()
        {
            var ambientFragment = new EmbeddedCompositeFragment
            {
                Type = CompositeFragmentType.Ambient,
                Layout = layoutView.FindViewById<FrameLayout>(Resource.Id.ambientFragmentId)
            };
            var mapFragment = new EmbeddedCompositeFragment
            {
                Type = CompositeFragmentType.Map,
                Layout = layoutView.FindViewById<FrameLayout>(Resource.Id.mapFragmentId)
            };
            var listFragment = new EmbeddedCompositeFragment
            {
                Type = CompositeFragmentType.List,
                Layout = layoutView.FindViewById<FrameLayout>(Resource.Id.listFragmentId)
            };
            var detailsFragment = new EmbeddedCompositeFragment
            {
                Type = CompositeFragmentType.Details,
                Layout = layoutView.FindViewById<FrameLayout>(Resource.Id.detailsFragmentId)
            };
            var trafficCountDetailsFragment = new EmbeddedCompositeFragment
            {
                Type = CompositeFragmentType.TrafficCountDetails,
                Layout = layoutView.FindViewById<FrameLayout>(Resource.Id.trafficCountDetailsFragmentId)
            };

            // Column 0
            var column0 = new CompositeFragmentNavigatorColumn(layoutView.FindViewById<RelativeLayout>(Resource.Id.column0Layout));
            column0.AddFragment(ambientFragment);

            navigator.AddColumn(column0);

            // Column 1
            var column1_1 = new CompositeFragmentNavigatorColumn(layoutView.FindViewById<RelativeLayout>(Resource.Id.column1Layout_1));
            if (!ScreenHelper.IsXLarge && ScreenHelper.IsPortrait)
            {
                column1_1.AddFragment(mapFragment);
                column1_1.AddFragment(listFragment);
            }
            else
            {
                column1_1.AddFragment(mapFragment);
            }

            navigator.AddColumn(column1_1);

            // Column 2
            var column2_2 = new CompositeFragmentNavigatorColumn(layoutView.FindViewById<RelativeLayout>(Resource.Id.column2Layout_2));
            if (!ScreenHelper.IsXLarge && ScreenHelper.IsPortrait)
            {
                column2_2.AddFragment(detailsFragment);
                column2_2.AddFragment(trafficCountDetailsFragment);
            }
            else
            {
                column2_2.AddFragment(listFragment);
            }

            navigator.AddColumn(column2_2);

            // Column 3 (XLarge screens and Landscape)
            if (ScreenHelper.IsXLarge || ScreenHelper.IsLandscape)
            {
                var column3_3 = new CompositeFragmentNavigatorColumn(layoutView.FindViewById<RelativeLayout>(Resource.Id.column3Layout_3));
                column3_3.AddFragment(detailsFragment);
                column3_3.AddFragment(trafficCountDetailsFragment);

                navigator.AddColumn(column3_3);
            }
        }

        void SetupEvents()
        {
            var buttonAmbientIndicator = layoutView.FindViewById<CachedImageView>(Resource.Id.buttonAmbientFlowIndicator);

            buttonAmbientIndicator.Click += (object sender, EventArgs e) =>
            {
                // In Sliver mode a tap clears the property and then resets the search, which
                // expands the column again; in any other mode it only clears the property.
                if (navigator.AmbientColumnDisplay == AmbientColumnDisplayMode.Sliver)
                {
                    ClearProperty(() =>
                    {
                        ResetSearch(true, true);
                    });
                }
                else
                {
                    ClearProperty();
                }
            };

            ScrollView.SwipedRight += (object sender, SwipeEventArgs e) =>
            {
                // A right swipe counts only when it starts within 10 dp of the left edge (20 px at
                // density 2); it requeries without the old sort and filter and expands the column.
                var minSwipeThreshold = ScreenHelper.DpToPixels(10);
                var shouldHandleSwipe = e.DownX <= minSwipeThreshold;

                if (shouldHandleSwipe)
                {
                    ResetSearch(false, true);
                    e.Handled = true;
                }
            };

            ScrollView.SwipedLeft += (object sender, SwipeEventArgs e) =>
            {
                var resources = ApplicationContext.Activity.Resources;
                var dimen = resources.GetDimension(Resource.Dimension.tablet_ambient_column_width);
                // The dimension comes back in pixels as a float and is converted to an int, so a
                // left swipe that starts anywhere over the ambient column's width collapses it to
                // Sliver.
                var minSwipeThreshold = Convert.ToInt32(dimen);

                var shouldHandleSwipe = e.DownX <= minSwipeThreshold;

                if (shouldHandleSwipe)
                {
                    UpdateAmbientColumnDisplay(layoutView, false);
                    e.Handled = true;
                }
            };
        }

        /// <summary>
        /// The layoutView parameter hides the field of the same name. When showing and the column
        /// is not yet Visible, the animation is posted to the UI thread and visibleCallback runs
        /// from the navigator's completion; when it is already Visible, the callback runs at once.
        /// The hide path never invokes visibleCallback. The requested mode is written to data even
        /// when no change was needed.
        /// </summary>
        void UpdateAmbientColumnDisplay(View layoutView, bool show, Action visibleCallback = null)
        {
            var ambientFrag = FindFragmentByTag<TabletAmbientVerticalFragment>();

            if (show)
            {
                if (navigator.AmbientColumnDisplay != AmbientColumnDisplayMode.Visible)
                {
                    // Set before the posted UI work runs, so map movement is blocked while the
                    // column changes width.
                    disableMapMovement = true;

                    // Give properties time to bind prior to showing
                    RunOnUi(() =>
                    {
                        navigator.UpdateAmbientColumnDisplay(AmbientColumnDisplayMode.Visible, true, () =>
                        {
                            visibleCallback?.Invoke();
                        });

                        var buttonAmbientIndicator = layoutView.FindViewById<ImageView>(Resource.Id.buttonAmbientFlowIndicator);
                        buttonAmbientIndicator.SetImageResource(Theme.AmbientSearchIndicatorArrowDrawableId);
                    });

                    // Set synchronously, before the posted animation has run;
                    // LocationChangedMessage requeries depend on this flag.
                    ambientFrag.Data.AutoRefreshEnabled = true;
                }
                else
                {
                    visibleCallback?.Invoke();
                }
            }
            else
            {
                if (navigator.AmbientColumnDisplay != AmbientColumnDisplayMode.Sliver)
                {
                    disableMapMovement = true;

                    // Give properties time to bind prior to hiding
                    RunOnUi(() =>
                    {
                        navigator.UpdateAmbientColumnDisplay(AmbientColumnDisplayMode.Sliver);

                        var buttonAmbientIndicator = layoutView.FindViewById<ImageView>(Resource.Id.buttonAmbientFlowIndicator);
                        buttonAmbientIndicator.SetImageResource(Theme.AmbientSearchIndicatorArrowReloadDrawableId);
                    });

                    // A collapsed column stops automatic location requeries until it is shown
                    // again.
                    ambientFrag.Data.AutoRefreshEnabled = false;
                }
            }

            data.AmbientColumnDisplay = show ? AmbientColumnDisplayMode.Visible : AmbientColumnDisplayMode.Sliver;
        }

        void ResetSearch(bool maintainSortAndFilter, bool reloadAmbientColumn = true)
        {
            // With reloadAmbientColumn set, the query is deferred to the show callback, so it runs
            // only after the column is Visible, or immediately if it already was.
            if (reloadAmbientColumn)
            {
                UpdateAmbientColumnDisplay(layoutView, true, () =>
                {
                    ResetSearchQuery(maintainSortAndFilter);
                });
            }
            else
            {
                ResetSearchQuery(maintainSortAndFilter);
            }
        }

        void ResetSearchQuery(bool maintainSortAndFilter)
        {
            var mapFrag = FindFragmentByTag<TabletPropertyMapFragment>();

            // The redo-search button is hidden because the new query replaces whatever map-area
            // search it offered.
            mapFrag.HideRedoSearchButton();

            // A null location makes RequeryData use the GPS position. The wrapped callback runs on
            // the UI thread after the ambient fetch succeeds.
            RequeryData(null, maintainSortAndFilter, RunOnUiAction(() =>
            {
                var ambientFrag = this.FindFragmentByTag<TabletAmbientVerticalFragment>();

                // Defaults are restored only when sort and filter are being discarded;
                // ChangedLocation is then cleared, so the next Initialize can keep these results
                // if the device has not moved.
                if (ambientFrag != null && maintainSortAndFilter == false)
                {
                    ambientFrag.ResetDefaults();
                }

                if (data != null)
                {
                    data.ChangedLocation = false;
                }
            }));
        }

        protected override System.Collections.Generic.List<DataTask> BuildDataTasks()
        {
            var result = new System.Collections.Generic.List<DataTask>();

            // When this returns false, an empty list is returned and nothing loads for this pass.
            var proceed = GpsHelper.PromptIfNoLocationOnce();

            if (!proceed)
            {
                // This will halt initial load of fragment
                return result;
            }

            // Don't bother getting the ambient data yet, we want to show initial search results first
            var criteria = GetInitialSearchCriteria();

            if (criteria != null)
            {
                // The search task is created here, and TaskFactory hands back that same instance;
                // Success reads its Result, so it must run only after the task has completed.
                var searchTask = GetSearchTask(criteria, new PropertySearchContext { ClearSelection = false, IncludeSearchArea = true }, true);

                result.Add(new DataTask
                {
                    TaskFactory = () => searchTask,
                    Success = () =>
                    {
                        data.Update(searchTask.Result);
                    }
                });
            }

            // Now setup to build the ambient column which will do the 2 step call: load, then refresh
            var ambientTask = GetAmbientSearchTask();

            result.Add(new DataTask
            {
                TaskFactory = () => ambientTask
            });

            return result;
        }

        /// <summary>
        /// Callback is fired after property results are refreshed (not after ambient results are refreshed)
        /// </summary>
        public void RequeryData(GeoPointModel location = null, bool maintainSortAndFilter = false, Action callback = null)
        {
            // A new source is created for each requery. GetAmbientSearchTask reads cts.Token, so
            // the ambient fetch uses the latest token.
            cts = new CancellationTokenSource();

            TaskActionsDroid.LogExceptions(Task.Run(async () =>
            {
                // An explicit location takes precedence over the GPS reading; the radius criteria
                // reuse the previous criteria only when sort and filter are kept.
                data.CurrentLocation = location ?? GpsHelper.GetCurrentLocation();

                if (data.CurrentLocation != null)
                {
                    var criteria = PropertySearchCriteriaBuilder.BuildForSearchByRadius(data.CurrentLocation, maintainSortAndFilter ? data.SearchResponse?.Criteria : null);

                    await GetSearchTask(criteria, new PropertySearchContext { ClearSelection = false, IncludeSearchArea = true });
                    // The callback goes to the ambient fetch, so it fires only after ambient data
                    // arrives without an exception; it never fires when there is no location or
                    // the fetch fails.
                    await GetAmbientSearchTask(callback);
                }
                else
                {
                    // With no location, the ambient fragment shows its no-location message
                    // instead; the null check covers the case where the fragment is absent.
                    var ambientFrag = FindFragmentByTag<TabletAmbientVerticalFragment>();
                    ambientFrag?.RefreshNoLocationMessage();
                }
            }, cts.Token));

            return;
        }

        async Task<AmbientData> GetAmbientSearchTask(Action callback = null)
        {
            if (data == null)
            {
                return null;
            }

            var settings = AuthContext.Settings;
            var currentLocation = GpsHelper.GetCurrentLocation();

            // This overwrites data.CurrentLocation with the GPS reading, even when RequeryData was
            // given another location, so ambient data is always fetched around the device
            // position.
            data.CurrentLocation = currentLocation;

            if (data.CurrentLocation != null)
            {
                try
                {
                    var result = await AmbientUtilities.GetAmbientDataAsync(PropertyMode, data.CurrentLocation, settings.SearchRadiusInMiles, cts.Token);

                    // Fire off a callback so the list can get updated
                    var msg = new AmbientDataChangedMessage(new object(), result);
                    // The result goes to listeners through the message hub with a new object as
                    // sender; the publish is not awaited, so the callback and return can run
                    // before delivery.
                    MessageHub.PublishAsync(msg);

                    callback?.Invoke();

                    return result;
                }
                catch (Exception ex)
                {
                    // The error is processed, a toast asks the user to type a location, and
                    // execution falls through to return null, as it does when data or the location
                    // is missing.
                    TaskActionsDroid.ProcessError(ex);
                    TaskActionsDroid.ToastError("Unable to retrieve data for your current location, please try typing in a location");
                }
            }

            return null;
        }

        protected override void Display()
        {
            // Show an alert on the map if there is no location
            if (!GpsHelper.CanGetLocation)
            {
                // These could be null if the user navigated off the screen because data didn't
                // load fast enough.
                var mapFragment = FindFragmentByTag<TabletPropertyMapFragment>();
                // The check is needed because the user may already have left the screen when data
                // loads slowly.
                if (mapFragment != null)
                {
                    mapFragment.ShowNoLocation = true;
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Use a tokenized key, because multiple instances of this fragment can exist due to serialization/deserialization
            Subscriptions.RemoveAndDispose(LOCATION_TOKEN_KEY);

            // Subscribe to location changes
            Subscriptions.Add<LocationChangedMessage>(LOCATION_TOKEN_KEY, m =>
            {
                var ambientFrag = FindFragmentByTag<TabletAmbientVerticalFragment>();

                // No need to requery if the fragment is loading its data, ambient isn't visible, or location hasn't changed.
                if (!isLoading && ambientFrag.Data.AutoRefreshEnabled)
                {
                    // The location in the message is used for the property search.
                    RequeryData(m.Content, true);
                }
            });
        }

        public override void OnPause()
        {
            // Unregister from location change notifications
            Subscriptions.RemoveAndDispose(LOCATION_TOKEN_KEY);

            // Unsub from all of our BaseFragment subscriptions
            base.OnPause();
        }

        protected override void UpdateActionBarView(ActionBar actionBar)
        {
            // Only the layout is inflated here; the button wiring happens in
            // SetupCustomActionBarEvents.
            actionBar.SetCustomView(Resource.Layout.tablet_ambient_flow_action_bar);
        }

        protected override void SetupCustomActionBarEvents(ActionBar actionBar)
        {
            // The method does nothing until both the action bar and the navigator exist, because
            // the map/list toggle reads navigator state.
            if (actionBar == null || navigator == null)
            {
                return;
            }

            var settings = AuthContext.Settings;
            var actionBarView = actionBar.CustomView;

            var textMapListView = actionBarView.FindViewById<TextView>(Resource.Id.textMapList);
            var buttonSettings = actionBarView.FindViewById<ImageButton>(Resource.Id.buttonSettings);
            var buttonFavorites = actionBarView.FindViewById<ImageButton>(Resource.Id.buttonFavorites);
            var buttonHistory = actionBarView.FindViewById<ImageButton>(Resource.Id.buttonHistory);
            var buttonMapListToggle = actionBarView.FindViewById<Button>(Resource.Id.buttonMapListToggle);
            var buttonAmbientSearchFlowToggle = actionBarView.FindViewById<ImageButton>(Resource.Id.buttonAmbientSearchFlowToggle);
            var buttonRefresh = actionBarView.FindViewById<ImageButton>(Resource.Id.buttonRefresh);

            // Hide map listing changing on portrait screens that aren't XLarge
            textMapListView.Visibility = ScreenHelper.IsPortrait && !ScreenHelper.IsXLarge ? ViewStates.Gone : ViewStates.Visible;

            // The custom settings icon appears whenever any setting differs from its default
            // value.
            buttonSettings.SetImageResource(settings.HasDefaultValues() ? Resource.Drawable.icon_settings : Resource.Drawable.icon_settings_custom);
            buttonSettings.Click += (sender, e) =>
            {
                NavigationHelper.Redirect<SettingsFragment>();
            };

            buttonHistory.Click += (sender, e) =>
            {
                NavigationHelper.Redirect<RecentActivityFragment>();
            };

            buttonFavorites.Click += (sender, e) =>
            {
                NavigationHelper.Redirect<SavedFragment>();
            };


            // The toggle starts out matching the current results view. On a click it is set to the
            // opposite view before the navigator switches, so the icon and the view change
            // together.
            UpdateMapListToggle(navigator.SearchResultsView == CompositeFragmentType.List, actionBar);
            buttonMapListToggle.Click += (sender, e) =>
            {
                UpdateMapListToggle(navigator.SearchResultsView != CompositeFragmentType.List, actionBar);
                navigator.ToggleMapOrList();
            };


            buttonAmbientSearchFlowToggle.Click += (sender, e) =>
            {
                // This requeries while keeping sort and filter, and it does not expand the ambient
                // column.
                ResetSearch(true, false);
            };

            buttonRefresh.Click += (sender, e) =>
            {
                // Refresh discards sort and filter, expands the column and, once it is visible,
                // requeries at the GPS position.
                ResetSearch(false, true);
            };
        }
    }
}
