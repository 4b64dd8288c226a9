/*
 * Outcomes of a sign-in: success, wrong credentials, or device not linked.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public enum SignInStatus
    {
        Success,
        InvalidCredentials,
        DeviceNotLinked,
    }
}
