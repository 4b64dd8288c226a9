using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SignInResponseModel
    {
        public SignInStatus Status { get; set; }

        public AccessTokenModel AccessToken { get; set; }

        public UserProfileViewModel Profile { get; set; }

        // Setting name → its JSON value, as saved with DataSdk.Users.SaveSettingAsync.
        public Dictionary<string, string> Settings { get; set; }
    }
}
