/*
 * Sits in WebApiHttpClient's handler chain and decorates each outgoing request before the inner
 * handler sends it, reading the token and the device id anew for every request.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared
{
    // Adds the current sign-in's bearer token and the device id to each request.
    public class WebApiHeadersHandler : DelegatingHandler
    {
        public WebApiHeadersHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var token = AuthContext.AccessToken?.Token;
            // A request that already has an Authorization header keeps it, and with no token none
            // is added.
            if (token != null && request.Headers.Authorization == null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            var deviceId = WebApiHttpClient.DeviceIdFactory?.Invoke();
            if (deviceId != null)
            {
                // TryAddWithoutValidation skips header format checks and appends the value even if
                // the header is already present.
                request.Headers.TryAddWithoutValidation(WebApiHttpClient.DeviceIdHeader, deviceId);
            }

            return base.SendAsync(request, cancellationToken);
        }
    }
}
