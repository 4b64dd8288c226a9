/*
 * Asks for a report of a given type for one property.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class ReportRequestInputModel
    {
        public long PropertyId { get; set; }

        public ReportType ReportType { get; set; }
    }
}
