// Stand-in for Google Play Services Maps: Android.Gms.Maps (GoogleMap keeping camera, shapes and listeners; camera updates applied at once; Web-Mercator projection; MapView).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps;

public partial interface IOnMapReadyCallback : IJavaObject
{
    void OnMapReady(GoogleMap googleMap);
}

public static partial class MapsInitializer
{
    public static int Initialize(Context context) => Android.Gms.Common.ConnectionResult.Success;
}

public partial class MapView(Context context, IAttributeSet attrs) : FrameLayout(context, attrs)
{
    internal GoogleMap Map { get; private set; }

    /// <summary>
    /// The callback runs at once on the caller's thread here, unlike Play Services, which calls it
    /// later on the main thread.
    /// </summary>
    public void GetMapAsync(IOnMapReadyCallback callback)
    {
        this.Map ??= new GoogleMap(this);
        callback.OnMapReady(this.Map);
    }

    public void OnCreate(Bundle savedInstanceState) { }
    public void OnResume() { }
    public void OnPause() { }
    public void OnDestroy() { }
    public void OnLowMemory() { }
    public void OnSaveInstanceState(Bundle outState) { }
}

public partial class UiSettings : Java.Lang.Object
{
    internal UiSettings() { }
    public bool ScrollGesturesEnabled { get; set; } = true;
}

public partial class CameraUpdate : Java.Lang.Object
{
    internal readonly Func<GoogleMap, CameraPosition> Apply;
    internal CameraUpdate(Func<GoogleMap, CameraPosition> apply) => this.Apply = apply;
}

public static partial class CameraUpdateFactory
{
    public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(m => new CameraPosition(latLng, m.CameraPosition.Zoom, m.CameraPosition.Tilt, m.CameraPosition.Bearing));
    public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(m => new CameraPosition(latLng, zoom, m.CameraPosition.Tilt, m.CameraPosition.Bearing));
    public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(m => cameraPosition);
    public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(m => new CameraPosition(m.CameraPosition.Target, zoom, m.CameraPosition.Tilt, m.CameraPosition.Bearing));
    /// <summary>
    /// Before the view has been laid out, this stub uses the display size, unlike Play Services,
    /// which throws IllegalStateException for this overload until the map has a size.
    /// </summary>
    public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(m => Fit(bounds, m.ViewWidth, m.ViewHeight, padding, m.Density));
    public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) => new CameraUpdate(m => Fit(bounds, width, height, padding, m.Density));

    // The camera that shows the bounds inside width x height less the padding, north up and without tilt.
    static CameraPosition Fit(LatLngBounds bounds, int width, int height, int padding, float density)
    {
        var west = WebMercator.X(bounds.Southwest.Longitude);
        var east = WebMercator.X(bounds.Northeast.Longitude);
        if (east < west) east += 1;
        var north = WebMercator.Y(bounds.Northeast.Latitude);
        var south = WebMercator.Y(bounds.Southwest.Latitude);
        var innerWidth = width - 2.0 * padding;
        var innerHeight = height - 2.0 * padding;
        if (innerWidth <= 0 || innerHeight <= 0)
        {
            throw new Java.Lang.IllegalStateException("Error using newLatLngBounds(LatLngBounds, int): View size is too small after padding is applied.");
        }

        var zoomX = east > west ? Math.Log2(innerWidth / (WebMercator.TileSize * density * (east - west))) : double.PositiveInfinity;
        var zoomY = south > north ? Math.Log2(innerHeight / (WebMercator.TileSize * density * (south - north))) : double.PositiveInfinity;
        var zoom = Math.Min(zoomX, zoomY);
        var target = WebMercator.ToLatLng((west + east) / 2, (north + south) / 2);
        return new CameraPosition(target, double.IsInfinity(zoom) ? GoogleMap.MaxZoom : (float)zoom, 0, 0);
    }
}

internal static class WebMercator
{
    public const double TileSize = 256;
    public static double X(double longitude) => (longitude + 180) / 360;

    public static double Y(double latitude)
    {
        var sin = Math.Sin(latitude * Math.PI / 180);
        sin = Math.Max(-0.9999, Math.Min(0.9999, sin));
        return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
    }

    public static LatLng ToLatLng(double x, double y)
    {
        var lat = (2 * Math.Atan(Math.Exp((0.5 - y) * 2 * Math.PI)) - Math.PI / 2) * 180 / Math.PI;
        return new LatLng(lat, x * 360 - 180);
    }
}

public partial class Projection(CameraPosition camera, int width, int height, float density) : Java.Lang.Object
{
    double Scale => WebMercator.TileSize * density * Math.Pow(2, camera.Zoom);
    double Radians => camera.Bearing * Math.PI / 180;
    public LatLng FromScreenLocation(Android.Graphics.Point point) => this.FromScreen(point.X, point.Y);

    /// <summary>
    /// This stub ignores tilt, unlike Play Services, which maps screen points through the
    /// perspective of a tilted camera.
    /// </summary>
    LatLng FromScreen(double px, double py)
    {
        var sx = px - width / 2.0;
        var sy = py - height / 2.0;
        var dx = sx * Math.Cos(this.Radians) - sy * Math.Sin(this.Radians);
        var dy = sx * Math.Sin(this.Radians) + sy * Math.Cos(this.Radians);
        var x = WebMercator.X(camera.Target.Longitude) + dx / this.Scale;
        var y = Math.Max(0, Math.Min(1, WebMercator.Y(camera.Target.Latitude) + dy / this.Scale));
        return WebMercator.ToLatLng(x, y);
    }

    public VisibleRegion VisibleRegion
    {
        get
        {
            var corners = new[] { this.FromScreen(0, height), this.FromScreen(width, height), this.FromScreen(0, 0), this.FromScreen(width, 0) };
            var south = corners.Min(c => c.Latitude);
            var north = corners.Max(c => c.Latitude);
            LatLngBounds bounds;
            if (Math.Sqrt((double)width * width + (double)height * height) >= this.Scale)
            {
                bounds = new LatLngBounds(new LatLng(south, -180), new LatLng(north, 179.999999));
            }
            else
            {
                var builder = new LatLngBounds.Builder().Include(camera.Target);
                foreach (var corner in corners) builder.Include(corner);
                bounds = builder.Build();
            }

            return new VisibleRegion(bounds);
        }
    }
}

public partial class GoogleMap : Java.Lang.Object
{
    public const int MapTypeNormal = 1;
    public const int MapTypeSatellite = 2;
    public const int MapTypeHybrid = 4;
    internal const float MinZoom = 2f;
    internal const float MaxZoom = 21f;
    readonly View view;
    readonly List<MapShape> shapes = new List<MapShape>();
    bool raisingIdle;
    bool idlePending;
    internal GoogleMap(View view) => this.view = view;
    internal int ViewWidth => this.view?.Width > 0 ? this.view.Width : new DisplayMetrics().WidthPixels;
    internal int ViewHeight => this.view?.Height > 0 ? this.view.Height : new DisplayMetrics().HeightPixels;
    internal float Density => new DisplayMetrics().Density;
    public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), MinZoom, 0, 0);
    public int MapType { get; set; } = MapTypeNormal;
    /// <summary>
    /// Setting this never checks permissions here, unlike Play Services, which throws
    /// SecurityException when location permission has not been granted.
    /// </summary>
    public bool MyLocationEnabled { get; set; }
    public UiSettings UiSettings { get; } = new UiSettings();
    public Projection Projection => new Projection(this.CameraPosition, this.ViewWidth, this.ViewHeight, this.Density);
    public IReadOnlyList<Marker> Markers => this.shapes.OfType<Marker>().ToList();
    public IReadOnlyList<Circle> Circles => this.shapes.OfType<Circle>().ToList();
    public IReadOnlyList<Polygon> Polygons => this.shapes.OfType<Polygon>().ToList();
    public IReadOnlyList<TileOverlay> TileOverlays => this.shapes.OfType<TileOverlay>().ToList();
    public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;
    public event EventHandler CameraMove;
    public event EventHandler CameraIdle;
    public event EventHandler<MarkerClickEventArgs> MarkerClick;
    public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;
    public void MoveCamera(CameraUpdate update) => this.Move(update, OnCameraMoveStartedListener.ReasonDeveloperAnimation);
    public void AnimateCamera(CameraUpdate update) => this.Move(update, OnCameraMoveStartedListener.ReasonDeveloperAnimation);
    public Marker AddMarker(MarkerOptions options) => this.Add(new Marker(this, options));
    public Circle AddCircle(CircleOptions options) => this.Add(new Circle(this, options));
    public Polygon AddPolygon(PolygonOptions options) => this.Add(new Polygon(this, options));
    public TileOverlay AddTileOverlay(TileOverlayOptions options) => this.Add(new TileOverlay(this, options));

    T Add<T>(T shape) where T : MapShape
    {
        this.shapes.Add(shape);
        return shape;
    }

    internal void RemoveShape(MapShape shape) => this.shapes.Remove(shape);

    void Move(CameraUpdate update, int reason)
    {
        var next = update.Apply(this);
        this.CameraPosition = new CameraPosition(next.Target, Math.Max(MinZoom, Math.Min(MaxZoom, next.Zoom)), Math.Max(0, Math.Min(90, next.Tilt)), next.Bearing);
        this.CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs(reason));
        this.CameraMove?.Invoke(this, EventArgs.Empty);
        if (this.raisingIdle)
        {
            this.idlePending = true;
            return;
        }

        // A move made by an idle handler gets its idle event after that handler returns, as a posted callback would.
        this.raisingIdle = true;
        try
        {
            var rounds = 0;
            do
            {
                this.idlePending = false;
                this.CameraIdle?.Invoke(this, EventArgs.Empty);
            }
            while (this.idlePending && ++rounds < 20);
        }
        finally
        {
            this.raisingIdle = false;
        }
    }

    // What a user's finger does on the map (Android.Host.Device): a drag of the map, of the draggable marker, a tap on a marker.
    internal void Pan(LatLng target)
    {
        if (this.UiSettings.ScrollGesturesEnabled) this.Move(CameraUpdateFactory.NewLatLng(target), OnCameraMoveStartedListener.ReasonGesture);
    }

    internal void DragMarker(LatLng target)
    {
        var marker = this.Markers.First(m => m.Draggable);
        marker.Position = target;
        this.MarkerDragEnd?.Invoke(this, new MarkerDragEndEventArgs(marker));
    }

    internal void ClickMarker(string title) => this.MarkerClick?.Invoke(this, new MarkerClickEventArgs(this.Markers.First(m => m.Title == title)));

    internal string Summary => string.Format(CultureInfo.InvariantCulture, "{0} zoom {1:0.#} at {2:0.####},{3:0.####}: {4} markers ({5}), {6} circles, {7} polygons, {8} overlays",
        this.MapType == MapTypeSatellite ? "satellite" : this.MapType == MapTypeHybrid ? "hybrid" : "normal", this.CameraPosition.Zoom, this.CameraPosition.Target.Latitude, this.CameraPosition.Target.Longitude,
        this.Markers.Count, string.Join("; ", this.Markers.Select(m => m.Title ?? "untitled")), this.Circles.Count, this.Polygons.Count, this.TileOverlays.Count);

    public static partial class OnCameraMoveStartedListener
    {
        public const int ReasonGesture = 1;
        public const int ReasonDeveloperAnimation = 3;
    }

    public partial class CameraMoveStartedEventArgs(int reason) : EventArgs
    {
        public int Reason { get; } = reason;
    }

    public partial class MarkerClickEventArgs(Marker marker) : EventArgs
    {
        public Marker Marker { get; } = marker;
    }

    public partial class MarkerDragEndEventArgs(Marker marker) : EventArgs
    {
        public Marker Marker { get; } = marker;
    }
}
