/*
 * Supplies 256 by 256 map tiles, building each tile's URL from the zoom and the x and y tile
 * coordinates under the API's parcel-tiles path.
 */
using Android.Gms.Maps.Model;
using Java.Net;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class ParcelTileProvider : UrlTileProvider
    {
        public ParcelTileProvider()
            : base(256, 256)
        {
        }

        public override URL GetTileUrl(int x, int y, int zoom)
        {
            return new URL($"{Constants.ApiBaseUrl}api/maps/parcel-tiles/{zoom}/{x}/{y}");
        }
    }
}
