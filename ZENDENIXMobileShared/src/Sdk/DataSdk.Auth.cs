/*
 * Sign-in and sign-out requests against the auth endpoints. Sign-in runs inside
 * BaseDataService.RunAsync, which deals with whatever the inner lambda lets through, while
 * sign-out goes straight through SendAsync.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Auth
        {
            // Wrong email or password: Status InvalidCredentials. null: a handled failure.
            public static Task<SignInResponseModel> SignInAsync(SignInInputModel model)
            {
                return BaseDataService.RunAsync(async () =>
                {
                    try
                    {
                        return await Client.SendJsonAsync<SignInResponseModel>(HttpMethod.Post, "api/auth/signin", model);
                    }
                    catch (WebApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Only a 401 reaches here; the exception filter lets other status codes
                        // continue to RunAsync unchanged.
                        return new SignInResponseModel { Status = SignInStatus.InvalidCredentials };
                    }
                });
            }

            // The server forgets the bearer token.
            public static Task SignOutAsync()
            {
                return SendAsync(HttpMethod.Post, "api/auth/signout", new object());
            }
        }
    }
}
