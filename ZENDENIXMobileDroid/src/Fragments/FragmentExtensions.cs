/*
 * Forwards a FragmentBase's Android lifecycle to every IFragmentLifetimeListener in its
 * LifetimeListeners list, with one extension method per lifecycle step. The map fragments add a
 * listener in Initialize, then call these methods around their own base calls. Each listener
 * therefore gets the events in the same order as the fragment.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// Hands the fragment's lifecycle on to its listeners (e.g. a map view). Fragments call these
    /// themselves, around their base calls.
    /// </summary>
    public static class FragmentExtensions
    {
        public static void OnViewInitialize(this FragmentBase fragment, Bundle savedInstanceState)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnInitialize(savedInstanceState));
        }

        public static void OnViewSaveInstanceState(this FragmentBase fragment, Bundle outState)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnSaveInstanceState(outState));
        }

        public static void OnViewResume(this FragmentBase fragment)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnResume());
        }

        public static void OnViewPause(this FragmentBase fragment)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnPause());
        }

        public static void OnViewLowMemory(this FragmentBase fragment)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnLowMemory());
        }

        public static void OnViewDestroy(this FragmentBase fragment)
        {
            fragment.LifetimeListeners.ForEach(l => l.OnDestroy());
            // Clearing the list after the last call means a recreated view starts empty.
            // Initialize can then add a fresh listener without the old one being called again.
            fragment.LifetimeListeners.Clear();
        }
    }
}
