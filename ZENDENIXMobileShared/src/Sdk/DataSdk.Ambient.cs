/*
 * Posts the request to api/ambient through the shared SendAsync helper and returns the reply as
 * AmbientData; AmbientUtilities calls it only when its cache cannot be reused.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.AdvancedSearch;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Ambient
        {
            public static Task<AmbientData> GetAmbientDataAsync(AmbientRequestModel request, CancellationToken cancellationToken = default)
            {
                return SendAsync<AmbientData>(HttpMethod.Post, "api/ambient", request, cancellationToken);
            }
        }
    }
}
