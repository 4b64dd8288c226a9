/*
 * Two modes, Agent and Web, used by search criteria, settings, analytics and the user profile.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public enum PropertyMode
    {
        Agent,
        Web
    }
}
