/*
 * An empty fragment bundle type, carrying no data of its own.
 */
namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class AmbientFragmentBundle : FragmentBundle
    {
    }
}
