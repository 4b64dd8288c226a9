/*
 * Answer to a report request: a report id, or flags for already queued or frequency capped.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class ReportRequestViewModel
    {
        // Set when generation has started
        public int? ReportId { get; set; }

        public bool IsReportAlreadyQueued { get; set; }

        public bool IsReportFrequencyCapped { get; set; }
    }
}
