/*
 * Whether the tablet ambient column shows at full width or as a narrow sliver.
 */
namespace ZENDENIX.Mobile.Droid.Fragments
{
    public enum AmbientColumnDisplayMode
    {
        Visible,
        Sliver
    }
}
