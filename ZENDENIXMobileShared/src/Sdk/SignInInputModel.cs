/*
 * Email and password sent to sign in.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SignInInputModel
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
