/*
 * Supplies the device's location from the GPS provider and publishes each new point as a
 * LocationChangedMessage. Connect subscribes only when fine location is granted and GPS is
 * enabled, and it replays the last known fix at once. OnLocationChanged converts each fix to a
 * GeoPointModel, drops exact repeats, and stores the newest point in LastLocation.
 */
using System;
using Android.Content.PM;
using Android.Locations;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
	public class LocationService : Java.Lang.Object, ILocationService, ILocationListener
	{
		private readonly ITinyMessengerHub messenger;

		public GeoPointModel LastLocation { get; private set; }

		public bool CanGetLocation
		{
			get
			{
				// False when there is no current activity, because a null result never equals
				// Granted.
				return ApplicationContext.Activity?.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Granted
					&& LocationManager.IsProviderEnabled(LocationManager.GpsProvider);
			}
		}

		private static LocationManager LocationManager => (LocationManager)global::Android.App.Application.Context.GetSystemService(Context.LocationService);

		public LocationService(ITinyMessengerHub messenger)
		{
			this.messenger = messenger;
		}

		public void Connect()
		{
			if (!CanGetLocation)
			{
				return;
			}

			var locationManager = LocationManager;
			// Removing first keeps repeated Connect calls from registering this listener twice.
			locationManager.RemoveUpdates(this);
			// A minimum time and distance of zero ask for every GPS update. Repeats are filtered
			// out in OnLocationChanged.
			locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, this);
			var last = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
			if (last != null)
			{
				OnLocationChanged(last);
			}
		}

		public void RestartLocationUpdates(Action onRestarted = null)
		{
			LocationManager.RemoveUpdates(this);
			Connect();
			// The callback runs even when Connect returned early because location is unavailable.
			onRestarted?.Invoke();
		}

		public void OnLocationChanged(Location location)
		{
			var point = new GeoPointModel { Latitude = (decimal)location.Latitude, Longitude = (decimal)location.Longitude };
			// The comparison is exact on decimals, so any change in either coordinate counts as a
			// new location.
			if (LastLocation != null && LastLocation.Latitude == point.Latitude && LastLocation.Longitude == point.Longitude)
			{
				return;
			}

			LastLocation = point;
			// The message is published without waiting for receivers to finish.
			_ = messenger.PublishAsync(new LocationChangedMessage(this, point));
		}
	}
}
