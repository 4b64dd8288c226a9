/*
 * The bearer token string and the UTC instant it stops being valid.
 */
using System;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class AccessTokenModel
    {
        public string Token { get; set; }

        // UTC
        public DateTime Expiration { get; set; }
    }
}
