/*
 * Runs property searches for one screen, matched by InstanceId, and draws their results. Criteria
 * messages start a search through the progress workflow. The response is bound to the data and the
 * map, then published. Responses published by other senders are drawn without being republished.
 * Bind always updates the data but touches the map only while attached, and Attach redraws any
 * stored response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Droid.Workflows;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class PropertyMapPlugin : MapPluginBase<PropertyResultsFragmentBundle>
    {
        /// <summary>
        /// Criteria of the last response delivered by another sender. Reload prefers these over the
        /// current response's criteria, which area searches replace.
        /// </summary>
        private PropertySearchCriteriaModel originalCriteria;

        public PropertyMapPlugin(Guid instanceId, PropertyResultsFragmentBundle data)
            : base(instanceId, data)
        {
            EventManager = new MapEventManagerBase(new PropertyMapHeaderEventManager(), new PropertyMapFooterEventManager());
            subscriptions.Add<PropertySearchCriteriaModelMessage>(m =>
            {
                // Deferred while no view is attached, so the search runs at the end of the next
                // Attach.
                if (m.CorrelationId == InstanceId)
                    RunWhenAttached(() => Search(m.Content, Refresh));
            });
            subscriptions.Add<PropertySearchResponseMessage>(m =>
            {
                // Its own responses are skipped because Refresh already bound them. A disabled
                // adapter ignores responses, while a detached plugin still takes them so its data
                // stays current.
                if (m.CorrelationId == InstanceId && m.Sender != this && m.Content != null && (adapter == null || adapter.Enabled))
                    ApplicationContext.Activity.RunOnUi(() => ShowResults(m.Content));
            });
        }

        public override string SearchDescription
        {
            get
            {
                var center = Data.SearchResponse?.Criteria?.Center;
                // The saved name wins. Otherwise the center is shown to four decimals, so
                // 40.712776 shows as 40.7128.
                return Data.FilterSortingBundle.UserDisplayName ?? (center == null ? "Search area" : $"{center.Latitude:0.####}, {center.Longitude:0.####}");
            }
        }

        public override void Attach(MapAdapter adapter)
        {
            base.Attach(adapter);
            // Managers are rebuilt on every attach because they hold the new view's bundle.
            MarkerManager = new PropertyMapMarkerManager(bundle, Data);
            ((PropertyMapHeaderEventManager)EventManager.Header).AttachEvents(bundle.LayoutView, adapter, Data);
            ((PropertyMapFooterEventManager)EventManager.Footer).AttachEvents(bundle.LayoutView, adapter, false);

            var actionsManager = new PropertyMapActionsManager(adapter);
            ActionsManager = actionsManager;
            actionsManager.AttachEvents(Refresh);

            if (Data.SearchResponse != null)
                Bind(Data.SearchResponse);

            // Deferred searches start only after the managers above exist.
            RunPending();
        }

        /// <summary>
        /// Draws results that the screen searched for; their criteria become the original search
        /// that reload runs again.
        /// </summary>
        public void ShowResults(PropertySearchResponseView response)
        {
            originalCriteria = response.Criteria;
            Bind(response);
        }

        public void QueryOriginalSearch(Action<PropertySearchResponseView> refresh)
        {
            // Falls back to the current response's criteria. With neither, nothing is searched.
            var criteria = originalCriteria ?? Data.SearchResponse?.Criteria;
            if (criteria != null)
                Search(criteria, refresh);
        }

        public override void SearchArea(GeoPolygonModel area)
        {
            // Criteria for the drawn area are built from the current criteria. The response goes
            // through Refresh, so it is bound and published.
            var criteria = PropertySearchCriteriaBuilder.BuildForSearchBySearchArea(new List<GeoPolygonModel> { area }, Data.SearchResponse?.Criteria, true);
            Search(criteria, Refresh);
        }

        public override void ShowOverlayResults()
        {
            if (bundle == null)
                return;

            bundle.LayoutView.FindViewById<TextView>(Resource.Id.txtViewSearchTitle).Text = SearchDescription;
            bundle.LayoutView.FindViewById<ImageButton>(Resource.Id.imgBtnSaveEditSearch).SetImageResource(Data.FilterSortingBundle.IsSaved ? Resource.Drawable.map_search_saved : Resource.Drawable.map_search_save);
            // A null response shows 0 properties, and exactly one uses the singular.
            bundle.LayoutView.FindViewById<TextView>(Resource.Id.mapFooterResultCount).Text = Data.SearchResponse?.TotalCount == 1 ? "1 property" : $"{Data.SearchResponse?.TotalCount ?? 0} properties";
        }

        private void Search(PropertySearchCriteriaModel criteria, Action<PropertySearchResponseView> refresh)
        {
            ProgressWorkflow.Run(() => DataSdk.Maps.SearchPropertiesAsync(criteria, CancellationToken.None), "Searching...", "Error searching", refresh);
        }

        private void Refresh(PropertySearchResponseView response)
        {
            Bind(response);
            // Sent with this plugin as sender, so its own subscription ignores the echo.
            messageHub.PublishAsync(new PropertySearchResponseMessage(this, InstanceId, response));
        }

        private void Bind(PropertySearchResponseView response)
        {
            Data.SearchResponse = response;
            // A response without an id keeps the stored one, so the saved name survives. Example:
            // id 7 against a stored 5 clears the name and the saved flag, then stores 7.
            var searchCriteriaId = response.Criteria?.SearchCriteriaId ?? Data.FilterSortingBundle.SearchCriteriaId;
            // Another search is not the saved one: its name and saved state go.
            if (searchCriteriaId != Data.FilterSortingBundle.SearchCriteriaId)
            {
                Data.FilterSortingBundle.IsSaved = false;
                Data.FilterSortingBundle.UserDisplayName = null;
            }
            Data.FilterSortingBundle.SearchCriteriaId = searchCriteriaId;
            if (bundle == null)
                return;

            ((PropertyMapMarkerManager)MarkerManager).PlotSearchAreaMapPolygon();
            MarkerManager.ReplotMarkers(true);
            ShowOverlayResults();
        }
    }
}
