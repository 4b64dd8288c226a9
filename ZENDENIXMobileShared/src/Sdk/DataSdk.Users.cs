/*
 * User account requests, each a GET or PUT through SendAsync. Only SetLinkedDevicesAsync changes
 * local state here, and AuthContext.SaveProfileAsync is the caller that stores the saved profile.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Users
        {
            // All the user's devices, the calling one included.
            public static Task<DevicesViewModel> GetDevicesAsync()
            {
                // A GET carries no body, so null is passed.
                return SendAsync<DevicesViewModel>(HttpMethod.Get, "api/users/devices", null);
            }

            // The answer also updates AuthContext.IsDeviceNotLinked.
            public static async Task<SignInResponseModel> SetLinkedDevicesAsync(LinkedDevicesInputModel model)
            {
                var result = await SendAsync<SignInResponseModel>(HttpMethod.Put, "api/users/devices/linked", model);
                // Other statuses and a null reply leave the stored flag untouched; Success sets it
                // false and DeviceNotLinked sets it true.
                if (result?.Status == SignInStatus.Success || result?.Status == SignInStatus.DeviceNotLinked)
                {
                    AuthContext.SetDeviceNotLinked(result.Status == SignInStatus.DeviceNotLinked);
                }
                return result;
            }

            // jsonValue is a JSON text, e.g. "\"True\"".
            public static Task SaveSettingAsync(string name, string jsonValue, PropertyMode propertyMode)
            {
                // Only the server copy changes; AuthContext.Settings is not updated or saved here.
                return SendAsync(HttpMethod.Put, "api/users/settings", new SaveSettingInputModel { Name = name, Value = jsonValue, PropertyMode = propertyMode });
            }

            public static Task SaveMlsOfficeBrokerOptInVoteAsync(bool vote, CancellationToken cancellationToken)
            {
                return SendAsync(HttpMethod.Put, "api/users/broker-opt-in-vote", new BrokerOptInVoteInputModel { Vote = vote }, cancellationToken);
            }

            public static Task<UserProfileViewModel> SaveProfileAsync(UserProfileViewModel profile)
            {
                return SendAsync<UserProfileViewModel>(HttpMethod.Put, "api/users/profile", profile);
            }
        }
    }
}
