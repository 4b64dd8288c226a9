/*
 * Tracks, in its own lists, every pin and area shape it places on the map, so each replot or new
 * area removes exactly what it added before. Subclasses supply the pins through GetMarkerPoints
 * and call PlotArea with their criteria. ReplotMarkers fits the camera to the pin positions, or
 * else to the outline points that PlotArea gathered.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// Result pins and the outline of the searched area. While traffic counts are shown the pins
    /// give way to the counts.
    /// </summary>
    public abstract class MapMarkerManagerBase
    {
        protected readonly MapAdapterBundle bundle;
        private readonly MapResultsFragmentBundle data;
        private readonly List<Marker> markers = new List<Marker>();
        private readonly List<Polygon> areaPolygons = new List<Polygon>();
        /// <summary>
        /// Outline points of the current area, either polygon vertices or points around the circle,
        /// read only as the camera's fallback bounds.
        /// </summary>
        private readonly List<LatLng> areaPoints = new List<LatLng>();
        private Circle areaCircle;

        protected MapMarkerManagerBase(MapAdapterBundle bundle, MapResultsFragmentBundle data)
        {
            this.bundle = bundle;
            this.data = data;
        }

        public void ReplotMarkers(bool zoomToFit)
        {
            markers.ForEach(m => m.Remove());
            markers.Clear();
            // With traffic counts on, the old pins are cleared but no new ones are placed and the
            // camera stays put.
            if (data.TrafficCountsEnabled)
                return;

            foreach (var (location, title) in GetMarkerPoints())
            {
                // When TryPlaceMarker reports false, the point is skipped, so there can be fewer
                // pins than results.
                if (bundle.Map.TryPlaceMarker(location, null, 1f, false, out Marker marker))
                {
                    marker.Title = title;
                    markers.Add(marker);
                }
            }

            // With nothing found the camera takes in the searched area, which is plotted first.
            var points = markers.Count > 0 ? markers.Select(m => m.Position).ToList() : areaPoints;
            // Example: three pins give bounds around those three positions, padded by 40 dp
            // converted to pixels. With no pins and no area points, nothing moves.
            if (zoomToFit && points.Count > 0)
            {
                var builder = new LatLngBounds.Builder();
                points.ForEach(p => builder.Include(p));
                bundle.Map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(builder.Build(), ScreenHelper.DpToPixels(40)));
            }
        }

        public void RemoveSearchAreaPolygon()
        {
            // Polygons, circle and fallback points are cleared together, so a later camera fit
            // never uses an earlier area.
            areaPolygons.ForEach(p => p.Remove());
            areaPolygons.Clear();
            areaPoints.Clear();
            areaCircle?.Remove();
            areaCircle = null;
        }

        protected abstract IEnumerable<(GeoPointModel Location, string Title)> GetMarkerPoints();

        /// <summary>
        /// Polygons win over the radius, as in the search itself.
        /// </summary>
        protected void PlotArea(GeoPointModel center, decimal radiusInMiles, List<GeoPolygonModel> polygons)
        {
            // Clearing first keeps at most one area on the map. With no polygons and no positive
            // radius, the map is simply left without an area.
            RemoveSearchAreaPolygon();
            var look = new PolygonParameters();
            if (polygons != null && polygons.Count > 0)
            {
                foreach (var polygon in polygons)
                {
                    var options = new PolygonOptions().InvokeFillColor(look.FillColor).InvokeStrokeColor(look.StrokeColor).InvokeStrokeWidth(look.StrokeWidth);
                    polygon.Points.ForEach(p => options.Add(p.ToLatLng()));
                    // Taken after the points are added, so the options hold the polygon's full
                    // outline. With several polygons, the fallback bounds span them all.
                    areaPoints.AddRange(options.Points);
                    areaPolygons.Add(bundle.Map.AddPolygon(options));
                }
            }
            else if (center != null && radiusInMiles > 0)
            {
                // Converts the mile radius to the meters a map circle takes: 2 miles gives
                // 3218.68.
                areaCircle = bundle.Map.AddCircle(new CircleOptions()
                    .InvokeCenter(center.ToLatLng())
                    .InvokeRadius((double)radiusInMiles * 1609.34)
                    .InvokeFillColor(look.FillColor)
                    .InvokeStrokeColor(look.StrokeColor)
                    .InvokeStrokeWidth(look.StrokeWidth));
                // The circle has no point list of its own, so points around it are computed for
                // the camera bounds.
                areaPoints.AddRange(GeoHelper.GetPointsAroundCircle(center, radiusInMiles).Select(p => p.ToLatLng()));
            }
        }
    }
}
