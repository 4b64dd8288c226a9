/*
 * Plain fragment whose only work is choosing the recent activity layout, after the base OnCreate
 * has run.
 */
using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class RecentActivityFragment : FragmentBase
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.recent_activity;
        }
    }
}
