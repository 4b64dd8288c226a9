/*
 * Wires header events for the property map. The base events are attached first. Then the save/edit
 * button is hooked up. Finally the broker opt-in helper is initialized, but only when the profile
 * has opt-in votes and the overlay is flagged visible. Clicking the button does one of two things:
 * it saves the current search criteria and publishes a refresh message, or, in a buyer tour
 * report, it renames the tour instead.
 */
using System.Collections.Generic;
using ZENDENIX.Mobile.Droid.Fragments;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;
using Newtonsoft.Json;

namespace ZENDENIX.Mobile.Droid.Adapters
{
	public class PropertyMapHeaderEventManager : MapHeaderEventManagerBase
	{ 
        public void AttachEvents(View layoutView, MapAdapter adapter, PropertyResultsFragmentBundle data)
        {
            // The base overload runs before the button lookup, which reads the inherited
            // layoutView field.
            this.AttachEvents(layoutView, adapter);

            this.AttachSaveEditEvent(data);

            if (AuthContext.Profile.HasMlsOfficeBrokerOptInVotes && BrokerOptOutHelper.IsOverlayVisible)
                BrokerOptOutHelper.Initialize(layoutView);
        }

        private void AttachSaveEditEvent(PropertyResultsFragmentBundle data)
        {
            ImageButton saveEditImgButton = layoutView.FindViewById<ImageButton>(Resource.Id.imgBtnSaveEditSearch);
            saveEditImgButton.Click += (sender,e) =>
            {
                SearchFilterSortingBundle filterBundle = data.FilterSortingBundle;
                // A click counts as a buyer tour only when ReportConfig exists and its state says
                // so. Without ReportConfig the search is saved.
                bool isBuyerTour = data.ReportConfig != null && data.ReportConfig.State.IsBuyerTour;

                if (!isBuyerTour)
                {
                    SavedHelper.AddSearch(data.SearchResponse.Criteria, true, filterBundle.UserDisplayName, (result) =>
                    {
                        // The saved flag and name are copied into the shared filter bundle first,
                        // so the refresh message carries the updated values.
                        filterBundle.IsSaved = result.IsSaved;
                        filterBundle.UserDisplayName = result.UserDisplayName;

                        this.bundle.Plugin.ShowOverlayResults();
                        ITinyMessengerHub hub = ServiceLocator.Get<ITinyMessengerHub>();
                        hub.PublishAsync(new FragmentRefreshMessage(this, RefreshType.SaveSearch) { SearchCriteriaId = data.FilterSortingBundle.SearchCriteriaId, IsSaved = filterBundle.IsSaved, CustomData = filterBundle.UserDisplayName });
                    });
                }
                else
                {
                    TextView title = layoutView.FindViewById<TextView>(Resource.Id.txtViewSearchTitle);

                    ReportHelper.ShowNameDialog(title.Text, (name) =>
                    {
                        // The chosen name goes to both the buyer tour and the filter bundle's
                        // display name, and the visible title changes to match.
                        data.ReportConfig.State.BuyerTour.Name = data.FilterSortingBundle.UserDisplayName = name;
                        title.Text = name;
                    });
                }
            };
        }

        public override bool CanShowOverlay()
        {
            // This uses the same rule as the footer: no bundle or plugin means no overlay.
            if (this.bundle == null || this.bundle.Plugin == null)
                return false;

            PropertyMapPlugin plugin = this.bundle.Plugin as PropertyMapPlugin;
            return plugin.Data != null && plugin.Data.SearchResultsView != CompositeFragmentType.List;
        }
	}
}
