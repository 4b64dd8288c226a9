namespace ZENDENIX.Mobile.Droid
{
	/// <summary>
	/// The arguments of the operation waiting for a permission answer.
	/// </summary>
	public static class PermissionRequestData
	{
		public static string PhoneNumber { get; set; }
		public static QueuedReport Report { get; set; }
		public static string PropertyAddress { get; set; }
		public static string PlatMapUrl { get; set; }
	}
}
