// Stand-in for Google Play Services Maps: Android.Gms.Maps.Model (coordinates, bounds, camera position, and the shapes a GoogleMap keeps).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;

namespace Android.Gms.Maps.Model;

public partial class LatLng : Java.Lang.Object
{
    public LatLng(double latitude, double longitude)
    {
        this.Latitude = Math.Max(-90, Math.Min(90, latitude));
        this.Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
    }

    public double Latitude { get; }
    public double Longitude { get; }
    public override bool Equals(object obj) => obj is LatLng other && other.Latitude == this.Latitude && other.Longitude == this.Longitude;
    public override int GetHashCode() => HashCode.Combine(this.Latitude, this.Longitude);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "lat/lng: ({0},{1})", this.Latitude, this.Longitude);
}

public partial class LatLngBounds : Java.Lang.Object
{
    /// <summary>
    /// A null corner fails here with a .NET NullReferenceException on the first property read,
    /// whereas Maps rejects a null corner with a NullPointerException.
    /// </summary>
    public LatLngBounds(LatLng southwest, LatLng northeast)
    {
        if (northeast.Latitude < southwest.Latitude)
        {
            throw new Java.Lang.IllegalArgumentException($"southern latitude exceeds northern latitude ({southwest.Latitude} > {northeast.Latitude})");
        }

        this.Southwest = southwest;
        this.Northeast = northeast;
    }

    public LatLng Southwest { get; }
    public LatLng Northeast { get; }

    public LatLng Center
    {
        get
        {
            var west = this.Southwest.Longitude;
            var east = this.Northeast.Longitude;
            if (west > east) east += 360;
            return new LatLng((this.Southwest.Latitude + this.Northeast.Latitude) / 2, (west + east) / 2);
        }
    }

    static bool ContainsLongitude(double west, double east, double lng) => west <= east ? lng >= west && lng <= east : lng >= west || lng <= east;

    public partial class Builder : Java.Lang.Object
    {
        double south = double.PositiveInfinity;
        double north = double.NegativeInfinity;
        double west = double.NaN;
        double east = double.NaN;

        public Builder Include(LatLng point)
        {
            this.south = Math.Min(this.south, point.Latitude);
            this.north = Math.Max(this.north, point.Latitude);
            var lng = point.Longitude;
            if (double.IsNaN(this.west))
            {
                this.west = lng;
                this.east = lng;
            }
            else if (!ContainsLongitude(this.west, this.east, lng))
            {
                // Grows to the side that gives the narrower span, as the real builder does.
                if (((this.west - lng) % 360 + 360) % 360 < ((lng - this.east) % 360 + 360) % 360) this.west = lng;
                else this.east = lng;
            }

            return this;
        }

        public LatLngBounds Build()
        {
            if (double.IsNaN(this.west)) throw new Java.Lang.IllegalStateException("no included points");
            return new LatLngBounds(new LatLng(this.south, this.west), new LatLng(this.north, this.east));
        }
    }
}

public partial class CameraPosition : Java.Lang.Object
{
    public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
    {
        this.Target = target ?? throw new Java.Lang.NullPointerException("camera target must not be null.");
        this.Zoom = zoom;
        // Tilt is stored as given in this stub, whereas Maps throws IllegalArgumentException for a
        // tilt outside 0 to 90.
        this.Tilt = tilt;
        this.Bearing = ((bearing % 360) + 360) % 360;
    }

    public LatLng Target { get; }
    public float Zoom { get; }
    public float Tilt { get; }
    public float Bearing { get; }
}

public partial class VisibleRegion(LatLngBounds latLngBounds) : Java.Lang.Object
{
    public LatLngBounds LatLngBounds { get; } = latLngBounds;
}

public partial class BitmapDescriptor : Java.Lang.Object { }

public static partial class BitmapDescriptorFactory
{
    /// <summary>
    /// The bitmap is only checked for null and then dropped, so the returned descriptor carries no
    /// image.
    /// </summary>
    public static BitmapDescriptor FromBitmap(Bitmap image) => image == null ? throw new Java.Lang.NullPointerException("image must not be null") : new BitmapDescriptor();
}

public abstract partial class MapShape : Java.Lang.Object
{
    static int nextId;
    GoogleMap map;

    internal MapShape(GoogleMap map, string prefix)
    {
        this.map = map;
        this.Id = prefix + System.Threading.Interlocked.Increment(ref nextId);
    }

    public string Id { get; }

    public void Remove()
    {
        this.map?.RemoveShape(this);
        this.map = null;
    }
}

public partial class Marker : MapShape
{
    internal Marker(GoogleMap map, MarkerOptions options) : base(map, "m")
    {
        this.Position = options.Position ?? throw new Java.Lang.IllegalArgumentException("no position in marker options");
        this.Draggable = options.IsDraggable;
    }

    internal bool Draggable { get; }
    public LatLng Position { get; set; }
    public string Title { get; set; }
    /// <summary>
    /// Info windows are never drawn in this stub, so both calls do nothing, whereas Maps shows or
    /// hides the marker's info window.
    /// </summary>
    public void ShowInfoWindow() { }
    public void HideInfoWindow() { }
}

public partial class MarkerOptions : Java.Lang.Object
{
    public LatLng Position { get; private set; }

    public MarkerOptions SetPosition(LatLng position)
    {
        this.Position = position;
        return this;
    }

    /// <summary>
    /// The icon and alpha are ignored and not kept, whereas Maps' MarkerOptions stores them for the
    /// marker.
    /// </summary>
    public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
    public MarkerOptions SetAlpha(float alpha) => this;
    internal bool IsDraggable { get; private set; }

    public MarkerOptions Draggable(bool draggable)
    {
        this.IsDraggable = draggable;
        return this;
    }
}

public partial class Circle : MapShape
{
    internal Circle(GoogleMap map, CircleOptions options) : base(map, "c")
    {
        this.Center = options.Center ?? throw new Java.Lang.NullPointerException("center must not be null.");
        this.Radius = options.Radius;
    }

    public LatLng Center { get; set; }
    public double Radius { get; set; }
}

public partial class CircleOptions : Java.Lang.Object
{
    public LatLng Center { get; private set; }
    public double Radius { get; private set; }

    public CircleOptions InvokeCenter(LatLng center)
    {
        this.Center = center;
        return this;
    }

    public CircleOptions InvokeRadius(double radius)
    {
        this.Radius = radius;
        return this;
    }

    /// <summary>
    /// Fill color, stroke color and stroke width are ignored here, and the same holds for
    /// PolygonOptions, whereas Maps keeps them for the shape it draws.
    /// </summary>
    public CircleOptions InvokeFillColor(int color) => this;
    public CircleOptions InvokeStrokeColor(int color) => this;
    public CircleOptions InvokeStrokeWidth(float width) => this;
}

public partial class Polygon : MapShape
{
    internal Polygon(GoogleMap map, PolygonOptions options) : base(map, "pg") => this.Points = options.Points.ToList();
    public IList<LatLng> Points { get; set; }
}

public partial class PolygonOptions : Java.Lang.Object
{
    readonly List<LatLng> points = new List<LatLng>();
    public IList<LatLng> Points => this.points;

    public PolygonOptions Add(LatLng point)
    {
        this.points.Add(point);
        return this;
    }

    public PolygonOptions InvokeFillColor(int color) => this;
    public PolygonOptions InvokeStrokeColor(int color) => this;
    public PolygonOptions InvokeStrokeWidth(float width) => this;
}

public partial interface ITileProvider : Android.Runtime.IJavaObject
{
    Tile GetTile(int x, int y, int zoom);
}

public partial class Tile : Java.Lang.Object
{
    /// <summary>
    /// Width, height and data are all discarded, whereas a Maps Tile keeps them as its fields.
    /// </summary>
    public Tile(int width, int height, byte[] data) { }
}

public static partial class TileProvider
{
    public static Tile NoTile { get; } = new Tile(-1, -1, null);
}

// Tiles are never fetched on the stand-in: a tile names its URL only.
public abstract partial class UrlTileProvider : Java.Lang.Object, ITileProvider
{
    protected UrlTileProvider(int width, int height)
    {
        this.TileWidth = width;
        this.TileHeight = height;
    }

    public int TileWidth { get; }
    public int TileHeight { get; }
    public abstract Java.Net.URL GetTileUrl(int x, int y, int zoom);
    public Tile GetTile(int x, int y, int zoom) => this.GetTileUrl(x, y, zoom) == null ? TileProvider.NoTile : new Tile(this.TileWidth, this.TileHeight, null);
}

public partial class TileOverlay : MapShape
{
    internal TileOverlay(GoogleMap map, TileOverlayOptions options) : base(map, "t") { }
}

public partial class TileOverlayOptions : Java.Lang.Object
{
    /// <summary>
    /// The provider is not kept, so no tiles are ever requested through this overlay.
    /// </summary>
    public TileOverlayOptions InvokeTileProvider(ITileProvider tileProvider) => this;
}
