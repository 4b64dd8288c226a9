/*
 * Tracks one map's orientation mode and the two buttons that switch it. ToggleMode flips between
 * north and user mode and enables the my-location layer only in user mode. On returning to north
 * it keeps target, zoom and tilt but sets bearing to 0. It then redraws the buttons using the last
 * visibility passed to UpdateButtonVisibility and reports the new mode to the callback. With
 * attachEvents false, the owner must call ToggleMode itself.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// A compass button pair: "compass near" turns on user orientation (the map follows the
    /// user), "reset north" turns the map back to north-up. Only the button for the other mode is
    /// shown, and only while this pair is visible.
    /// </summary>
    public class MapCompassManager
    {
        private readonly View layoutView;
        private readonly MapAdapterBundle bundle;
        private readonly Action<MapOrientationMode> modeChanged;
        private readonly int compassNearButtonId;
        private readonly int resetNorthButtonId;
        /// <summary>
        /// Remembered so that ToggleMode can redraw the buttons without being told the visibility
        /// again.
        /// </summary>
        private bool visible = true;

        public MapCompassManager(View layoutView, MapAdapterBundle bundle, Action<MapOrientationMode> modeChanged, bool attachEvents, int compassNearButtonId, int resetNorthButtonId)
        {
            this.layoutView = layoutView;
            this.bundle = bundle;
            this.modeChanged = modeChanged;
            this.compassNearButtonId = compassNearButtonId;
            this.resetNorthButtonId = resetNorthButtonId;

            if (attachEvents)
            {
                layoutView.FindViewById<ImageButton>(compassNearButtonId).Click += (sender, e) => ToggleMode();
                layoutView.FindViewById<ImageButton>(resetNorthButtonId).Click += (sender, e) => ToggleMode();
            }
        }

        public MapOrientationMode OrientationMode { get; private set; }

        public void ToggleMode()
        {
            OrientationMode = OrientationMode == MapOrientationMode.North ? MapOrientationMode.User : MapOrientationMode.North;
            bool user = OrientationMode == MapOrientationMode.User;
            bundle.Map.MyLocationEnabled = user;
            if (!user)
            {
                var camera = bundle.Map.CameraPosition;
                // Bearing 0 turns the map to north-up without animation.
                bundle.Map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(camera.Target, camera.Zoom, camera.Tilt, 0)));
            }

            UpdateButtonVisibility(visible);
            modeChanged?.Invoke(OrientationMode);
        }

        public void UpdateButtonVisibility(bool visible)
        {
            this.visible = visible;
            // While visible, exactly one button shows: compass near in north mode, reset north in
            // user mode; none shows when hidden.
            layoutView.FindViewById<ImageButton>(compassNearButtonId).Visibility = visible && OrientationMode == MapOrientationMode.North ? ViewStates.Visible : ViewStates.Gone;
            layoutView.FindViewById<ImageButton>(resetNorthButtonId).Visibility = visible && OrientationMode == MapOrientationMode.User ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
