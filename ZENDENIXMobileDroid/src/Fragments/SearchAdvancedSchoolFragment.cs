/*
 * Shows the search_advanced_school layout; OnCreate only picks that layout resource, after the
 * base class's OnCreate runs.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class SearchAdvancedSchoolFragment : FragmentBase
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.search_advanced_school;
        }
    }
}
