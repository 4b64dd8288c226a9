// Replacement of the product's web API: travel-time areas, traffic counts and ambient data around a point.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace ZendenixApi
{
    public static class MapEndpoints
    {
        public const int Walk = 1;
        public const int Drive = 2;

        public record TravelTimeRequest(GeoPoint Origin, int Minutes, int? DayOfWeek, int? HourOfDay, int TravelMode);

        public record Rectangle(GeoPoint NorthEast, GeoPoint SouthWest);

        public record AmbientRequest(PropertyMode? PropertyMode, GeoPoint Location, decimal RadiusInMiles);

        // Miles per hour: walking, driving, and driving in weekday rush hours (7-9, 16-18).
        public static double Speed(int travelMode, int? dayOfWeek, int? hourOfDay)
        {
            if (travelMode == Walk)
            {
                return 3;
            }
            bool weekday = dayOfWeek >= 1 && dayOfWeek <= 5;
            bool rush = hourOfDay is >= 7 and < 9 or >= 16 and < 18;
            return weekday && rush ? 18 : 30;
        }

        public static void Map(RouteGroupBuilder api)
        {
            api.MapPost("/maps/drive-time-polygon", (TravelTimeRequest request) =>
            {
                if (request.Origin == null || request.Minutes <= 0 || (request.TravelMode != Walk && request.TravelMode != Drive))
                {
                    return Results.BadRequest();
                }
                double miles = Speed(request.TravelMode, request.DayOfWeek, request.HourOfDay) * request.Minutes / 60;
                return Results.Ok(new { Polygons = new List<GeoPolygon> { Geo.Circle(request.Origin, miles, 24) } });
            });

            api.MapPost("/maps/traffic-counts", (Rectangle r, ApiState state) =>
            {
                if (r.NorthEast == null || r.SouthWest == null)
                {
                    return Results.BadRequest();
                }
                lock (state)
                {
                    var counts = state.TrafficCounts.Where(t => t.Location.Latitude <= r.NorthEast.Latitude && t.Location.Latitude >= r.SouthWest.Latitude
                        && t.Location.Longitude <= r.NorthEast.Longitude && t.Location.Longitude >= r.SouthWest.Longitude).ToList();
                    return Results.Ok(new { TrafficCounts = counts });
                }
            });

            api.MapPost("/ambient", (AmbientRequest request, ApiState state) =>
            {
                if (request.Location == null)
                {
                    return Results.BadRequest();
                }
                lock (state)
                {
                    var properties = state.Properties.Where(p => Geo.Miles(request.Location, p.Location) <= (double)request.RadiusInMiles)
                        .OrderBy(p => Geo.Miles(request.Location, p.Location)).ToList();
                    var prices = properties.Where(p => p.Price.HasValue).Select(p => p.Price.Value).ToList();
                    return Results.Ok(new
                    {
                        request.Location,
                        request.RadiusInMiles,
                        PropertyCount = properties.Count,
                        AveragePrice = prices.Count == 0 ? (decimal?)null : Math.Round(prices.Average()),
                        Properties = properties.Take(10).ToList(),
                        Schools = state.Schools.Where(s => Geo.Miles(request.Location, s.Location) <= (double)request.RadiusInMiles).ToList(),
                    });
                }
            });
        }
    }
}
