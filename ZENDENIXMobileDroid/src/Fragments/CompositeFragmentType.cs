/*
 * The kinds of child fragment a composite column can hold.
 */
namespace ZENDENIX.Mobile.Droid.Fragments
{
    public enum CompositeFragmentType
    {
        Ambient,
        Map,
        List,
        Details,
        TrafficCountDetails
    }
}
