/*
 * Exposes the global current activity through one shared instance, read fresh on every access.
 */
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	public class ApplicationContextAccessor
	{
		public static readonly ApplicationContextAccessor Instance = new ApplicationContextAccessor();

		public ActivityBase Activity => ZENDENIX.Mobile.Droid.ApplicationContext.Activity;
	}
}
