/*
 * Exception for a failed web API call. Its message reads like "404 NotFound from" the URL,
 * followed by the body, and it keeps the status code.
 */
using System;
using System.Net;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    // A non-success answer of the web API.
    public class WebApiException : Exception
    {
        public WebApiException(HttpStatusCode statusCode, string url, string body)
            : base($"{(int)statusCode} {statusCode} from {url}: {body}")
        {
            this.StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}
