/*
 * Answers whether the device is online in two stages. First it checks the active network and keeps
 * retrying for a short while if there is none; then, if asked, it runs a reachability probe on the
 * thread pool, because the probe blocks. The probe is skipped in battery saver mode, and the
 * airplane-mode flag picks the wording of the no-network dialog shown through the current
 * activity.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;

using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public static class NetworkHelper
	{
		public static async Task<bool> IsOnlineAsync(bool includePing)
		{
			bool connected = false;
			if (!IsConnectedToNetwork) {
				int count = 0;
				var cts = new System.Threading.CancellationTokenSource();
				// With no network at first, the check repeats with a two-second interval; the
				// callback cancels the token as soon as a connection shows up, or on its third
				// miss.
				await TaskActions.Repeat(
					Task.Factory,
					2.Seconds(),
					() => {

						if (IsConnectedToNetwork) {
							connected = true;
							cts.Cancel();
							return;
						}

						if (++count >= 3) {
							cts.Cancel();
							return;
						}
					},
					cts.Token
				);
			} else {
				connected = true;
			}

			if (!connected) {
				return false;
			}

			if (!includePing) {
				return true;
			}

			// The probe waits on a child process and a name lookup, so it runs off the calling
			// thread.
			return await Task.Run(() => IsInternetReachable);
		}

		private static bool IsConnectedToNetwork
		{
			get
			{
				ConnectivityManager connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
				NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
				// A connection that is still being set up already counts as connected.
				if (activeConnection != null && activeConnection.IsConnectedOrConnecting) {
					return true;
				} else {
					return false;
				}
			}
		}

		private static bool IsInternetReachable
		{
			get
			{
				// In battery saver mode no probe is attempted and the internet is assumed
				// reachable.
				if (IsBatterySaverModeEnabled) {
					return true;
				}

				bool isReachable = false;

				// otherwise, we're allowed to try to do this...

				// Try ping - Method 1
				try {
					var runtime = Java.Lang.Runtime.GetRuntime();
					// Sends one ping packet, and exit code 0 means a reply came back. A failure is
					// reported through ProcessError and leaves the result false.
					var process = runtime.Exec("/system/bin/ping -c 1 8.8.8.8");
					var exit = process.WaitFor();
					process.Destroy();
					isReachable = exit == 0;
				}
				catch (Exception ex) {
					ex.ProcessError();
				}

				// Ping failed, so let's try another method...
				if (!isReachable) {
					try {
						// Falls back to a host name lookup, which throws when the name cannot be
						// resolved; the exception is reported and the result stays false.
						isReachable = !Java.Net.InetAddress.GetByName("google.com").Equals((Java.Lang.Object)"");
					}
					catch (Exception ex) {
						ex.ProcessError();
					}
				}

				return isReachable;
			}
		}

		public static bool IsAirplaneModeEnabled
		{
			get
			{
				// A missing setting reads as 0, which means airplane mode is off.
				return 0 != Settings.Global.GetInt(Android.App.Application.Context.ContentResolver, Settings.Global.AirplaneModeOn, 0);
			}
		}

		public static bool IsBatterySaverModeEnabled
		{
			get
			{
				var activity = ApplicationContext.Activity;

				if (activity == null) {
					return false;
				}

				var powerManager = (PowerManager)activity.GetSystemService(Context.PowerService);

				// IsPowerSaveMode exists only from Lollipop on, and the short-circuit keeps older
				// versions from calling it.
				return DeviceHelper.OSFlavor >= BuildVersionCodes.Lollipop && powerManager.IsPowerSaveMode;
			}
		}

		public static void ShowNoNetworkDialog(Action positiveAction = null, Action negativeAction = null)
		{
			// Without an activity no dialog is shown. Null actions are wrapped as no-ops, and the
			// negative button is hidden when no negative action is given.
			var activity = ApplicationContext.Activity;
			if (activity != null) {
				activity.CustomDialogBuilder().Show(new NotificationArgs {
					BackgroundResourceId = Resource.Drawable.zendenix_background,
					Message = IsAirplaneModeEnabled ? "Please turn off Airplane Mode or use Wi-Fi to access ZENDENIX" : "Please check that you are connected to a network and try again",
					ImageResourceId = Resource.Drawable.zendenix_icon_connection,
					PositiveAction = () => { if (positiveAction != null) positiveAction(); },
					PositiveButtonStyle = NotificationArgs.ButtonStyle.WhiteWithRedText,
					NegativeButtonText = "I'm already connected",
					NegativeAction = () => { if (negativeAction != null) negativeAction(); },
					HideNegativeButton = (negativeAction == null)
				});
			}
		}
	}
}
