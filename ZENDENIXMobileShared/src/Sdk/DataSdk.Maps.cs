/*
 * Map and property-search requests, each posting a body to its endpoint through SendAsync and
 * passing the cancellation token on.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Maps
        {
            // One page (criteria.PageNumber) of the properties inside the criteria's radius or polygons.
            public static Task<PropertySearchResponseView> SearchPropertiesAsync(PropertySearchCriteriaModel criteria, CancellationToken cancellationToken = default)
            {
                // Only the one page is returned; to get the next, raise PageNumber on the same
                // criteria and call again.
                return SendAsync<PropertySearchResponseView>(HttpMethod.Post, "api/properties/search", criteria, cancellationToken);
            }

            // travelMode: 1 = walk, 2 = drive; dayOfWeek (0 = Sunday) and hourOfDay only for driving.
            public static Task<MapToolPolygonViewModel> GetMapToolDriveTimePolygonAsync(GeoPointModel origin, int minutes, int? dayOfWeek, int? hourOfDay, int travelMode, CancellationToken cancellationToken)
            {
                // For example, a 10-minute drive on Monday at 8 is minutes 10, travelMode 2,
                // dayOfWeek 1, hourOfDay 8; a walk leaves both time values null.
                var model = new DriveTimePolygonInputModel { Origin = origin, Minutes = minutes, DayOfWeek = dayOfWeek, HourOfDay = hourOfDay, TravelMode = travelMode };
                return SendAsync<MapToolPolygonViewModel>(HttpMethod.Post, "api/maps/drive-time-polygon", model, cancellationToken);
            }

            public static async Task<List<TrafficCountModel>> GetTrafficCountsAsync(GeoRectangleModel rectangle, CancellationToken cancellationToken = default)
            {
                var result = await SendAsync<TrafficCountsResponseModel>(HttpMethod.Post, "api/maps/traffic-counts", rectangle, cancellationToken);
                // Null when the call returns no body; otherwise the list taken out of the wrapper
                // response.
                return result?.TrafficCounts;
            }
        }
    }
}
