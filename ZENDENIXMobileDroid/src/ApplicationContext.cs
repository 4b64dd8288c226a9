/*
 * Holds the current activity globally for code without its own context.
 */
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	public static class ApplicationContext
	{
		public static ActivityBase Activity { get; set; }
	}
}
