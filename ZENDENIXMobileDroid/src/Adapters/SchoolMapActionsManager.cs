/*
 * Wires the school-search map actions menu to its Android views and keeps the plugin's
 * ShowingMapActions flag in step with whether the menu is shown. AttachEvents hooks up the shared
 * action groups plus a reload button, then reopens the menu if the flag says it was open. Distance
 * and travel-time options go to the base overloads with the current search criteria id. Turning
 * drawing off replots the search-area polygon before the base handles it.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class SchoolMapActionsManager : MapActionsManagerBase
    {
        #region Public Constructors

        public SchoolMapActionsManager(MapAdapter adapter)
            : base(adapter)
        {
        }

        #endregion Public Constructors

        #region Event Methods

        public void AttachEvents(Action<PagingSchoolSearchResponse> refresh)
        {
            AttachOpenCloseEvents();
            AttachCompassEvents();
            AttachParcelsEvents();
            AttachDrawEvents();
            AttachMapViewEvents();
            AttachTrafficEvents();
            AttachTravelTimeEvents();
            AttachDistanceEvents();
            // Reload is the only handler given the refresh callback, which it passes on to the
            // plugin's original-search query.
            AttachReloadEvents(refresh);

            // Checked only after every handler is attached, so a menu restored from plugin data
            // opens with its buttons wired.
            if ((bundle.Plugin as SchoolMapPlugin).Data.ShowingMapActions)
            {
                ShowMenu();
            }
        }

        private void AttachReloadEvents(Action<PagingSchoolSearchResponse> refresh)
        {
            layoutView.FindViewById<TextView>(Resource.Id.reload).Click += (sender, e) =>
            {
                analytics.Event(new AnalyticsEvent()
                {
                    Action = "Map Actions Reloaded",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Type", "School" }
                    }
                }, true);

                // Closing through the override also clears ShowingMapActions; the open button
                // stays visible because hideOpenButton is false.
                HideMenu(false);
                bundle.ChangeStateManager.ToggleRedoSearchButtonVisibility(false);
                SchoolMapPlugin plugin = bundle.Plugin as SchoolMapPlugin;
                plugin.QueryOriginalSearch(refresh);
            };
        }

        private void AttachTrafficEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.trafficCounts).Click += (sender, e) =>
            {
                var schoolPlugin = bundle.Plugin as SchoolMapPlugin;

                //Set search criteria traffic counts enabled to true, since user enabled it from map actions
                schoolPlugin.Data.TrafficCountsEnabled = true;

                ToggleTrafficCountsEnabled(true, true);
            };
        }

        #endregion Event Methods

        #region Public Methods

        public override void DisableDraw()
        {
            var markerManager = bundle.Plugin.MarkerManager as SchoolMapMarkerManager;
            // The search-area polygon is replotted before the base turns drawing off.
            markerManager.PlotSearchAreaMapPolygon();
            base.DisableDraw();
        }

        protected override void ShowDistanceOptions()
        {
            var schoolPlugin = bundle.Plugin as SchoolMapPlugin;
            var searchCriteriaId = schoolPlugin.Data.FilterSortingBundle.SearchCriteriaId;
            // The search criteria id comes from the plugin's FilterSortingBundle at the moment the
            // options open.
            ShowDistanceOptions(false, searchCriteriaId);
        }

        protected override void ShowTravelTimeOptions()
        {
            var schoolPlugin = bundle.Plugin as SchoolMapPlugin;
            var searchCriteriaId = schoolPlugin.Data.FilterSortingBundle.SearchCriteriaId;
            ShowTravelTimeOptions(false, searchCriteriaId);
        }

        public override void ShowMenu()
        {
            (bundle.Plugin as SchoolMapPlugin).Data.ShowingMapActions = true;
            // Storing the flag in plugin data lets AttachEvents reopen the menu later.
            base.ShowMenu();
        }

        public override void HideMenu(bool hideOpenButton, bool animate = true)
        {
            (bundle.Plugin as SchoolMapPlugin).Data.ShowingMapActions = false;
            // Clearing the flag keeps a later AttachEvents from reopening the menu.
            base.HideMenu(hideOpenButton, animate);
        }

        #endregion Public Methods
    }
}
