/*
 * Base for screens built from child fragments in columns: subclasses declare columns in
 * AddNavigationColumns, the navigator then adds the children to the child fragment manager, and
 * only after that does the data-fragment setup run.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// A screen of columns holding child fragments. The children exist, with their data, before Initialize runs.
    /// </summary>
    public abstract class CompositeFragment<TBundle> : DataFragmentBase<TBundle> where TBundle : FragmentBundle
    {
        protected CompositeFragmentNavigator navigator;

        protected CompositeFragment()
        {
        }

        protected CompositeFragment(CompositionContext context)
        {
        }

        protected abstract void AddNavigationColumns();

        protected override void OnInitialize(Bundle savedInstanceState)
        {
            // The navigator is rebuilt on every initialization, so columns must be declared again
            // each time.
            navigator = new CompositeFragmentNavigator(OnColumnsResized);
            AddNavigationColumns();
            navigator.AddFragments(ChildFragmentManager);

            base.OnInitialize(savedInstanceState);
        }

        protected virtual void OnColumnsResized()
        {
        }

        public FragmentBase FindFragmentByTag(string tag)
        {
            return ChildFragmentManager.FindFragmentByTag(tag) as FragmentBase;
        }

        public TFragment FindFragmentByTag<TFragment>() where TFragment : FragmentBase
        {
            // Tags are full type names, matching the tags the navigator gives the children; the
            // result is null when no such fragment exists.
            return FindFragmentByTag(typeof(TFragment).FullName) as TFragment;
        }
    }
}
