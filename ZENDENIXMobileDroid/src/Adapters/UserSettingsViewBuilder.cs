/*
 * Edits map type, parcel boundaries and search radius for the current property mode. Populate
 * loads the stored values into pending fields once, wires each new view's controls, and then
 * pushes the pending values into the controls. Save writes only changed values locally, sends each
 * one through DataSdk.Users in the background, and announces the new settings with a flag for a
 * changed map type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.CommonEnums;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "User Settings": map type, parcel boundaries and search radius. The edited values stay
    /// pending (also across rebuilt views) until Save.
    /// </summary>
    public class UserSettingsViewBuilder
    {
        /// <summary>
        /// The radius runs from 1 to this many miles. The seek bar holds 0 to 24 and adds one.
        /// </summary>
        public const int MAX_SEARCH_RADIUS = 25;

        private View view;
        /// <summary>
        /// Set on the first Populate, which alone reads the stored settings and hooks the mode
        /// switch.
        /// </summary>
        private bool loaded;
        private MapType pendingMapType;
        private bool pendingParcelBoundaries;
        private int pendingSearchRadius;

        private static DroidUserSettings Settings => (DroidUserSettings)AuthContext.Settings;

        public View Create(bool inDetailsPane)
        {
            return ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_user_settings, null);
        }

        public void Populate(View view)
        {
            if (!loaded)
            {
                loaded = true;
                pendingMapType = Settings.MapDisplayMode;
                pendingParcelBoundaries = Settings.SearchResultsShowParcelBoundaries;
                pendingSearchRadius = Settings.SearchRadiusInMiles;
                // Hooked only once, because the switch belongs to the activity rather than to a
                // rebuilt view.
                ModeSwitch.CheckedChange += (sender, e) => Refresh();
            }

            var mapType = view.FindViewById<NumberPicker>(Resource.Id.userSettingsMapType);
            var parcelBoundaries = view.FindViewById<CheckBox>(Resource.Id.userSettingsParcelBoundaries);
            var searchRadius = view.FindViewById<SeekBar>(Resource.Id.userSettingsSearchRadius);
            // Wiring happens only for a view not seen before, so repeated Populate calls on the
            // same view add no duplicate handlers.
            if (this.view != view)
            {
                this.view = view;
                mapType.MinValue = 0;
                mapType.MaxValue = 2;
                // The picker index is cast straight to MapType, so the label order has to follow
                // MapType's numbering.
                mapType.SetDisplayedValues(new[] { "Map", "Satellite", "Hybrid" });
                searchRadius.Max = MAX_SEARCH_RADIUS - 1;
                mapType.ValueChanged += (sender, e) => pendingMapType = (MapType)e.NewVal;
                parcelBoundaries.CheckedChange += (sender, e) => pendingParcelBoundaries = e.IsChecked;
                searchRadius.ProgressChanged += (sender, e) =>
                {
                    // Progress 0 becomes 1 mile, and progress 24 becomes 25.
                    pendingSearchRadius = e.Progress + 1;
                    ShowRadius();
                };
            }

            mapType.Value = (int)pendingMapType;
            parcelBoundaries.Checked = pendingParcelBoundaries;
            // Example: a pending radius of 10 sets progress 9.
            searchRadius.Progress = pendingSearchRadius - 1;
            ShowRadius();
            Refresh();
        }

        /// <summary>
        /// False before the first Populate, since the pending values are not loaded until then.
        /// </summary>
        public bool IsDirty => loaded
            && (pendingMapType != Settings.MapDisplayMode
                || pendingParcelBoundaries != Settings.SearchResultsShowParcelBoundaries
                || pendingSearchRadius != Settings.SearchRadiusInMiles);

        public void Save()
        {
            var settings = Settings;
            var changed = new Dictionary<string, string>();
            if (pendingMapType != settings.MapDisplayMode)
            {
                settings.MapDisplayMode = pendingMapType;
                // The verbatim string wraps each value in double quotes, so a radius of 10 is sent
                // as "10" including the quotes.
                changed.Add(nameof(settings.MapDisplayMode), $@"""{settings.MapDisplayMode}""");
            }
            if (pendingParcelBoundaries != settings.SearchResultsShowParcelBoundaries)
            {
                settings.SearchResultsShowParcelBoundaries = pendingParcelBoundaries;
                changed.Add(nameof(settings.SearchResultsShowParcelBoundaries), $@"""{settings.SearchResultsShowParcelBoundaries}""");
            }
            if (pendingSearchRadius != settings.SearchRadiusInMiles)
            {
                settings.SearchRadiusInMiles = pendingSearchRadius;
                changed.Add(nameof(settings.SearchRadiusInMiles), $@"""{settings.SearchRadiusInMiles}""");
            }

            // Local settings are saved before the remote calls start. The remote calls run one at
            // a time in the background, and their task is handed to LogExceptions.
            settings.SaveClientSettings();
            // The mode is captured now, so the background saves use the mode that was current when
            // Save ran.
            var mode = AuthContext.PropertyMode;
            TaskActionsDroid.LogExceptions(Task.Run(async () =>
            {
                foreach (var setting in changed)
                {
                    await DataSdk.Users.SaveSettingAsync(setting.Key, setting.Value, mode);
                }
            }));
            // Published even when nothing changed. The flag tells listeners whether the map type
            // changed.
            ServiceLocator.Get<ITinyMessengerHub>().PublishAsync(new MapSettingsChangedMessage(this, settings, changed.ContainsKey(nameof(settings.MapDisplayMode))));
        }

        /// <summary>
        /// Shows which property mode the settings are saved for: the one picked with the header
        /// switch (checked means web), which is saved before them.
        /// </summary>
        public void Refresh()
        {
            if (view != null)
            {
                view.FindViewById<TextView>(Resource.Id.userSettingsMode).Text = $"Settings for {(ModeSwitch.Checked ? PropertyMode.Web : PropertyMode.Agent)} mode";
            }
        }

        private static CustomToggleSwitch ModeSwitch => ApplicationContext.Activity.FindViewById<CustomToggleSwitch>(Resource.Id.PropertyTypeToggle);

        private void ShowRadius()
        {
            // Needs view to be set; Populate sets it before calling this.
            view.FindViewById<TextView>(Resource.Id.userSettingsSearchRadiusText).Text = $"Search radius: {pendingSearchRadius} mi";
        }
    }
}
