/*
 * Decides whether two points are the same place by their great-circle distance, computed with the
 * haversine formula.
 */
using System;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public static class GeoUtilities
    {
        // Closer than this counts as "the same place" (the user hasn't moved).
        public const double CloseToMiles = 0.1;

        public static bool IsCloseTo(GeoPointModel a, GeoPointModel b)
        {
            // A missing point is never close, so a null cached location always forces a fresh
            // lookup.
            if (a == null || b == null)
            {
                return false;
            }
            return DistanceInMiles(a, b) < CloseToMiles;
        }

        static double DistanceInMiles(GeoPointModel a, GeoPointModel b)
        {
            const double R = 3959;
            double lat1 = ToRadians((double)a.Latitude), lat2 = ToRadians((double)b.Latitude);
            double dLat = lat2 - lat1, dLng = ToRadians((double)(b.Longitude - a.Longitude));
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            // Clamping to 1 keeps rounding from pushing the value above 1, where Asin would return
            // NaN. For example, 0.001 degrees of longitude on the equator gives about 3959 ×
            // 0.0000175 ≈ 0.069 miles, under CloseToMiles.
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
