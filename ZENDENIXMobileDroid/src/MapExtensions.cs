/*
 * Converts between the app's decimal GeoPointModel and Google Maps' double LatLng. It also adds
 * map markers, but only when both a map and a location are present.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    public static class MapExtensions
    {
        public static LatLng ToLatLng(this GeoPointModel point)
        {
            return new LatLng((double)point.Latitude, (double)point.Longitude);
        }

        public static GeoPointModel ToGeoPointModel(this LatLng latLng)
        {
            return new GeoPointModel { Latitude = (decimal)latLng.Latitude, Longitude = (decimal)latLng.Longitude };
        }

        public static bool TryPlaceMarker(this GoogleMap map, GeoPointModel location, BitmapDescriptor icon, float alpha, bool draggable, out Marker marker)
        {
            marker = null;
            // Returns false with marker set to null when either the map or the location is
            // missing, so callers can test the result instead.
            if (map == null || location == null)
                return false;

            marker = map.AddMarker(new MarkerOptions().SetPosition(location.ToLatLng()).SetIcon(icon).SetAlpha(alpha).Draggable(draggable));
            return true;
        }
    }
}
