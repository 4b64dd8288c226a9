/*
 * Hosts the school results map. OnCreate builds one SchoolMapPlugin from the data bundle. Each
 * time a view is created, Initialize registers a listener for the TouchMapView, forwards
 * initialization to it, and builds a new MapAdapter that ties the map view, layout and plugin
 * together. Resume and pause are passed on to the listener. The adapter is released with the view,
 * and the plugin only with the fragment.
 */
using Android.OS;
using ZENDENIX.Mobile.Droid.Adapters;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The school results map, opened by a nearby school search from the property map.
    /// </summary>
    public class SchoolMapFragment : DataFragmentBase<SchoolResultsFragmentBundle>
    {
        private SchoolMapPlugin plugin;
        private MapAdapter adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.layoutResourceId = Resource.Layout.map_school;
            this.analyticsView = "School Map";
            this.plugin = new SchoolMapPlugin(this.InstanceId, this.data);
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            var mapView = this.layoutView.FindViewById<TouchMapView>(Resource.Id.mapView);
            this.LifetimeListeners.Add(new MapViewLifetimeListener(mapView));
            this.OnViewInitialize(savedInstanceState);

            // Releases any adapter left from an earlier view before a new one replaces it.
            this.adapter?.Release();
            this.adapter = new MapAdapter(mapView, this.layoutView, this.plugin);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Listeners resume after the base and pause before it, so the map view runs only while
            // the fragment is resumed.
            this.OnViewResume();
        }

        public override void OnPause()
        {
            this.OnViewPause();
            base.OnPause();
        }

        public override void OnDestroyView()
        {
            this.adapter?.Release();
            this.adapter = null;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // The plugin outlives view recreation and is released only here, before the listeners
            // get OnDestroy and are cleared.
            this.plugin.Release();
            this.OnViewDestroy();
            base.OnDestroy();
        }
    }
}
