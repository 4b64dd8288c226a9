using Android.Views;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// The map banner that leads to the broker opt-out question, shown until it is answered.
    /// </summary>
    public static class BrokerOptOutHelper
    {
        private const string ANSWERED_QUESTION = "broker-opt-out-answered-question";

        public static bool IsOverlayVisible => !(ServiceLocator.Get<ICacheService>().TryGet(ANSWERED_QUESTION, out bool answered) && answered);

        public static void Initialize(View layoutView)
        {
            var banner = layoutView.FindViewById<View>(Resource.Id.mapBrokerOptOutBanner);
            banner.Visibility = ViewStates.Visible;
            banner.Click += (sender, e) => NavigationHelper.Redirect<BrokerOptOutFragment>();
        }
    }
}
