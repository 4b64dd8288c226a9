/*
 * Two orientation choices for the map: North or User.
 */
namespace ZENDENIX.Mobile.Droid.Adapters
{
    public enum MapOrientationMode
    {
        North,
        User
    }
}
