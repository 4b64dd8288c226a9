/*
 * Keeps one client per Accept type, shared across threads. Asking with retry builds a fresh client
 * and replaces the cached one; the replaced client is left with whoever still holds it.
 */
using System.Collections.Concurrent;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    public class WebApiHttpClientFactory : IWebApiHttpClientFactory
    {
        readonly ConcurrentDictionary<HttpAcceptValue, WebApiHttpClient> clients = new ConcurrentDictionary<HttpAcceptValue, WebApiHttpClient>();

        public WebApiHttpClient Get(HttpAcceptValue acceptValue, bool retry)
        {
            if (retry)
            {
                return clients[acceptValue] = new WebApiHttpClient(acceptValue);
            }
            return clients.GetOrAdd(acceptValue, a => new WebApiHttpClient(a));
        }
    }
}
