// Stand-in for Mono.Android: Android.Locations (the device's position is a device setting; Device.SetLocation reaches the registered listeners).
using System.Collections.Generic;
using Android.Host;
using Android.Runtime;

namespace Android.Locations;

public partial class Location(string provider) : Java.Lang.Object
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public partial interface ILocationListener : IJavaObject
{
    void OnLocationChanged(Location location);
}

public partial class LocationManager : Java.Lang.Object
{
    public const string GpsProvider = "gps";
    static LocationManager current;
    readonly List<(string provider, ILocationListener listener)> listeners = new List<(string, ILocationListener)>();
    static LocationManager() => Device.LocationChanged += (latitude, longitude) => current?.DeviceLocationChanged();

    // The device makes one per app start (Device.Reset forgets it); only the latest one hears the device's moves.
    internal LocationManager() => current = this;
    public bool IsProviderEnabled(string provider) => Device.LocationEnabled;
    public Location GetLastKnownLocation(string provider) => this.IsProviderEnabled(provider) ? Current(provider) : null;

    /// <summary>
    /// This stub ignores minTimeMs and minDistanceM and adds the same listener a second time.
    /// Android throttles updates by these values and replaces the earlier request of a listener
    /// that is already registered.
    /// </summary>
    public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
    {
        lock (this.listeners) this.listeners.Add((provider, listener));
    }

    public void RemoveUpdates(ILocationListener listener)
    {
        lock (this.listeners) this.listeners.RemoveAll(l => l.listener == listener);
    }

    static Location Current(string provider)
    {
        if (Device.Latitude == null || Device.Longitude == null) return null;
        return new Location(provider) { Latitude = Device.Latitude.Value, Longitude = Device.Longitude.Value };
    }

    void DeviceLocationChanged()
    {
        (string provider, ILocationListener listener)[] targets;
        lock (this.listeners) targets = this.listeners.ToArray();

        foreach (var (provider, listener) in targets)
        {
            var location = Device.LocationEnabled ? Current(provider) : null;
            if (location != null) listener.OnLocationChanged(location);
        }
    }
}
