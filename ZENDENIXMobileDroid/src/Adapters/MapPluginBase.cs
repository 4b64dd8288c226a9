/*
 * A plugin is built once per screen with its data and subscriptions. It is then attached to each
 * new map adapter and detached when that view goes, so adapter and bundle are null between views.
 * Attach wires marker clicks, the mode bar's done button and a fresh draw manager, and subclasses
 * add their marker, event and actions managers. Traffic counts are fetched asynchronously and
 * drawn on the UI thread. Their markers are told apart from result pins by marker id. Release
 * disposes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// What the property and school maps share: traffic counts, the highlighted pin, freehand
    /// drawing and the mode bar that leaves the menu's modes.
    /// </summary>
    public abstract class MapPluginBase<TData> : IMapPlugin where TData : MapResultsFragmentBundle
    {
        protected MapAdapter adapter;
        protected MapAdapterBundle bundle;
        protected readonly SubscriptionList subscriptions = new SubscriptionList();
        protected readonly ITinyMessengerHub messageHub = ServiceLocator.Get<ITinyMessengerHub>();
        /// <summary>
        /// Maps a traffic-count marker's id to its count, so a click can tell a count marker from a
        /// result pin.
        /// </summary>
        private readonly Dictionary<string, TrafficCountModel> trafficCounts = new Dictionary<string, TrafficCountModel>();
        private readonly List<Marker> trafficCountMarkers = new List<Marker>();
        /// <summary>
        /// ShowModeBar records this even with no view attached, so the done button later leaves the
        /// right mode.
        /// </summary>
        private UIEnums.PropertyMapActionBar mode;
        private Marker highlight;
        /// <summary>
        /// Holds at most one deferred action, and a later request replaces an earlier one.
        /// </summary>
        private Action pending;

        /// <summary>
        /// The plugin lives as long as its screen and subscribes here; each new view of the
        /// screen attaches it to a new adapter.
        /// </summary>
        protected MapPluginBase(Guid instanceId, TData data)
        {
            this.InstanceId = instanceId;
            this.Data = data;
            subscriptions.Add<MapActionBarChangedMessage>(m =>
            {
                // Only bar changes sent by the current actions manager count. While detached,
                // ActionsManager is null, and the null-sender check keeps such messages from
                // matching it.
                if (m.Sender != null && m.Sender == ActionsManager)
                    ApplicationContext.Activity.RunOnUi(() => ShowModeBar(m.Content));
            });
        }

        public TData Data { get; }

        public Guid InstanceId { get; }

        public abstract string SearchDescription { get; }

        public MapEventManagerBase EventManager { get; protected set; }

        public MapMarkerManagerBase MarkerManager { get; protected set; }

        public MapDrawManager DrawManager { get; private set; }

        public MapActionsManagerBase ActionsManager { get; protected set; }

        public virtual void Attach(MapAdapter adapter)
        {
            this.adapter = adapter;
            this.bundle = adapter.Bundle;
            // A new draw manager is made on each attach, and each finished drawn area goes to the
            // subclass's SearchArea.
            this.DrawManager = new MapDrawManager(bundle, SearchArea);
            bundle.Map.MarkerClick += OnMarkerClick;
            bundle.LayoutView.FindViewById<Button>(Resource.Id.mapModeBarDone).Click += (sender, e) => LeaveMode();
        }

        public void Detach()
        {
            adapter = null;
            bundle = null;
            // Clearing ActionsManager makes the subscription ignore mode bar messages from the old
            // view's manager.
            ActionsManager = null;
        }

        public void Release()
        {
            subscriptions.Dispose();
        }

        /// <summary>
        /// A search asked for while the screen has no view (another screen is on top) runs when
        /// the view is back.
        /// </summary>
        protected void RunWhenAttached(Action action)
        {
            ApplicationContext.Activity.RunOnUi(() =>
            {
                // bundle is null between Detach and the next Attach. Both subclass Attach methods
                // end by calling RunPending.
                if (bundle != null)
                    action();
                else
                    pending = action;
            });
        }

        protected void RunPending()
        {
            // The action is taken and cleared before it runs, so an action that defers itself
            // again is kept rather than wiped.
            var action = pending;
            pending = null;
            action?.Invoke();
        }

        public object GetHighlight()
        {
            return highlight;
        }

        public void RemoveHighlight()
        {
            highlight?.HideInfoWindow();
            highlight = null;
        }

        public async Task QueryTrafficCounts(GeoRectangleModel rectangle)
        {
            var counts = await DataSdk.Maps.GetTrafficCountsAsync(rectangle);
            ApplicationContext.Activity.RunOnUi(() =>
            {
                // Old counts are removed first, so each query replaces the previous set. A null
                // result just clears them.
                RemoveTrafficCounts();
                foreach (var count in counts ?? new List<TrafficCountModel>())
                {
                    if (bundle.Map.TryPlaceMarker(count.Location, null, 1f, false, out Marker marker))
                    {
                        // N0 gives group separators and no decimals: 12345 shows as 12,345 in an
                        // English culture.
                        marker.Title = count.Count.ToString("N0");
                        trafficCounts[marker.Id] = count;
                        trafficCountMarkers.Add(marker);
                    }
                }
            });
        }

        public void RemoveTrafficCounts()
        {
            trafficCountMarkers.ForEach(m => m.Remove());
            trafficCountMarkers.Clear();
            trafficCounts.Clear();
        }

        public abstract void ShowOverlayResults();

        public abstract void SearchArea(GeoPolygonModel area);

        public void EndTrafficMode()
        {
            // This is the same flag the marker manager reads to keep result pins off the map.
            Data.TrafficCountsEnabled = false;
            ActionsManager.ToggleTrafficCountsEnabled(false);
        }

        private void OnMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            // A count marker opens its details through the event manager. Any other marker becomes
            // the highlight and shows its info window.
            if (trafficCounts.TryGetValue(e.Marker.Id, out var count))
            {
                EventManager.SelectTrafficCount(bundle.LayoutView, count);
            }
            else
            {
                highlight = e.Marker;
                highlight.ShowInfoWindow();
            }
        }

        private void ShowModeBar(UIEnums.PropertyMapActionBar bar)
        {
            mode = bar;
            if (bundle == null)
                return;

            // Default hides the bar and every other mode shows it. A mode not named below gets an
            // empty title.
            bundle.LayoutView.FindViewById<View>(Resource.Id.mapModeBar).Visibility = bar == UIEnums.PropertyMapActionBar.Default ? ViewStates.Gone : ViewStates.Visible;
            bundle.LayoutView.FindViewById<TextView>(Resource.Id.mapModeBarTitle).Text = bar == UIEnums.PropertyMapActionBar.Traffic ? "Traffic Counts" : bar == UIEnums.PropertyMapActionBar.Draw ? "Draw a Search Area" : bar == UIEnums.PropertyMapActionBar.MapView ? "Map View" : bar == UIEnums.PropertyMapActionBar.Schools ? "Schools" : string.Empty;
        }

        private void LeaveMode()
        {
            // Default, or any mode not listed, does nothing. Schools acts only when the actions
            // manager is the property kind.
            switch (mode)
            {
                case UIEnums.PropertyMapActionBar.Traffic:
                    EndTrafficMode();
                    break;
                case UIEnums.PropertyMapActionBar.Draw:
                    ActionsManager.DisableDraw();
                    break;
                case UIEnums.PropertyMapActionBar.MapView:
                    ActionsManager.HideMapViewOptions();
                    break;
                case UIEnums.PropertyMapActionBar.Schools:
                    (ActionsManager as PropertyMapActionsManager)?.HideSchoolsOptions();
                    break;
            }
        }
    }
}
