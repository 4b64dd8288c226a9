/*
 * Exposes read-only facts about the Android device. Build properties are read on each access,
 * while the display name and the hashed identifier are each computed once by a lazy factory and
 * then cached for the process. IsSecured depends on the current activity from ApplicationContext
 * and reports false when there is none.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;

using Java.Net;

using ZENDENIX.Mobile.Shared;

using Environment = Android.OS.Environment;

namespace ZENDENIX.Mobile.Droid
{
	public static class DeviceHelper
	{
		public static string DeviceName { get { return deviceNameGenerator.Value; } }
		public static string DeviceId { get { return deviceUUIDGenerator.Value; } }
		public static string ModelName { get { return Android.OS.Build.Model; } }
		public static string OSVersion { get { return Android.OS.Build.VERSION.Release; } }
		public static BuildVersionCodes OSFlavor { get { return Android.OS.Build.VERSION.SdkInt; } }
		/// <summary>
		/// Contains is an ordinal, case-sensitive match, so a product name holding either fragment
		/// anywhere counts as an emulator.
		/// </summary>
		public static bool IsEmulator { get { return Android.OS.Build.Product.Contains("sdk") || Android.OS.Build.Product.Contains("vbox"); } }
		public static bool IsSecured
		{
			get
			{
				// Without an activity, or without a keyguard service, the device is reported as
				// not secured.
				var activity = ApplicationContext.Activity;

				if (activity == null) {
					return false;
				}

				var keyguardManager = (KeyguardManager)activity.GetSystemService(Context.KeyguardService);

				if (keyguardManager == null) {
					return false;
				}

				return keyguardManager.IsKeyguardSecure;
			}
		}

		/// <summary>
		/// When the model already starts with the manufacturer, only the model is used so the maker
		/// is not repeated; with manufacturer "maker", model "maker M1" gives the capitalised
		/// model, while model "M1" gives the capitalised manufacturer, a space, then "M1".
		/// PublicationOnly lets concurrent first reads each run the factory, but only the first
		/// result is stored.
		/// </summary>
		private static Lazy<string> deviceNameGenerator = new Lazy<string>(() => {
			var manufacturer = Android.OS.Build.Manufacturer;
			var model = Android.OS.Build.Model;
			if (model.StartsWith(manufacturer, StringComparison.CurrentCulture)) {
				return model.Capitalize();
			}

			return string.Format("{0} {1}", manufacturer.Capitalize(), model);
		}, System.Threading.LazyThreadSafetyMode.PublicationOnly);
		private static Lazy<string> deviceUUIDGenerator = new Lazy<string>(() =>{
			// Only the first four bytes of the digest form the ID, so it is a signed decimal
			// number and may be negative.
			var id = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId).EnsureNotNull();
			// The ID is a hash of the Android ID, not the Android ID itself; SHA-256 keeps it the
			// same across processes, which string.GetHashCode does not on .NET.
			return BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(id)), 0).ToString();
		}, System.Threading.LazyThreadSafetyMode.PublicationOnly);
	}
}
