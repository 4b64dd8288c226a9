/*
 * Moves the map camera to a zoom level at once, without animation, narrowing the double to the
 * float the camera API takes.
 */
using Android.Gms.Maps;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapMovementManager
    {
        private readonly MapAdapterBundle bundle;

        public MapMovementManager(MapAdapterBundle bundle)
        {
            this.bundle = bundle;
        }

        public void ToZoom(double zoom)
        {
            bundle.Map.MoveCamera(CameraUpdateFactory.ZoomTo((float)zoom));
        }
    }
}
