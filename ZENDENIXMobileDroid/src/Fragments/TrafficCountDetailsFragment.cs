using Android.OS;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The details column's traffic count page; the navigator keeps it hidden behind the property details.
    /// </summary>
    public class TrafficCountDetailsFragment : FragmentBase
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.traffic_count_details;
        }
    }
}
