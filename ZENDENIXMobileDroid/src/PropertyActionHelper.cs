/*
 * Downloads a property's plat map and opens it as a PDF, but only once storage permission is held.
 */
using ZENDENIX.Mobile.Shared.CommonEnums;
using ZENDENIXMobileAndroid;

namespace ZENDENIX.Mobile.Droid
{
	public static class PropertyActionHelper
	{
		public static void DownloadPlatMap(string propertyAddress, string platMapUrl)
		{
			// These are stored before the check, which can return false and end the call. After
			// that, the stored values are the only record of the request.
			PermissionRequestData.PropertyAddress = propertyAddress;
			PermissionRequestData.PlatMapUrl = platMapUrl;
			if (!ApplicationContext.Activity.CheckPermissions(Android.Manifest.Permission.WriteExternalStorage, PermissionHelper.REQUEST_PLAT_MAP_PERMISSION, Resource.String.permissions_storage, true))
			{
				return;
			}

			ContentHelper.DownloadAndOpenUri(Android.Net.Uri.Parse(platMapUrl), $"PlatMap - {propertyAddress}.pdf", HttpAcceptValue.Pdf);
		}
	}
}
