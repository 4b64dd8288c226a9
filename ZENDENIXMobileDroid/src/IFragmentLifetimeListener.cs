/*
 * Receives a fragment's lifecycle steps. FragmentExtensions calls each method on every registered
 * listener, and OnDestroy is the last call before the listener is dropped.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid
{
    public interface IFragmentLifetimeListener
    {
        void OnInitialize(Bundle savedInstanceState);

        void OnSaveInstanceState(Bundle outState);

        void OnResume();

        void OnPause();

        void OnLowMemory();

        void OnDestroy();
    }
}
