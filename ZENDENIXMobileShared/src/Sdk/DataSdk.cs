using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    // The web API's client. Each call is one JSON request.
    // Calls go through BaseDataService.RunAsync: a handled failure answers default (null).
    public static partial class DataSdk
    {
        static Task<T> SendAsync<T>(HttpMethod method, string route, object body, CancellationToken cancellationToken = default)
        {
            return BaseDataService.RunAsync(() => Client.SendJsonAsync<T>(method, route, body, cancellationToken));
        }

        static Task SendAsync(HttpMethod method, string route, object body, CancellationToken cancellationToken = default)
        {
            return BaseDataService.RunAsync(() => Client.SendJsonAsync<object>(method, route, body, cancellationToken));
        }

        static WebApiHttpClient Client => ServiceLocator.Get<IWebApiHttpClientFactory>().Get(HttpAcceptValue.Json, false);
    }
}
