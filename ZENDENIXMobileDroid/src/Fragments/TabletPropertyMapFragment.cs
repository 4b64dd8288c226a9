/*
 * Shows the tablet composite's search results on a Google map. Initialize inflates the property
 * map layout into this fragment's container and registers a listener for the TouchMapView. It
 * creates the PropertyMapPlugin only once, keyed by the composite's InstanceId, while each new
 * view gets its own MapAdapter. Camera moves made by user gestures are reported to the composite
 * when enabled. The composite can also toggle the redo search button and the no-location alert.
 */
using Android.Gms.Maps;
using Android.OS;
using Android.Views;
using Android.Widget;

using ZENDENIX.Mobile.Droid.Adapters;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The composite's results on a map. The plugin draws the PropertySearchResponseMessages
    /// carrying the composite's InstanceId.
    /// </summary>
    public class TabletPropertyMapFragment : DataFragmentBase<PropertyResultsFragmentBundle>
    {
        // The plugin stays with the fragment; each view of it gets its own adapter.
        PropertyMapPlugin plugin;
        MapAdapter adapter;

        /// <summary>
        /// False unless set, and while it is false, gestures on the map are not reported to the
        /// composite.
        /// </summary>
        public bool TouchCameraMoveEventsEnabled { get; set; }

        public bool ShowNoLocation
        {
            // Write-only, and the change is posted to the UI thread, so it can be set from
            // background work.
            set => RunOnUi(() => layoutView.FindViewById(Resource.Id.mapNoLocationAlert).Visibility = value ? ViewStates.Visible : ViewStates.Gone);
        }

        TabletPropertyResultsCompositeFragment Composite => ParentFragment as TabletPropertyResultsCompositeFragment;

        public override void OnCreate(Bundle savedInstanceState)
        {
            data = new PropertyResultsFragmentBundle();
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.tablet_property_map;
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            // Passing true attaches the inflated map layout straight into the container, which is
            // why the map view is then found through layoutView.
            Activity.LayoutInflater.Inflate(Resource.Layout.map_property, layoutView.FindViewById<FrameLayout>(Resource.Id.tabletMapContainer), true);
            var mapView = layoutView.FindViewById<TouchMapView>(Resource.Id.mapView);
            LifetimeListeners.Add(new MapViewLifetimeListener(mapView));
            this.OnViewInitialize(savedInstanceState);

            if (plugin == null)
            {
                // Created only for the first view. Outside a composite, it falls back to this
                // fragment's own InstanceId.
                plugin = new PropertyMapPlugin(Composite?.InstanceId ?? InstanceId, data);
            }
            adapter = new MapAdapter(mapView, layoutView, plugin);

            var mapReady = new MapReadyListener();
            mapReady.MapReady += (sender, map) => map.CameraMoveStarted += (s, e) =>
            {
                // Only camera moves started by a user gesture count. Moves with any other start
                // reason are ignored.
                if (TouchCameraMoveEventsEnabled && e.Reason == GoogleMap.OnCameraMoveStartedListener.ReasonGesture)
                {
                    Composite?.OnMapMoved(this);
                }
            };
            mapView.GetMapAsync(mapReady);
        }

        public void ShowRedoSearchButton()
        {
            // Both toggles go through the adapter, so they work only while a view exists, between
            // Initialize and OnDestroyView.
            adapter.Bundle.ChangeStateManager.ToggleRedoSearchButtonVisibility(true);
        }

        public void HideRedoSearchButton()
        {
            adapter.Bundle.ChangeStateManager.ToggleRedoSearchButtonVisibility(false);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            this.OnViewSaveInstanceState(outState);
            base.OnSaveInstanceState(outState);
        }

        public override void OnResume()
        {
            base.OnResume();
            this.OnViewResume();
        }

        public override void OnPause()
        {
            this.OnViewPause();
            base.OnPause();
        }

        public override void OnLowMemory()
        {
            this.OnViewLowMemory();
            base.OnLowMemory();
        }

        public override void OnDestroyView()
        {
            adapter.Release();
            // The listeners get OnDestroy and are cleared together with the view, so the next
            // Initialize adds a fresh listener for the new map view. The plugin is kept.
            this.OnViewDestroy();
            base.OnDestroyView();
        }
    }
}
