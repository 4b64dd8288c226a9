/*
 * Gives shared code one AuthDataService instance through the static Auth property.
 */
namespace ZENDENIX.Mobile.Shared
{
    public static class DataService
    {
        public static AuthDataService Auth { get; } = new AuthDataService();
    }
}
