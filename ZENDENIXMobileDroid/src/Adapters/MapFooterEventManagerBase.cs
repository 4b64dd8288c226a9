/*
 * Binds the map footer overlay to a view. It records the view and the adapter's bundle, shows or
 * hides the legend, and then applies the base overlay visibility rule.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapFooterEventManagerBase : MapOverlayEventManagerBase
    {
        protected override int OverlayId => Resource.Id.mapFooterOverlay;

        public void AttachEvents(View layoutView, MapAdapter adapter, bool hideLegend)
        {
            this.layoutView = layoutView;
            this.bundle = adapter.Bundle;
            layoutView.FindViewById<View>(Resource.Id.mapFooterLegend).Visibility = hideLegend ? ViewStates.Gone : ViewStates.Visible;
            ShowOverlay(layoutView, false);
        }
    }
}
