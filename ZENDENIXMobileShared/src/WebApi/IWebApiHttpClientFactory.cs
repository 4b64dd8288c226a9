using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    public interface IWebApiHttpClientFactory
    {
        // retry: a new client instead of the cached one
        WebApiHttpClient Get(HttpAcceptValue acceptValue, bool retry);
    }
}
