/*
 * Carries the outcome of a permission request: the request code, the permissions asked for, and
 * the grant result for each one.
 */
using Android.Content.PM;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public class PermissionsChangedMessage : TinyMessageBase
	{
		public int RequestCode { get; }
		public string[] Permissions { get; }
		public Permission[] GrantResults { get; }

		public PermissionsChangedMessage(object sender, int requestCode, string[] permissions, Permission[] grantResults) : base(sender)
		{
			RequestCode = requestCode;
			Permissions = permissions;
			GrantResults = grantResults;
		}
	}
}
