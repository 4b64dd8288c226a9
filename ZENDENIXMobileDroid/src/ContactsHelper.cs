/*
 * Opens the system contact editor pre-filled with the help desk's name and phone, after first
 * making sure the contacts-write permission is held.
 */
using ZENDENIXMobileAndroid;

namespace ZENDENIX.Mobile.Droid
{
	public static class ContactsHelper
	{
		public static void AddZENDENIXHelpDeskToContacts()
		{
			var activity = ApplicationContext.Activity;
			// Stops here without the permission; the request code identifies the later permission
			// result.
			if (!activity.CheckPermissions(Android.Manifest.Permission.WriteContacts, PermissionHelper.REQUEST_CONTACTS_PERMISSION, Resource.String.permissions_contacts, true))
			{
				return;
			}

			var intent = new Intent(Intent.ActionInsert);
			intent.SetType("vnd.android.cursor.dir/raw_contact");
			intent.PutExtra("name", activity.Resources.GetString(Resource.String.zendenix_help_desk_name));
			intent.PutExtra("phone", activity.Resources.GetString(Resource.String.zendenix_support_phone));
			if (!activity.TryLaunchIntent(intent))
			{
				// A warning is shown when the insert intent can't be launched.
				activity.NotificationDialogBuilder().Warning(Resource.String.general_failure);
			}
		}
	}
}
