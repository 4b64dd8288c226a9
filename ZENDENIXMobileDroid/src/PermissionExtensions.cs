/*
 * Reports whether every permission result is Granted. An empty array counts as all granted.
 */
using System.Linq;
using Android.Content.PM;

namespace ZENDENIX.Mobile.Droid
{
	public static class PermissionExtensions
	{
		public static bool AllGranted(this Permission[] grantResults)
		{
			return grantResults.All(r => r == Permission.Granted);
		}
	}
}
