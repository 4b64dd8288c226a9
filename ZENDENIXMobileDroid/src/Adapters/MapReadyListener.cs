/*
 * Android callback object that hands the ready GoogleMap to MapReady subscribers. With no
 * subscriber, the map is dropped.
 */
using System;
using Android.Gms.Maps;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapReadyListener : Java.Lang.Object, IOnMapReadyCallback
    {
        public event EventHandler<GoogleMap> MapReady;

        public void OnMapReady(GoogleMap googleMap)
        {
            MapReady?.Invoke(this, googleMap);
        }
    }
}
