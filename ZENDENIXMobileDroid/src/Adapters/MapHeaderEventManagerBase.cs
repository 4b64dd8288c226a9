/*
 * Binds the map header overlay to a view by recording the view and the adapter's bundle, then
 * applying the base visibility rule.
 */
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class MapHeaderEventManagerBase : MapOverlayEventManagerBase
    {
        protected override int OverlayId => Resource.Id.mapHeaderOverlay;

        public void AttachEvents(View layoutView, MapAdapter adapter)
        {
            this.layoutView = layoutView;
            this.bundle = adapter.Bundle;
            ShowOverlay(layoutView, false);
        }
    }
}
