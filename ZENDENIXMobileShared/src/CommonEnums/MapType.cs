/*
 * Base map display styles a map view can switch between.
 */
namespace ZENDENIX.Mobile.Shared.CommonEnums
{
    public enum MapType
    {
        Map,
        Satellite,
        Hybrid
    }
}
