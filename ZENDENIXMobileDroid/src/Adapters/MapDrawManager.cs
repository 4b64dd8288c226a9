/*
 * Handles touch on the map view. When drawing mode is on, the touch is consumed, each event point
 * is converted to map coordinates and added to a growing polygon, and the polygon is redrawn in
 * full each time. A down event clears the old shape to start a new one. An up event turns the
 * points into a GeoPolygonModel, calls DrawingEnded, and searches if there are at least three
 * points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Views;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// While the map view is in drawing mode, a finger stroke draws a freehand area; lifting the
    /// finger ends drawing and searches inside the area.
    /// </summary>
    public class MapDrawManager
    {
        private readonly MapAdapterBundle bundle;
        private readonly Action<GeoPolygonModel> search;
        private readonly List<LatLng> points = new List<LatLng>();
        private Polygon drawing;

        public MapDrawManager(MapAdapterBundle bundle, Action<GeoPolygonModel> search)
        {
            this.bundle = bundle;
            this.search = search;
            bundle.MapView.Touch += OnTouch;
        }

        public Action DrawingEnded { get; set; }

        public void RemoveDrawingPolygon()
        {
            drawing?.Remove();
            drawing = null;
            points.Clear();
        }

        private void OnTouch(object sender, View.TouchEventArgs e)
        {
            // Outside drawing mode the event is left unhandled, so the map pans and zooms as
            // usual.
            e.Handled = bundle.MapView.IsDrawingModeEnabled;
            if (!e.Handled)
                return;

            if (e.Event.Action == MotionEventActions.Down)
                RemoveDrawingPolygon();

            points.Add(bundle.Map.Projection.FromScreenLocation(new Point((int)e.Event.GetX(), (int)e.Event.GetY())));
            // The old polygon is removed and a new one is added holding every point so far.
            drawing?.Remove();
            var look = new PolygonParameters();
            var options = new PolygonOptions().InvokeFillColor(look.FillColor).InvokeStrokeColor(look.StrokeColor).InvokeStrokeWidth(look.StrokeWidth);
            points.ForEach(p => options.Add(p));
            drawing = bundle.Map.AddPolygon(options);

            if (e.Event.Action == MotionEventActions.Up)
            {
                var area = new GeoPolygonModel { Points = points.Select(p => p.ToGeoPointModel()).ToList() };
                DrawingEnded?.Invoke();
                // A tap gives one or two points, which enclose no area, so no search runs.
                if (area.Points.Count > 2)
                    search(area);
            }
        }
    }
}
