/*
 * Runs school searches for one screen and draws their results. Unlike the property plugin,
 * responses are only bound, never published. Attach binds the stored response unconditionally, so
 * the data must already hold a response before the first attach.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Droid.Workflows;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class SchoolMapPlugin : MapPluginBase<SchoolResultsFragmentBundle>
    {
        public SchoolMapPlugin(Guid instanceId, SchoolResultsFragmentBundle data)
            : base(instanceId, data)
        {
            EventManager = new MapEventManagerBase(new MapHeaderEventManagerBase(), new MapFooterEventManagerBase());
            subscriptions.Add<SchoolSearchRequestMessage>(m =>
            {
                // Deferred while detached; the pending search runs at the end of Attach.
                if (m.CorrelationId == InstanceId)
                    RunWhenAttached(() => Search(m.Content, Bind));
            });
        }

        public override string SearchDescription => "Schools";

        public override void Attach(MapAdapter adapter)
        {
            base.Attach(adapter);
            MarkerManager = new SchoolMapMarkerManager(bundle, Data);
            EventManager.Header.AttachEvents(bundle.LayoutView, adapter);
            EventManager.Footer.AttachEvents(bundle.LayoutView, adapter, true);

            var actionsManager = new SchoolMapActionsManager(adapter);
            ActionsManager = actionsManager;
            actionsManager.AttachEvents(Bind);

            Bind(Data.SearchResponse);
            RunPending();
        }

        public void QueryOriginalSearch(Action<PagingSchoolSearchResponse> refresh)
        {
            // Reloads Data.OriginalCriteria, which area searches here leave unchanged.
            Search(Data.OriginalCriteria, refresh);
        }

        public override void SearchArea(GeoPolygonModel area)
        {
            // The drawn area becomes the search area, tied to the current saved search id.
            Search(SchoolSearchRequestUtilities.ForKnownSearch(new List<GeoPolygonModel> { area }, Data.FilterSortingBundle.SearchCriteriaId), Bind);
        }

        public override void ShowOverlayResults()
        {
            bundle.LayoutView.FindViewById<TextView>(Resource.Id.txtViewSearchTitle).Text = SearchDescription;
            // One uses the singular: 1 school, but 3 schools.
            bundle.LayoutView.FindViewById<TextView>(Resource.Id.mapFooterResultCount).Text = Data.SearchResponse.TotalCount == 1 ? "1 school" : $"{Data.SearchResponse.TotalCount} schools";
        }

        private void Search(SchoolSearchCriteriaModel criteria, Action<PagingSchoolSearchResponse> refresh)
        {
            // The raw response is wrapped in a paging response before it reaches the callback.
            ProgressWorkflow.Run(() => DataSdk.Schools.SearchSchoolsAsync(criteria), "Searching schools...", "Error searching schools", response => refresh(new PagingSchoolSearchResponse(response)));
        }

        private void Bind(PagingSchoolSearchResponse response)
        {
            // Stores the response, then draws the area before the pins, so the camera fallback in
            // ReplotMarkers sees the new area.
            Data.SearchResponse = response;
            ((SchoolMapMarkerManager)MarkerManager).PlotSearchAreaMapPolygon();
            MarkerManager.ReplotMarkers(true);
            ShowOverlayResults();
        }
    }
}
