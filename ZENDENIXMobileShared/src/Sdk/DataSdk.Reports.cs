/*
 * Posts a report request to api/reports and returns the server's view of the created request; it
 * takes no cancellation token.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Reports
        {
            public static Task<ReportRequestViewModel> RequestReportAsync(ReportRequestInputModel request)
            {
                return SendAsync<ReportRequestViewModel>(HttpMethod.Post, "api/reports", request);
            }
        }
    }
}
