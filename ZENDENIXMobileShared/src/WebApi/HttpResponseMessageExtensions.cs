/*
 * Turns a non-success HTTP answer into a WebApiException carrying the request URL along with the
 * status and body; a success passes through untouched.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    static class HttpResponseMessageExtensions
    {
        // Throws on any non-success status, with the answer's text.
        internal static async Task EnsureNoServerErrorAsync(this HttpResponseMessage response, string url)
        {
            if (!response.IsSuccessStatusCode)
            {
                throw new WebApiException(response.StatusCode, url, await response.Content.ReadAsStringAsync());
            }
        }
    }
}
