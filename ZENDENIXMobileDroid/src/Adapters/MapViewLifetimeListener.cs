/*
 * Forwards a fragment's lifecycle calls to a MapView, which needs its host to pass them on.
 * Initialization maps to OnCreate with the saved state, and the other calls map one to one.
 * Without them, the map view would not create, resume or release properly.
 */
using Android.Gms.Maps;
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapViewLifetimeListener : IFragmentLifetimeListener
    {
        private readonly MapView mapView;

        public MapViewLifetimeListener(MapView mapView)
        {
            this.mapView = mapView;
        }

        public void OnInitialize(Bundle savedInstanceState) => mapView.OnCreate(savedInstanceState);

        public void OnSaveInstanceState(Bundle outState) => mapView.OnSaveInstanceState(outState);

        public void OnResume() => mapView.OnResume();

        public void OnPause() => mapView.OnPause();

        public void OnLowMemory() => mapView.OnLowMemory();

        public void OnDestroy() => mapView.OnDestroy();
    }
}
