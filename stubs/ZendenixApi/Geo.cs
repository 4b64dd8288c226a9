// Replacement of the product's web API: distances, areas and circles used by the searches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZendenixApi
{
    public static class Geo
    {
        const double EarthRadiusMiles = 3958.8;

        public static double Miles(GeoPoint a, GeoPoint b)
        {
            double lat1 = Radians(a.Latitude), lat2 = Radians(b.Latitude);
            double dLat = lat2 - lat1, dLng = Radians(b.Longitude - a.Longitude);
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLng / 2), 2);
            return 2 * EarthRadiusMiles * Math.Asin(Math.Sqrt(h));
        }

        public static bool Inside(List<GeoPolygon> polygons, GeoPoint point)
        {
            return polygons.Any(p => p.Points != null && Inside(p.Points, (double)point.Latitude, (double)point.Longitude));
        }

        static bool Inside(List<GeoPoint> points, double lat, double lng)
        {
            bool inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                double yi = (double)points[i].Latitude, xi = (double)points[i].Longitude;
                double yj = (double)points[j].Latitude, xj = (double)points[j].Longitude;
                if ((yi > lat) != (yj > lat) && lng < (xj - xi) * (lat - yi) / (yj - yi) + xi)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public static GeoPoint Centroid(List<GeoPolygon> polygons)
        {
            var points = polygons.SelectMany(p => p.Points).ToList();
            return new GeoPoint { Latitude = points.Average(p => p.Latitude), Longitude = points.Average(p => p.Longitude) };
        }

        public static GeoPolygon Circle(GeoPoint center, double radiusMiles, int sides)
        {
            var polygon = new GeoPolygon();
            double latDegrees = radiusMiles / 69.0;
            double lngDegrees = latDegrees / Math.Cos(Radians(center.Latitude));
            for (int i = 0; i <= sides; i++)
            {
                double angle = 2 * Math.PI * i / sides;
                polygon.Points.Add(new GeoPoint
                {
                    Latitude = Math.Round(center.Latitude + (decimal)(latDegrees * Math.Sin(angle)), 6),
                    Longitude = Math.Round(center.Longitude + (decimal)(lngDegrees * Math.Cos(angle)), 6),
                });
            }
            return polygon;
        }

        static double Radians(decimal degrees) => (double)degrees * Math.PI / 180;
    }
}
