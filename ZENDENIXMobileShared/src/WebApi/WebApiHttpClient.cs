/*
 * An HttpClient for the web API. Each instance sends through WebApiHeadersHandler wrapped around
 * the host's handler. SendJsonAsync serialises the body, sends it, throws WebApiException on a
 * failed status and deserialises the answer. HandlerFactory is read once per instance, so it must
 * be set before clients are built.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    // JSON over HTTP to Constants.ApiBaseUrl, with the bearer token and the device id on every request.
    public class WebApiHttpClient : HttpClient
    {
        public const string DeviceIdHeader = "X-Device-Id";

        // The host's handler (the stand-in maps network failures to Java exceptions, as Xamarin's does).
        public static Func<HttpMessageHandler> HandlerFactory { get; set; }

        public static Func<string> DeviceIdFactory { get; set; }

        public WebApiHttpClient(HttpAcceptValue acceptValue)
            : base(new WebApiHeadersHandler(HandlerFactory?.Invoke() ?? new HttpClientHandler()), true)
        {
            this.BaseAddress = new Uri(Constants.ApiBaseUrl);
            this.Timeout = TimeSpan.FromSeconds(30);
            this.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(ToMediaType(acceptValue)));
        }

        public async Task<T> SendJsonAsync<T>(HttpMethod method, string route, object body, CancellationToken cancellationToken = default)
        {
            using (var request = new HttpRequestMessage(method, route))
            {
                if (body != null)
                {
                    // A null body means no content at all, not a JSON null.
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, Constants.JsonSettings), Encoding.UTF8, "application/json");
                }

                using (var response = await SendAsync(request, cancellationToken))
                {
                    // Used only for the error message; the route is combined with BaseAddress just
                    // as the request's relative URI was.
                    var url = new Uri(BaseAddress, route).ToString();
                    await response.EnsureNoServerErrorAsync(url);

                    var text = await response.Content.ReadAsStringAsync();
                    // A 204 status, or an empty or whitespace-only body, gives default(T), which
                    // is null for classes. Callers must therefore allow a null result.
                    if (response.StatusCode == HttpStatusCode.NoContent || string.IsNullOrWhiteSpace(text))
                    {
                        return default;
                    }
                    return JsonConvert.DeserializeObject<T>(text, Constants.JsonSettings);
                }
            }
        }

        static string ToMediaType(HttpAcceptValue acceptValue)
        {
            switch (acceptValue)
            {
                case HttpAcceptValue.Json:
                    return "application/json";
                case HttpAcceptValue.Pdf:
                    return "application/pdf";
                // Anything other than Json and Pdf accepts any media type.
                default:
                    return "*/*";
            }
        }
    }
}
