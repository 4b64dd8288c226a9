/*
 * Opens the phone dialer for a number. Call records the number and asks the current activity for
 * the call-phone permission. It goes on only when that check passes, then builds the dial intent
 * and launches it, showing a short general-failure warning if nothing takes the intent.
 */
using Android.Content;
using Android.Net;
using Android.Widget;
using Java.Lang;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIXMobileAndroid;

namespace ZENDENIX.Mobile.Droid
{
	public static class CallHelper
	{
		/// <summary>
		/// Probes with a fixed number only to learn whether any installed app handles a tel: dial
		/// intent.
		/// </summary>
		public static bool IsCallAvailable => IntentHelper.IsIntentSupported(CreateCallIntent("5550100199"));

        public static void Call(string phoneNumber)
        {
            // Stored before the check, so the number is still at hand when CheckPermissions
            // returns false and the call stops here.
            PermissionRequestData.PhoneNumber = phoneNumber;
            if (!ApplicationContext.Activity.CheckPermissions(Android.Manifest.Permission.CallPhone, PermissionHelper.REQUEST_CALL_PHONE_PERMISSION, Resource.String.permissions_contactsms, true))
            {
                return;
            }
            
            CallAfterPermissionsCheck(phoneNumber);
        }

        public static void CallAfterPermissionsCheck(string phoneNumber)
		{
		    ActivityBase activity = ApplicationContext.Activity;

            if (!activity.TryLaunchIntent(CreateCallIntent(phoneNumber)))
			{
				activity.NotificationDialogBuilder().Warning(activity.Resources.GetString(Resource.String.general_failure), ToastLength.Short);
			}
		}

		public static Intent CreateCallIntent(string phoneNumber)
		{
			// Trim strips surrounding spaces, so " 123 " becomes "tel:123"; a null number throws
			// here. ActionDial opens the dialer with the number filled in rather than placing the
			// call.
			var uri = Uri.Parse("tel:" + phoneNumber.Trim());
			var intent = new Intent(Intent.ActionDial, uri);
			intent.SetFlags(ActivityFlags.ClearTop);
			return intent;
		}
	}
}
