/*
 * Posts an empty object to api/usage/session-event to record a session event; nothing is read from
 * the reply.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Usage
        {
            public static Task LogSessionEventAsync()
            {
                return SendAsync(HttpMethod.Post, "api/usage/session-event", new object());
            }
        }
    }
}
