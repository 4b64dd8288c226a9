/*
 * The report that PermissionRequestData holds while a permission answer is pending.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
	public class QueuedReport
	{
		public int ReportId { get; set; }
		public ReportType ReportType { get; set; }
		public bool IsReady { get; set; }
	}
}
