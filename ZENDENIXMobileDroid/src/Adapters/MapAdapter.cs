using Android.Gms.Maps;
using Android.Views;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// Binds one map view to a property or school plugin. Once the map is ready it creates the
    /// per-map managers, applies the saved map type (again on every MapSettingsChangedMessage)
    /// and attaches the plugin.
    /// </summary>
    public class MapAdapter
    {
        private readonly SubscriptionList subscriptions = new SubscriptionList();

        public MapAdapter(TouchMapView mapView, View layoutView, IMapPlugin plugin)
        {
            Bundle = new MapAdapterBundle { MapView = mapView, LayoutView = layoutView, Plugin = plugin };
            var listener = new MapReadyListener();
            listener.MapReady += (sender, map) => Initialize(map);
            mapView.GetMapAsync(listener);
        }

        public MapAdapterBundle Bundle { get; }

        /// <summary>
        /// False while another mode (traffic counts) owns the map: results from elsewhere are not
        /// drawn then.
        /// </summary>
        public bool Enabled { get; private set; } = true;

        public GeoPointModel Center => Bundle.Map?.CameraPosition.Target.ToGeoPointModel();

        public void UpdateEnabled(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>
        /// Called when the view goes; the plugin stays with its screen.
        /// </summary>
        public void Release()
        {
            subscriptions.Dispose();
            Bundle.Plugin.Detach();
        }

        private void Initialize(GoogleMap map)
        {
            Bundle.Map = map;
            ApplyMapType();
            Bundle.MovementManager = new MapMovementManager(Bundle);
            Bundle.ChangeStateManager = new MapChangeStateManager(Bundle);
            Bundle.TrafficCountDetailsManager = new TrafficCountDetailsManager();
            Bundle.CompassManager = new MapCompassManager(Bundle.LayoutView, Bundle, null, true, Resource.Id.mapCompassNear, Resource.Id.mapResetNorth);
            Bundle.CompassManager.UpdateButtonVisibility(true);
            subscriptions.Add<MapSettingsChangedMessage>(m => ApplicationContext.Activity.RunOnUi(ApplyMapType));
            Bundle.Plugin.Attach(this);
        }

        private void ApplyMapType()
        {
            switch ((AuthContext.Settings as DroidUserSettings).MapDisplayMode)
            {
                case Shared.CommonEnums.MapType.Satellite:
                    Bundle.Map.MapType = GoogleMap.MapTypeSatellite;
                    break;
                case Shared.CommonEnums.MapType.Hybrid:
                    Bundle.Map.MapType = GoogleMap.MapTypeHybrid;
                    break;
                default:
                    Bundle.Map.MapType = GoogleMap.MapTypeNormal;
                    break;
            }
        }
    }
}
