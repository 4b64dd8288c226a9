namespace ZENDENIXMobileAndroid
{
	/// <summary>
	/// Permission request codes; ActivityBase.HandlePermissionResult resumes each operation by
	/// its code.
	/// </summary>
	public static class PermissionHelper
	{
		public const int REQUEST_CALL_PHONE_PERMISSION = 511;
		public const int REQUEST_CONTACTS_PERMISSION = 515;
		public const int REQUEST_REPORT_PERMISSION = 519;
		public const int REQUEST_PROFILE_PHOTO_PERMISSION = 520;
		public const int REQUEST_PROFILE_LOGO_PERMISSION = 521;
		public const int REQUEST_PLAT_MAP_PERMISSION = 522;
	}
}
