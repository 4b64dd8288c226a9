/*
 * Stores build and navigation text for crash reports, plus a screenshot taken later on the UI
 * thread, or not at all without a current activity.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid
{
	public static class AppCenterLoggingSink
	{
		public static string CrashData { get; private set; }
		public static byte[] Screenshot { get; private set; }

		public static void SaveCrashData(View? view)
		{
			CrashData = $"{PackageHelper.BuildInformation}\n{NavigationHelper.History}";
			ApplicationContext.Activity?.RunOnUi(() => Screenshot = ScreenHelper.TakeScreenshot(view));
		}
	}
}
