/*
 * Wires footer events for the property map. It stores the adapter's bundle, passes event wiring to
 * the base class, and allows the overlay only when the plugin's results are not in the List view.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Droid.Adapters
{
	public class PropertyMapFooterEventManager : MapFooterEventManagerBase
	{
        public void AttachEvents(View layoutView, MapAdapter adapter, bool hideLegend)
        {
            // The bundle is stored before the null check, so CanShowOverlay can still use it when
            // layoutView is null.
            this.bundle = adapter.Bundle;

            if (layoutView == null)
                return;

            base.AttachEvents(layoutView, adapter, hideLegend);
        }

        public override bool CanShowOverlay()
        {
            if (this.bundle == null || this.bundle.Plugin == null)
                return false;

            PropertyMapPlugin plugin = this.bundle.Plugin as PropertyMapPlugin;
            // The overlay is refused when Data is null or the results view is List.
            return plugin.Data != null && plugin.Data.SearchResultsView != CompositeFragmentType.List;
        }
	}
}
