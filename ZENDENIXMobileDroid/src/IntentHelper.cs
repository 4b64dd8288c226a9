/*
 * Tells whether any installed activity can handle an intent, by querying the package manager for
 * default-category matches. A null or empty result means the intent is not supported.
 */
using Android.Content.PM;

namespace ZENDENIXMobileAndroid
{
	public static class IntentHelper
	{
		public static bool IsIntentSupported(Intent intent)
		{
			var activities = Android.App.Application.Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
			return activities != null && activities.Count > 0;
		}
	}
}
