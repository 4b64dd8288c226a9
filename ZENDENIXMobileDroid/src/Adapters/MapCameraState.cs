/*
 * A plain copy of a map camera position: target latitude and longitude, zoom, tilt and bearing.
 */
using Android.Gms.Maps.Model;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapCameraState
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public float Zoom { get; set; }

        public float Tilt { get; set; }

        public float Bearing { get; set; }

        /// <summary>
        /// Copies the values out of the CameraPosition, so the state no longer refers to the Java
        /// object.
        /// </summary>
        public static MapCameraState FromCameraPosition(CameraPosition position)
        {
            return new MapCameraState
            {
                Latitude = position.Target.Latitude,
                Longitude = position.Target.Longitude,
                Zoom = position.Zoom,
                Tilt = position.Tilt,
                Bearing = position.Bearing
            };
        }
    }
}
