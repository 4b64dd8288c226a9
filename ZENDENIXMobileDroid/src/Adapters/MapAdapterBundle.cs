/*
 * Shared holder for one map's views, map, plugin and managers. The managers' constructors read
 * Map, MapView and LayoutView through it, so those must be set before the managers are built.
 */
using Android.Gms.Maps;
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapAdapterBundle
    {
        public View LayoutView { get; set; }

        public TouchMapView MapView { get; set; }

        public GoogleMap Map { get; set; }

        public IMapPlugin Plugin { get; set; }

        public MapChangeStateManager ChangeStateManager { get; set; }

        public MapMovementManager MovementManager { get; set; }

        public MapCompassManager CompassManager { get; set; }

        public TrafficCountDetailsManager TrafficCountDetailsManager { get; set; }
    }
}
