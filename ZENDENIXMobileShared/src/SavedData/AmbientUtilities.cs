/*
 * Fetches ambient data from the server and keeps the last result in a static cache guarded by a
 * lock; InvalidateCache empties it so the next call always goes to the server.
 */
using System.Threading;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.AdvancedSearch;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared.SavedData
{
    public static class AmbientUtilities
    {
        static readonly object sync = new object();
        static AmbientData cached;
        static PropertyMode cachedMode;

        public static void InvalidateCache()
        {
            lock (sync)
            {
                cached = null;
            }
        }

        // The last answer is reused for the same mode and radius near the same place.
        public static async Task<AmbientData> GetAmbientDataAsync(PropertyMode mode, GeoPointModel location, int radiusInMiles, CancellationToken cancellationToken)
        {
            lock (sync)
            {
                // Reuse needs the same mode, the same radius and a location within CloseToMiles;
                // e.g. moving 0.05 miles with the same radius returns the cached object itself,
                // shared with earlier callers.
                if (cached != null && cachedMode == mode && cached.RadiusInMiles == radiusInMiles && GeoUtilities.IsCloseTo(cached.Location, location))
                {
                    return cached;
                }
            }

            var request = new AmbientRequestModel { PropertyMode = mode, Location = location, RadiusInMiles = radiusInMiles };
            var result = await DataSdk.Ambient.GetAmbientDataAsync(request, cancellationToken);

            // A null result is not cached and the previous entry stays; two overlapping calls both
            // reach the server and the later-finishing one is kept.
            if (result != null)
            {
                lock (sync)
                {
                    result.Location = location;
                    result.RadiusInMiles = radiusInMiles;
                    cached = result;
                    cachedMode = mode;
                }
            }
            return result;
        }
    }
}
