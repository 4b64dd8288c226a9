/*
 * Tells FragmentRefreshMessage receivers which kind of refresh is meant.
 */
namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum RefreshType
    {
        SaveSearch
    }
}
