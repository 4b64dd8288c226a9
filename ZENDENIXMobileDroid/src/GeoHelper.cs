/*
 * Hands a destination to whichever maps app the device can open, trying three kinds of view intent
 * in turn, and does great-circle maths on coordinates. TryOpenNavigation builds each intent with
 * one of the private factory methods and moves to the next one only when the previous one finds no
 * activity to handle it. The two geometry methods are independent pure functions.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Net;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using Uri = Android.Net.Uri;

namespace ZENDENIX.Mobile.Droid
{
	public static class GeoHelper
	{
		public static bool TryOpenNavigation(GeoPointModel source, GeoPointModel destination, string address)
		{
			// A missing destination counts as success: nothing is launched.
			if (destination == null) {
				return true;
			}

			// try to open map using google navigation
			var intent = CreateNavigationIntent(destination.Latitude, destination.Longitude);

			try {
				// Only ActivityNotFoundException moves on to the next fallback; any other
				// exception from StartActivity reaches the caller. False comes back only when all
				// three intents fail this way.
				ApplicationContext.Activity.StartActivity(intent);
				return true;
			} catch (ActivityNotFoundException) {
				// failed to find the app, let's use geo:
				intent = CreateGeoIntent(destination.Latitude, destination.Longitude, address);

				try {
					ApplicationContext.Activity.StartActivity(intent);
					return true;
				} catch (ActivityNotFoundException) {
					// failed to find the app, let's use maps (to show directions in the web)
					intent = CreateMapsIntent(source?.Latitude, source?.Longitude, destination.Latitude, destination.Longitude);

					try {
						ApplicationContext.Activity.StartActivity(intent);
						return true;
					} catch (ActivityNotFoundException) {
						// Nothing we can do...
						return false;
					}
				}
			}
		}

		private static Intent CreateNavigationIntent(decimal latitude, decimal longitude)
		{
			// Invariant formatting keeps the decimal separator a dot in every culture, so 52.5 is
			// never written as 52,5 inside the URI.
			var uri = Uri.Parse(FormattableString.Invariant($"google.navigation:q={latitude},{longitude}"));
			var intent = new Intent(Intent.ActionView, uri);
			return intent;
		}

		private static Intent CreateGeoIntent(decimal latitude, decimal longitude, string address)
		{
			// The geo URI centres on 0,0 and puts the coordinates followed by the address in
			// parentheses into the query.
			var uri = Uri.Parse(FormattableString.Invariant($"geo:0,0?q={latitude},{longitude} ({address})"));
			var intent = new Intent(Intent.ActionView, uri);
			return intent;
		}

		private static Intent CreateMapsIntent(decimal? sourceLatitude, decimal? sourceLongitude, decimal destinationLatitude, decimal destinationLongitude)
		{
			// The start address is appended only when the source latitude is present, so a null
			// source leaves the route start out of the URL.
			var uri = Uri.Parse(
				FormattableString.Invariant($"http://maps.google.com/maps?t=m{(sourceLatitude == null ? "" : FormattableString.Invariant($"&saddr={sourceLatitude},{sourceLongitude}"))}&daddr={destinationLatitude},{destinationLongitude}")
			);
			var intent = new Intent(Intent.ActionView, uri);
			return intent;
		}

		public static decimal HaversineLength(LatLng first, LatLng second)
		{
			// With this radius the result is in kilometres; two points one degree of latitude
			// apart give a central angle of about 0.01745 rad and a length of about 111.2.
			var earthRadius = 6371m;
			double deltaLatitude = (second.Latitude - first.Latitude).DegreesToRadians();
			double deltaLongitude = (second.Longitude - first.Longitude).DegreesToRadians();
			double haversine = Math.Sin(deltaLatitude / 2d) * Math.Sin(deltaLatitude / 2d)
				+ Math.Cos(first.Latitude.DegreesToRadians()) * Math.Cos(second.Latitude.DegreesToRadians()) * Math.Sin(deltaLongitude / 2d) * Math.Sin(deltaLongitude / 2d);
			// Clamping to 1 keeps Asin in its domain when rounding pushes the square root slightly
			// above 1 for nearly opposite points.
			double centralAngle = 2d * Math.Asin(Math.Min(1d, Math.Sqrt(haversine)));

			return (decimal)centralAngle * earthRadius;
		}

		public static List<GeoPointModel> GetPointsAroundCircle(GeoPointModel center, decimal radiusInMiles)
		{
			var points = new List<GeoPointModel>();

			var lat = center.Latitude.DegreesToRadians();
			var lng = center.Longitude.DegreesToRadians();
			var earthRadiusInMiles = 3959d;
			// Dividing by the earth radius turns the radius into an angular distance in radians;
			// 10 miles gives about 0.00253.
			var rad = (double)radiusInMiles / earthRadiusInMiles;

			// Bearings 0 through 360 inclusive give 361 points, the last repeating the first so
			// the outline closes.
			for (int x = 0; x <= 360; x++) {
				// convert to radians
				double brng = x.DegreesToRadians();
				// Destination-point formula: the point at angular distance rad along bearing brng
				// from the centre.
				double latitude = Math.Asin(Math.Sin((double)lat) * Math.Cos(rad) + Math.Cos((double)lat) * Math.Sin(rad) * Math.Cos(brng));
				double longitude = (double)lng + Math.Atan2(Math.Sin(brng) * Math.Sin(rad) * Math.Cos((double)lat), Math.Cos(rad) - Math.Sin((double)lat) * Math.Sin(latitude));

				points.Add(new GeoPointModel {
					Latitude = ((decimal)latitude).RadiansToDegrees(),
					Longitude = ((decimal)longitude).RadiansToDegrees()
				});
			}

			return points;
		}
	}
}
