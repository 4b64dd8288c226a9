/*
 * Runs the slide-out map actions menu on a map screen and wires its buttons to modes: traffic
 * counts, polygon drawing, map type, parcel boundaries, distance and travel-time searches, and
 * school searches. The base class gets the messenger, analytics and settings from global services
 * and takes the layout, plugin and managers from the adapter's bundle. Subclasses call the
 * protected Attach methods to hook up the buttons they show. Most modes hide the menu and the
 * header and footer overlays and publish a MapActionBarChangedMessage naming the mode. Leaving a
 * mode shows the overlays again and publishes the Default bar.
 */
namespace ZENDENIX.Mobile.Droid.Adapters
{
    using Android.Gms.Maps.Model;
    using Android.Views;
    using Android.Views.Animations;
    using Android.Widget;
    using ZENDENIX.Mobile.Droid.Activities;
    using ZENDENIX.Mobile.Droid.Fragments;
    using ZENDENIX.Mobile.Shared;
    using ZENDENIX.Mobile.Shared.Sdk;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// Base controller for the map actions menu. Every Attach method adds click handlers with +=
    /// and never removes them, so calling one twice on the same layout view gives each button a
    /// second handler.
    /// </summary>
    public class MapActionsManagerBase
    {
        protected ITinyMessengerHub messageHub;
        protected IAnalyticsService analytics;
        protected DroidUserSettings settings;
        protected View layoutView;
        protected MapAdapter adapter;
        protected MapAdapterBundle bundle;
        protected MapCompassManager compassManager;

        public MapActionsManagerBase(MapAdapter adapter)
        {
            messageHub = ServiceLocator.Get<ITinyMessengerHub>();
            analytics = ServiceLocator.Get<IAnalyticsService>();
            settings = AuthContext.Settings as DroidUserSettings;
            this.adapter = adapter;
            bundle = adapter.Bundle;
            layoutView = bundle.LayoutView;

            // The menu's own compass manager, bound to the compass and reset-north buttons inside
            // the menu. UpdateNearbyCompassVisibility switches between this one and
            // bundle.CompassManager, so only one set of compass buttons is visible at a time.
            compassManager = new MapCompassManager(layoutView, bundle, null, false, Resource.Id.mapActionsCompassNear, Resource.Id.mapActionsResetNorth);
        }

        protected void AttachOpenCloseEvents()
        {
            // The close button passes hideOpenButton false, so the open button stays on screen
            // after the menu slides away.
            layoutView.FindViewById<CachedImageView>(Resource.Id.mapActionsOpenButton).Click += (sender, e) => ShowMenu();
            layoutView.FindViewById<CachedImageView>(Resource.Id.mapActionsCloseButton).Click += (sender, e) => HideMenu(false);
        }

        protected void AttachCompassEvents()
        {
            // Both compass buttons toggle the mode of the same menu compass manager.
            layoutView.FindViewById<ImageButton>(Resource.Id.mapActionsCompassNear).Click += (sender, e) => compassManager.ToggleMode();
            layoutView.FindViewById<ImageButton>(Resource.Id.mapActionsResetNorth).Click += (sender, e) => compassManager.ToggleMode();
        }

        /// <summary>
        /// Turns traffic mode on or off. Either way, the adapter and the event overlays get the
        /// opposite of enabled, any highlight is cleared, and the traffic details panel follows
        /// enabled. Passing updateMarkers false skips the marker replot and the traffic query or
        /// removal.
        /// </summary>
        public virtual void ToggleTrafficCountsEnabled(bool enabled, bool updateMarkers = true)
        {
            IMapPlugin plugin = bundle.Plugin;
            if (enabled)
            {
                // The Type attribute is "Property" for a PropertyMapPlugin and "School" for any
                // other plugin, the same rule as the other analytics events here.
                analytics.Event(new AnalyticsEvent
                {
                    Action = "Map Actions Traffic Enabled",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Type", bundle.Plugin is PropertyMapPlugin ? "Property" : "School"},
                        { "Location", plugin.SearchDescription }
                    }
                }, true);

                // Hides the menu together with its open button, so in traffic mode only the
                // traffic UI and the action bar remain.
                HideMenu(true);
                HideOverlays();

                messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Traffic));
            }
            else
            {
                ShowOverlays();
                messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Default));
            }

            // Event overlays are off while traffic counts are on, and back on once they are off.
            adapter.UpdateEnabled(!enabled);
            plugin.EventManager.UpdateOverlayVisibility(layoutView, !enabled);

            // The redo-search button is hidden only when entering traffic mode. Leaving the mode
            // does not bring it back.
            if (enabled)
                bundle.ChangeStateManager.ToggleRedoSearchButtonVisibility(false);

            // The change-state manager stays paused for as long as traffic counts are shown.
            bundle.ChangeStateManager.IsPaused = enabled;

            if (plugin.GetHighlight() != null)
                plugin.RemoveHighlight();

            bundle.TrafficCountDetailsManager.UpdateVisibility(layoutView, enabled);

            if (!enabled)
                plugin.EventManager.DeselectTrafficCount(layoutView, false, false);

            // On tablets only, entering traffic mode calls SelectTrafficCount with a null item.
            if (ScreenHelper.IsTablet && enabled)
                plugin.EventManager.SelectTrafficCount(layoutView, null);

            if (updateMarkers)
            {
                if (enabled)
                {
                    // Markers are replotted before the query starts. The query runs only if the
                    // change-state manager has a rectangle. With no rectangle, traffic mode is
                    // entered but no counts are loaded.
                    plugin.MarkerManager.ReplotMarkers(false);
                    var rectangle = bundle.ChangeStateManager.Rectangle;
                    if (rectangle != null)
                    {
                        // The query runs on a background task, and WaitForTask is given the
                        // loading and error texts to show.
                        ApplicationContext.Activity.WaitForTask(Task.Run(async () => await plugin.QueryTrafficCounts(rectangle)).LogExceptions(), "Loading traffic counts...", "Error loading traffic counts");
                    }
                }
                else
                {
                    // When leaving the mode, traffic counts are removed first and the markers are
                    // replotted afterwards.
                    plugin.RemoveTrafficCounts();
                    plugin.MarkerManager.ReplotMarkers(false);
                }
            }
        }

        protected void AttachDrawEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsDrop).Click += (sender, e) => EnableDraw();
            // When the draw manager reports that drawing ended, the virtual DisableDraw runs.
            // Finishing a polygon therefore takes the same exit path as tapping Draw again,
            // including the property override.
            bundle.Plugin.DrawManager.DrawingEnded = () => DisableDraw();
        }

        /// <summary>
        /// Works as a toggle. The analytics event is logged on every tap, even when the tap turns
        /// drawing off or only asks to zoom. If drawing is already on, it is turned off. Below zoom
        /// 12 the user is asked to zoom in. Otherwise drawing starts and the search area polygon is
        /// removed.
        /// </summary>
        public void EnableDraw()
        {
            analytics.Event(new AnalyticsEvent
            {
                Action = "Map Actions Draw Enabled",
                Attributes = new Dictionary<string, string>
                {
                    { "Type", bundle.Plugin is PropertyMapPlugin ? "Property" : "School"}
                }
            }, true);

            var markerManager = bundle.Plugin.MarkerManager;
            if (bundle.MapView.IsDrawingModeEnabled)
            {
                DisableDraw();
                return;
            }

            // Drawing needs a zoom of at least 12. For example, zoom 11.5 opens the zoom dialog,
            // while zoom 12.0 goes straight to drawing.
            if (bundle.Map.CameraPosition.Zoom < 12f)
            {
                ZoomIn();
                return;
            }

            bundle.MapView.IsDrawingModeEnabled = true;

            markerManager.RemoveSearchAreaPolygon();

            // Hides the menu and its open button, then the header and footer, so the map is free
            // for drawing.
            HideMenu(true);
            HideOverlays();

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Draw));
        }

        /// <summary>
        /// Shows a dialog asking to zoom in. The positive action moves to zoom 12.15, just above
        /// EnableDraw's threshold of 12, and then repeats EnableDraw's steps for turning drawing
        /// on. Keep the two paths in step. Cancel has no action attached.
        /// </summary>
        private void ZoomIn()
        {
            ApplicationContext.Activity.CustomDialogBuilder().Show(new NotificationArgs
            {
                ImageResourceId = Resource.Drawable.fa_icon_zoom_in,
                MessageResourceId = Resource.String.property_map_action_bar_zoom_in_description,
                NegativeButtonText = "Cancel",
                PositiveButtonText = ApplicationContext.Activity.Resources.GetString(Resource.String.property_map_action_bar_zoom_in_button),
                PositiveAction = () =>
                {
                    // If the map is gone by the time the button is pressed, the confirmation does
                    // nothing.
                    if (bundle.Map != null)
                    {
                        bundle.MovementManager.ToZoom(12.15);
                        bundle.MapView.IsDrawingModeEnabled = true;

                        var markerManager = bundle.Plugin.MarkerManager;
                        markerManager.RemoveSearchAreaPolygon();

                        HideMenu(true);
                        HideOverlays();

                        messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Draw));
                    }
                }
            });
        }

        /// <summary>
        /// Clears the drawn polygon and turns drawing mode off. ShowOverlays then brings back the
        /// header, footer, open button and default compass. The property subclass plots the search
        /// area polygon before calling this.
        /// </summary>
        public virtual void DisableDraw()
        {
            bundle.Plugin.DrawManager.RemoveDrawingPolygon();
            bundle.MapView.IsDrawingModeEnabled = false;
            ShowOverlays();

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Default));
        }

        protected void AttachMapViewEvents()
        {
            // Sets the button icon from the saved map type first, so it is correct before any tap.
            UpdateMapViewButton();

            layoutView.FindViewById<TextView>(Resource.Id.mapActionsMap).Click += (sender, e) => ShowMapViewOptions();
            // Each map-type button saves and broadcasts the choice, then closes the options panel.
            layoutView.FindViewById<Button>(Resource.Id.mapActionsMapViewBasicButton).Click += (sender, e) =>
            {
                ChangeMapView(CommonEnums.MapType.Map);
                HideMapViewOptions();
            };
            layoutView.FindViewById<Button>(Resource.Id.mapActionsMapViewSatelliteButton).Click += (sender, e) =>
            {
                ChangeMapView(CommonEnums.MapType.Satellite);
                HideMapViewOptions();
            };
            layoutView.FindViewById<Button>(Resource.Id.mapActionsMapViewHybridButton).Click += (sender, e) =>
            {
                ChangeMapView(CommonEnums.MapType.Hybrid);
                HideMapViewOptions();
            };
            layoutView.FindViewById<Button>(Resource.Id.propertyMapViewCancelButton).Click += (sender, e) => HideMapViewOptions();
        }

        /// <summary>
        /// Opens the map type panel. The check icon is visible only next to the current
        /// MapDisplayMode. The other icons are Invisible rather than Gone, so they keep their space
        /// in each row.
        /// </summary>
        private void ShowMapViewOptions()
        {
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMapViewOptions).SetBackgroundResource(Theme.MapActionsBackgroundColorId);
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMapViewOptions).Visibility = ViewStates.Visible;
            layoutView.FindViewById<ImageView>(Resource.Id.mapActionsMapViewBasicMapIcon).Visibility = settings.MapDisplayMode == CommonEnums.MapType.Map ? ViewStates.Visible : ViewStates.Invisible;
            layoutView.FindViewById<ImageView>(Resource.Id.mapActionsMapViewHybridMapIcon).Visibility = settings.MapDisplayMode == CommonEnums.MapType.Hybrid ? ViewStates.Visible : ViewStates.Invisible;
            layoutView.FindViewById<ImageView>(Resource.Id.mapActionsMapViewSatelliteMapIcon).Visibility = settings.MapDisplayMode == CommonEnums.MapType.Satellite ? ViewStates.Visible : ViewStates.Invisible;
            HideOverlays();
            // The menu is hidden at once, not animated, and its open button is kept.
            HideMenu(false, false);

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.MapView));
        }

        /// <summary>
        /// Closes the map type panel and returns to the Default bar. It is also used by the Cancel
        /// button and after each map type choice.
        /// </summary>
        public void HideMapViewOptions()
        {
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMapViewOptions).Visibility = ViewStates.Gone;
            ShowOverlays();

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Default));
        }

        /// <summary>
        /// Saves the new map type in the client settings and refreshes the button icon. It does not
        /// change the map itself: the MapSettingsChangedMessage carries the settings to whoever
        /// applies them.
        /// </summary>
        private void ChangeMapView(CommonEnums.MapType mapType)
        {
            analytics.Event(new AnalyticsEvent
            {
                Action = "Map Actions Map View Updated",
                Attributes = new Dictionary<string, string>
                {
                    { "Type", bundle.Plugin is PropertyMapPlugin ? "Property" : "School"},
                    { "Map Type", mapType.ToString() }
                }
            }, true);

            settings.MapDisplayMode = mapType;
            settings.SaveClientSettings();

            UpdateMapViewButton();

            messageHub.PublishAsync(new MapSettingsChangedMessage(this, settings, true));
        }

        private void UpdateMapViewButton()
        {
            // Map gives the basic icon and Satellite gives the satellite icon. Hybrid, or any
            // other value, gives the hybrid icon.
            var icon = settings.MapDisplayMode == CommonEnums.MapType.Map ? Resource.Drawable.fa_icon_basic_map : settings.MapDisplayMode == CommonEnums.MapType.Satellite ? Resource.Drawable.fa_icon_satellite : Resource.Drawable.fa_icon_hybrid_map;
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsMap).SetCompoundDrawablesWithIntrinsicBounds(0, icon, 0, 0);
        }

        protected void AttachParcelsEvents()
        {
            var parcelsButton = layoutView.FindViewById<TextView>(Resource.Id.mapActionsParcels);
            // The icon shows the parcel setting as it was when the handlers were attached.
            // SaveParcelsSetting keeps it up to date after that.
            parcelsButton.SetCompoundDrawablesWithIntrinsicBounds(0, settings.SearchResultsShowParcelBoundaries ? Resource.Drawable.fa_icon_on : Resource.Drawable.fa_icon_off, 0, 0);
            parcelsButton.Click += (sender, e) =>
            {
                // This event is named "Parcels Enabled" but is logged on every tap, including taps
                // that turn parcels off.
                analytics.Event(new AnalyticsEvent
                {
                    Action = "Map Actions Parcels Enabled",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Type", bundle.Plugin is PropertyMapPlugin ? "Property" : "School"}
                    }
                }, true);

                HideMenu(false);

                SaveParcelsSetting(parcelsButton);
            };
        }

        /// <summary>
        /// Flips the parcel setting at once on the calling thread. It then saves locally and to the
        /// server on a background task, and finally updates the UI on the UI thread. If either save
        /// throws, the UI block is skipped. The flipped value then stays in memory while the button
        /// icon still shows the old state.
        /// </summary>
        private void SaveParcelsSetting(TextView parcelsButton)
        {
            var activity = ApplicationContext.Activity;

            settings.SearchResultsShowParcelBoundaries = !settings.SearchResultsShowParcelBoundaries;

            activity.WaitForTask(Task.Run(async () =>
            {
                settings.SaveClientSettings();
                // The value is sent as a quoted string. For example, when the setting is true,
                // $@"""{...}""" gives "True", double quotes included.
                await DataSdk.Users.SaveSettingAsync("SearchResultsShowParcelBoundaries", $@"""{settings.SearchResultsShowParcelBoundaries}""", AuthContext.PropertyMode);
                activity.RunOnUi(() =>
                {
                    activity.NotificationDialogBuilder().Notify(
                    Resource.Drawable.notification_user_icon,
                    settings.SearchResultsShowParcelBoundaries ? Resource.Drawable.checked_blue : Resource.Drawable.unchecked_blue,
                    $"Parcel Boundaries{System.Environment.NewLine}are now {(settings.SearchResultsShowParcelBoundaries ? "ON" : "OFF")}");
                    parcelsButton.SetCompoundDrawablesWithIntrinsicBounds(0, settings.SearchResultsShowParcelBoundaries ? Resource.Drawable.fa_icon_on : Resource.Drawable.fa_icon_off, 0, 0);
                    // Parcel boundaries need zoom 17 when turned on. From zoom 15 the map moves to
                    // 17. At zoom 18, or when parcels are turned off, it stays where it is.
                    if (settings.SearchResultsShowParcelBoundaries && bundle.Map.CameraPosition.Zoom < 17f)
                        bundle.MovementManager.ToZoom(17);

                    // Refreshes the parcel boundaries on the map from the setting that was just
                    // saved.
                    adapter.Bundle.ChangeStateManager.UpdateParcelBoundaries();
                });
            }).LogExceptions(), "Saving settings...", "Error saving settings");
        }

        protected void AttachDistanceEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsDistance).Click += (sender, e) =>
            {
                // The menu is hidden without animation before the distance screen opens.
                HideMenu(false, false);
                ShowDistanceOptions();
            };
        }

        /// <summary>
        /// Hook that does nothing in the base class. A subclass overrides it to call the overload
        /// with its search type and criteria id.
        /// </summary>
        protected virtual void ShowDistanceOptions()
        {
        }

        /// <summary>
        /// Builds the bundle for the distance fragment. The local variable named bundle hides the
        /// field, which is why the zoom is read through this.bundle. The instance id comes from the
        /// current fragment on phones and from the plugin on tablets. If isPropertySearch is true,
        /// the plugin must be a PropertyMapPlugin. A null SearchResponse leaves the criteria null.
        /// </summary>
        protected void ShowDistanceOptions(bool isPropertySearch, long searchCriteriaId)
        {
            var context = NavigationContext.Default();
            var bundle = new MapActionsDistanceFragmentBundle
            {
                IsPropertySearch = isPropertySearch,
                InstanceId = !ScreenHelper.IsTablet ? NavigationHelper.CurrentFragment.InstanceId : adapter.Bundle.Plugin.InstanceId,
                SearchCriteriaId = searchCriteriaId,
                PropertySearchCriteria = isPropertySearch ? (adapter.Bundle.Plugin as PropertyMapPlugin).Data.SearchResponse?.Criteria : null,
                Location = adapter.Center,
                Zoom = this.bundle.Map.CameraPosition.Zoom,
            };

            // Stored under the same key that ShowTravelTimeOptions uses, then navigation moves to
            // the distance fragment.
            context.Data.PutObject("zendenix:fragment_data", bundle);
            NavigationHelper.Redirect<MapActionsDistanceFragment>(context);
        }

        protected void AttachTravelTimeEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsTravelTime).Click += (sender, e) =>
            {
                HideMenu(false, false);
                ShowTravelTimeOptions();
            };
        }

        protected virtual void ShowTravelTimeOptions()
        {
        }

        /// <summary>
        /// Same as the distance overload, but it builds a travel-time bundle and redirects to the
        /// travel-time fragment.
        /// </summary>
        protected void ShowTravelTimeOptions(bool isPropertySearch, long searchCriteriaId)
        {
            var context = NavigationContext.Default();
            var bundle = new MapActionsTravelTimeFragmentBundle
            {
                IsPropertySearch = isPropertySearch,
                InstanceId = !ScreenHelper.IsTablet ? NavigationHelper.CurrentFragment.InstanceId : adapter.Bundle.Plugin.InstanceId,
                SearchCriteriaId = searchCriteriaId,
                PropertySearchCriteria = isPropertySearch ? (adapter.Bundle.Plugin as PropertyMapPlugin).Data.SearchResponse?.Criteria : null,
                Location = adapter.Center,
                Zoom = this.bundle.Map.CameraPosition.Zoom,
            };

            context.Data.PutObject("zendenix:fragment_data", bundle);
            NavigationHelper.Redirect<MapActionsTravelTimeFragment>(context);
        }

        /// <summary>
        /// Slides the menu in and switches to the menu's own compass. On tablets it also publishes
        /// a MapMovedMessage with the plugin's instance id and false.
        /// </summary>
        public virtual void ShowMenu()
        {
            AnimateMenu(true);
            UpdateNearbyCompassVisibility(false);

            if (ScreenHelper.IsTablet)
                messageHub.PublishAsync(new MapMovedMessage(this, bundle.Plugin.InstanceId, false));
        }

        /// <summary>
        /// Either slides the menu out or hides the menu container and the background overlay at
        /// once. The chained assignment sets both to Gone. It then hides the open button if asked
        /// and switches back to the bundle's default compass.
        /// </summary>
        public virtual void HideMenu(bool hideOpenButton, bool animate = true)
        {
            if (animate)
            {
                AnimateMenu(false);
            }
            else
            {
                layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMenuContainer).Visibility =
                layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsBackgroundOverlay).Visibility = ViewStates.Gone;
            }

            if (hideOpenButton)
                HideOpenButton();

            UpdateNearbyCompassVisibility(true);
        }

        /// <summary>
        /// Slides the view named by mapActionsMenu by changing its margins, and fades the
        /// background overlay behind it. Both run for 500 ms. The menu container is made visible
        /// before the slide in, and set to Gone only when the slide out finishes.
        /// </summary>
        private void AnimateMenu(bool show)
        {
            int duration = 500;
            var menu = layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMenuContainer);
            var overlay = layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsMenu);
            var container = layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsBackgroundOverlay);
            // The distance of the slide, in pixels for this device's density, rounded to an int.
            int px = Convert.ToInt32(ApplicationContext.Activity.Resources.GetDimension(Resource.Dimension.map_actions_invisible_menu_dp));
            var layoutParams = (RelativeLayout.LayoutParams)overlay.LayoutParameters;

            // The right and bottom margins are set to the animation's starting value before it
            // starts. With px = 300, showing starts at -300 and animates to 0, and hiding starts
            // at 0 and animates to -300.
            if (show)
                layoutParams.SetMargins(0, 0, -1 * px, -1 * px);
            else
                layoutParams.SetMargins(0, 0, 0, 0);

            overlay.LayoutParameters = layoutParams;

            if (show)
                menu.Visibility = ViewStates.Visible;

            MarginAnimation animation = new MarginAnimation(overlay, false, true, false, true, show ? px * -1 : 0, show ? 0 : px * -1);
            animation.Duration = duration;
            animation.AnimationEnd += (sender, e) =>
            {
                if (!show)
                    menu.Visibility = ViewStates.Gone;
            };
            overlay.StartAnimation(animation);

            // The overlay fades from 0 to 0.5 alpha when showing and from 0.5 to 0 when hiding. It
            // stays Visible after hiding but is clickable only while the menu is shown.
            container.Alpha = show ? 0.0f : 0.5f;
            container.Visibility = ViewStates.Visible;
            container.Clickable = show;
            container.Animate().Alpha(show ? 0.5f : 0f).SetDuration(duration);
        }

        /// <summary>
        /// When isDefault is true, the bundle's compass buttons are shown and the menu's are
        /// hidden; when false, the reverse. If the compass being hidden was in User orientation
        /// mode, ToggleMode is called once on each of the two managers.
        /// </summary>
        private void UpdateNearbyCompassVisibility(bool isDefault)
        {
            var compassToToggle = isDefault ? bundle.CompassManager : compassManager;
            var compassToToggleOff = isDefault ? compassManager : bundle.CompassManager;
            compassToToggleOff.UpdateButtonVisibility(false);
            compassToToggle.UpdateButtonVisibility(true);
            if (compassToToggleOff.OrientationMode == MapOrientationMode.User)
            {
                compassToToggleOff.ToggleMode();
                compassToToggle.ToggleMode();
            }
        }

        /// <summary>
        /// Restores the header and footer, the open button and the default compass. This is the
        /// common exit path when a mode or panel closes.
        /// </summary>
        protected void ShowOverlays()
        {
            bundle.Plugin.EventManager.Header.ShowOverlay(layoutView, false);
            bundle.Plugin.EventManager.Footer.ShowOverlay(layoutView, false);

            ShowOpenButton();

            UpdateNearbyCompassVisibility(true);
        }

        /// <summary>
        /// Hides only the header and footer overlays. Callers handle the open button and the
        /// compass through HideMenu.
        /// </summary>
        protected void HideOverlays()
        {
            bundle.Plugin.EventManager.Header.HideOverlay(layoutView, false);
            bundle.Plugin.EventManager.Footer.HideOverlay(layoutView, false);
        }

        public void ShowOpenButton()
        {
            layoutView.FindViewById<CachedImageView>(Resource.Id.mapActionsOpenButton).Visibility = ViewStates.Visible;
        }

        public void HideOpenButton()
        {
            layoutView.FindViewById<CachedImageView>(Resource.Id.mapActionsOpenButton).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The theme for the current property mode, looked up again on every access.
        /// </summary>
        protected ApplicationTheme Theme => ApplicationTheme.Get(AuthContext.PropertyMode);
    }

    /// <summary>
    /// Menu controller for property searches. Several members cast bundle.Plugin to
    /// PropertyMapPlugin with as and use the result directly, so this class expects that plugin
    /// type.
    /// </summary>
    public class PropertyMapActionsManager : MapActionsManagerBase
    {
        public PropertyMapActionsManager(MapAdapter adapter)
            : base(adapter)
        {
            
        }

        /// <summary>
        /// Call once after construction to wire every menu button. The last step reopens the menu
        /// if the plugin data says it was open, so the open state comes back when the view is
        /// attached again.
        /// </summary>
        public void AttachEvents(Action<PropertySearchResponseView> refresh)
        {
            AttachOpenCloseEvents();
            AttachCompassEvents();
            AttachSchoolsEvents();
            AttachParcelsEvents();
            AttachDrawEvents();
            AttachMapViewEvents();
            AttachTrafficEvents(); 
            AttachTravelTimeEvents();
            AttachDistanceEvents();
            AttachReloadEvents(refresh);

            if ((bundle.Plugin as PropertyMapPlugin).Data.ShowingMapActions)
                ShowMenu();
        }

        /// <summary>
        /// Reload hides the menu with animation and hides the redo-search button. It then reruns
        /// the plugin's original search, passing the refresh callback along.
        /// </summary>
        private void AttachReloadEvents(Action<PropertySearchResponseView> refresh)
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsRefresh).Click += (sender, e) =>
            {
                analytics.Event(new AnalyticsEvent
                {
                    Action = "Map Actions Reloaded",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Type", "Property" }
                    }
                }, true);

                HideMenu(false);

                bundle.ChangeStateManager.ToggleRedoSearchButtonVisibility(false);

                var plugin = bundle.Plugin as PropertyMapPlugin;
                plugin.QueryOriginalSearch(refresh);
            };
        }

        private void AttachTrafficEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsTraffic).Click += (sender, e) =>
            {
                var plugin = bundle.Plugin as PropertyMapPlugin;
                // The flag is stored in the plugin data before the mode is switched on.
                plugin.Data.TrafficCountsEnabled = true;
                ToggleTrafficCountsEnabled(true);
            };
        }

        /// <summary>
        /// Plots the search area polygon again, which EnableDraw removed, before the base class
        /// clears the drawing and restores the overlays.
        /// </summary>
        public override void DisableDraw()
        {
            var markerManager = bundle.Plugin.MarkerManager as PropertyMapMarkerManager;
            markerManager.PlotSearchAreaMapPolygon();

            base.DisableDraw();
        }

        private void AttachSchoolsEvents()
        {
            layoutView.FindViewById<TextView>(Resource.Id.mapActionsSchools).Click += (sender, e) =>
            {
                HideMenu(false, false);
                ShowSchoolOptions();
            };
            layoutView.FindViewById<Button>(Resource.Id.mapActionsSchoolSearchNearbyButton).Click += (sender, e) =>
            {
                // A nearby school search uses a fixed radius of 5 miles around the adapter's
                // center and includes elementary, middle and high schools.
                var radiusInMiles = 5;
                analytics.Event(new AnalyticsEvent
                {
                    Action = "Map Actions Schools Searched",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Search Type", "Nearby" }
                    }
                }, true);

                HideSchoolsOptions();

                var args = new SchoolSearchArgs()
                {
                    LayoutView = layoutView,
                    RadiusInMiles = radiusInMiles,
                    Location = adapter.Center,
                    IncludeElementarySchools = true,
                    IncludeMiddleSchools = true,
                    IncludeHighSchools = true,
                };
                SchoolSearchHelper.SearchNearby(args);
            };
            layoutView.FindViewById<Button>(Resource.Id.mapActionsSchoolSearchFullButton).Click += (sender, e) =>
            {
                analytics.Event(new AnalyticsEvent
                {
                    Action = "Map Actions Schools Searched",
                    Attributes = new Dictionary<string, string>
                    {
                        { "Search Type", "Full" }
                    }
                }, true);
                // A full school search closes the options panel and opens the advanced school
                // search screen instead of searching from here.
                HideSchoolsOptions();

                NavigationHelper.Redirect<SearchAdvancedSchoolFragment>();
            };
            layoutView.FindViewById<Button>(Resource.Id.mapActionsSchoolSearchCancelButton).Click += (sender, e) => HideSchoolsOptions();
        }

        /// <summary>
        /// Opens the school options panel with the themed background and hides the header and
        /// footer. The click handler has already hidden the menu.
        /// </summary>
        private void ShowSchoolOptions()
        {
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsSchoolSearchOptions).SetBackgroundResource(Theme.MapActionsBackgroundColorId);
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsSchoolSearchOptions).Visibility = ViewStates.Visible;

            HideOverlays();

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Schools));
        }

        /// <summary>
        /// Closes the school panel, restores the overlays and returns to the Default bar. Both
        /// school searches and Cancel use it.
        /// </summary>
        public void HideSchoolsOptions()
        {
            layoutView.FindViewById<ViewGroup>(Resource.Id.mapActionsSchoolSearchOptions).Visibility = ViewStates.Gone;
            ShowOverlays();

            messageHub.PublishAsync(new MapActionBarChangedMessage(this, UIEnums.PropertyMapActionBar.Default));
        }

        protected override void ShowDistanceOptions()
        {
            // Property searches pass the criteria id from the plugin's filter and sorting bundle,
            // and isPropertySearch true.
            long searchCriteriaId = (bundle.Plugin as PropertyMapPlugin).Data.FilterSortingBundle.SearchCriteriaId;
            ShowDistanceOptions(true, searchCriteriaId);
        }

        protected override void ShowTravelTimeOptions()
        {
            long searchCriteriaId = (bundle.Plugin as PropertyMapPlugin).Data.FilterSortingBundle.SearchCriteriaId;
            ShowTravelTimeOptions(true, searchCriteriaId);
        }

        /// <summary>
        /// Records in the plugin data that the menu is open, which AttachEvents reads to reopen it.
        /// </summary>
        public override void ShowMenu()
        {
            (bundle.Plugin as PropertyMapPlugin).Data.ShowingMapActions = true;
            base.ShowMenu();
        }

        /// <summary>
        /// Clears the open flag on every hide, including the hides done by the traffic, draw and
        /// parcel actions.
        /// </summary>
        public override void HideMenu(bool hideOpenButton, bool animate = true)
        {
            (bundle.Plugin as PropertyMapPlugin).Data.ShowingMapActions = false;
            base.HideMenu(hideOpenButton, animate);
        }
    }
}
