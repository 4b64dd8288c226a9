/*
 * Shows the traffic count legend in the map layout when visible is true and hides it otherwise.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class TrafficCountDetailsManager
    {
        public void UpdateVisibility(View layoutView, bool visible)
        {
            layoutView.FindViewById<View>(Resource.Id.mapTrafficCountLegend).Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
