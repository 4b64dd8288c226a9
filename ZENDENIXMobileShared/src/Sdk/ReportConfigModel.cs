/*
 * Holds the report state, such as whether it is a buyer tour.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class ReportConfigModel
    {
        public ReportStateModel State { get; set; }
    }
}
