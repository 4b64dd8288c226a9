/*
 * Posts school search criteria to api/schools/search and returns the results, forwarding the
 * optional cancellation token; called without one, the request cannot be cancelled.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Schools
        {
            public static Task<SchoolSearchResponseView> SearchSchoolsAsync(SchoolSearchCriteriaModel criteria, CancellationToken cancellationToken = default)
            {
                return SendAsync<SchoolSearchResponseView>(HttpMethod.Post, "api/schools/search", criteria, cancellationToken);
            }
        }
    }
}
