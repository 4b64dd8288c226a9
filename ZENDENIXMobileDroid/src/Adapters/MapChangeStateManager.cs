/*
 * Built once per map from a bundle whose Map and LayoutView are already set; the constructor hooks
 * the camera and button events and applies the parcel setting. Only gesture moves show the redo
 * button. Pressing it hides the button and sends the visible region to the plugin as a four-corner
 * polygon. UpdateParcelBoundaries reads the setting only when called, so it must be called again
 * after the setting changes.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// Offers "redo search in this area" after the user moves the map, unless paused, and keeps
    /// the parcel-boundary overlay in step with the user setting.
    /// </summary>
    public class MapChangeStateManager
    {
        private readonly MapAdapterBundle bundle;
        private TileOverlay parcelOverlay;

        public MapChangeStateManager(MapAdapterBundle bundle)
        {
            this.bundle = bundle;
            bundle.Map.CameraMoveStarted += (sender, e) =>
            {
                // Moves caused by animation or the API do not count; only a user gesture offers
                // redo search.
                if (e.Reason == GoogleMap.OnCameraMoveStartedListener.ReasonGesture)
                    ToggleRedoSearchButtonVisibility(true);
            };
            bundle.LayoutView.FindViewById<Button>(Resource.Id.mapRedoSearchButton).Click += (sender, e) =>
            {
                ToggleRedoSearchButtonVisibility(false);
                // Corners go NE, NW, SW, SE; for example, NE (40, -73) and SW (39, -74) give NW
                // (40, -74) and SE (39, -73).
                var rectangle = Rectangle;
                var northWest = new GeoPointModel { Latitude = rectangle.NorthEast.Latitude, Longitude = rectangle.SouthWest.Longitude };
                var southEast = new GeoPointModel { Latitude = rectangle.SouthWest.Latitude, Longitude = rectangle.NorthEast.Longitude };
                bundle.Plugin.SearchArea(new GeoPolygonModel { Points = { rectangle.NorthEast, northWest, rectangle.SouthWest, southEast } });
            };
            UpdateParcelBoundaries();
        }

        public bool IsPaused { get; set; }

        public GeoRectangleModel Rectangle
        {
            get
            {
                // Null when the bundle has no map.
                var bounds = bundle.Map?.Projection.VisibleRegion.LatLngBounds;
                return bounds == null ? null : new GeoRectangleModel { NorthEast = bounds.Northeast.ToGeoPointModel(), SouthWest = bounds.Southwest.ToGeoPointModel() };
            }
        }

        /// <summary>
        /// While paused the button is not offered.
        /// </summary>
        public void ToggleRedoSearchButtonVisibility(bool visible)
        {
            bundle.LayoutView.FindViewById<Button>(Resource.Id.mapRedoSearchButton).Visibility = visible && !IsPaused ? ViewStates.Visible : ViewStates.Gone;
        }

        public void UpdateParcelBoundaries()
        {
            // Requires the settings object to be a DroidUserSettings.
            bool show = (Shared.AuthContext.Settings as DroidUserSettings).SearchResultsShowParcelBoundaries;
            // The null checks make repeated calls harmless: the overlay is added only when missing
            // and removed only when present.
            if (show && parcelOverlay == null)
            {
                parcelOverlay = bundle.Map.AddTileOverlay(new TileOverlayOptions().InvokeTileProvider(new ParcelTileProvider()));
            }
            else if (!show && parcelOverlay != null)
            {
                parcelOverlay.Remove();
                parcelOverlay = null;
            }
        }
    }
}
