/*
 * Collects screen facts and pixel helpers. Size-class and orientation flags come from
 * configuration-selected application resources, density conversions come from the system display
 * metrics, and the window-dependent helpers read ApplicationContext.Activity at call time. Log
 * writes the size and density values to the debug log, and TakeScreenshot renders a view to JPEG
 * bytes.
 */
using System.IO;

using Android.Content.Res;
using Android.Graphics;
using Android.Views;

using ZENDENIX.Mobile.Shared;

using ApplicationContext = ZENDENIX.Mobile.Droid.ApplicationContext;

namespace ZENDENIX.Mobile.Droid
{
	public static class ScreenHelper
	{
		public static void Log()
		{
			var logger = ServiceLocator.Get<ILoggingService>();
			var dimensions = GetDimensions();
			logger.Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, "dimensions.X: " + dimensions.X);
			logger.Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, "dimensions.Y: " + dimensions.Y);
			logger.Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, "PixelsToDp (dimensions.X): " + PixelsToDp(dimensions.X));
			logger.Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, "PixelsToDp (dimensions.Y): " + PixelsToDp(dimensions.Y));
			logger.Log(ZENDENIX.Mobile.Shared.CommonEnums.LogLevel.Debug, "GetDisplayDensity (): " + GetDisplayDensity());
		}

		/// <summary>
		/// Both flags are boolean resources, so the answer comes from whichever resource values the
		/// device configuration selects.
		/// </summary>
		public static bool IsTablet { get { return IsLarge || IsXLarge; } }
		public static bool IsLarge { get { return Android.App.Application.Context.Resources.GetBoolean(Resource.Boolean.tablet_large); } }
		public static bool IsXLarge { get { return Android.App.Application.Context.Resources.GetBoolean(Resource.Boolean.tablet_xlarge); } }
		/// <summary>
		/// For an undefined orientation both IsPortrait and IsLandscape are false.
		/// </summary>
		public static bool IsPortrait { get { return Android.App.Application.Context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait; } }
		public static bool IsLandscape { get { return Android.App.Application.Context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape; } }

		public static void SetFullScreen()
		{
			// Requires a current activity that has an action bar; otherwise a
			// NullReferenceException follows.
			var activity = ApplicationContext.Activity;
			var window = activity.Window;
			var decorView = window.DecorView;
			decorView.SystemUiVisibility = StatusBarVisibility.Hidden;
			window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			activity.ActionBar.Hide();
		}

		public static int PixelsToDp(int pixels)
		{
			// Truncates toward zero: at density 2.75, 28 px gives 10.18, and 10 is returned.
			return (int)(pixels / Android.Content.Res.Resources.System.DisplayMetrics.Density);
		}

		public static int DpToPixels(int dp)
		{
			// Adding 0.5 rounds to the nearest pixel: at density 2.75, 10 dp gives 27.5 plus 0.5,
			// and 28 is returned.
			return (int)(dp * Android.Content.Res.Resources.System.DisplayMetrics.Density + 0.5f);
		}

		public static Android.Graphics.Point GetDimensions()
		{
			var point = new Android.Graphics.Point();
			var activity = ApplicationContext.Activity;
			if (activity == null) {
				// Without an activity the point stays at 0,0.
				return point;
			}

			var display = activity.WindowManager.DefaultDisplay;
			display.GetSize(point);

			return point;
		}

		public static float GetDisplayDensity()
		{
			return Android.Content.Res.Resources.System.DisplayMetrics.Density;
		}

		/// <summary>
		/// Requires a current activity; Convert.ToInt32 rounds the pixel dimension to the nearest
		/// integer, to the even value on ties.
		/// </summary>
		public static int DefaultPadding { get { return System.Convert.ToInt32(ApplicationContext.Activity.Resources.GetDimension(Resource.Dimension.SmallPadding)); } }

		public static int StatusBarHeight
		{
			get
			{
				int resId = Android.App.Application.Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
				// Returns 0 when the platform defines no status bar height resource.
				if (resId > 0) {
					return Android.App.Application.Context.Resources.GetDimensionPixelSize(resId);
				} else {
					return 0;
				}
			}
		}

		public static byte[] TakeScreenshot(View layoutView = null)
		{
			var activity = ApplicationContext.Activity;
			if (activity == null) {
				return null;
			}

			// Without an explicit view, the root view of the whole window is captured.
			var view = layoutView ?? activity.Window.DecorView.RootView ?? activity.Window.DecorView;
			view.DrawingCacheEnabled = true;
			view.BuildDrawingCache();

			var cacheBitmap = view.DrawingCache;

			// Null also comes back when the drawing cache could not be built.
			if (cacheBitmap == null) {
				return null;
			}

			using (var stream = new MemoryStream()) {
				// JPEG at quality 90 out of 100.
				cacheBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
				return stream.ToArray();
			}
		}
	}
}
