using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class AuthDataService : BaseDataService
    {
        // Status Success or DeviceNotLinked: signed in (token, profile, settings in AuthContext);
        // DeviceNotLinked also sets AuthContext.IsDeviceNotLinked. InvalidCredentials: wrong email
        // or password. null: a handled failure (no connection).
        public async Task<SignInResponseModel> SignInAsync(string email, string password)
        {
            var response = await DataSdk.Auth.SignInAsync(new SignInInputModel { Email = email, Password = password });
            if (response?.AccessToken != null)
            {
                AuthContext.SignIn(response.AccessToken, response.Profile, response.Status == SignInStatus.DeviceNotLinked, response.Settings);
            }
            return response;
        }

        // Signs out locally; the server is told when the token is still valid.
        public void SignOut()
        {
            try
            {
                if (!AuthContext.IsAccessTokenExpired)
                {
                    DataSdk.Auth.SignOutAsync().GetAwaiter().GetResult();
                }
            }
            catch (WebApiException)
            {
            }
            finally
            {
                AuthContext.Clear(true);
            }
        }
    }
}
