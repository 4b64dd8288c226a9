/*
 * Groups a header manager and a footer manager for a map layout and drives them together.
 * UpdateOverlayVisibility shows or hides both without animation. SelectTrafficCount writes a count
 * into the details line and shows it. DeselectTrafficCount either keeps the line open with the
 * select prompt or hides it.
 */
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// The map's header and footer overlays, and the traffic-count details line.
    /// </summary>
    public class MapEventManagerBase
    {
        public MapEventManagerBase(MapHeaderEventManagerBase header, MapFooterEventManagerBase footer)
        {
            Header = header;
            Footer = footer;
        }

        public MapHeaderEventManagerBase Header { get; }

        public MapFooterEventManagerBase Footer { get; }

        public void UpdateOverlayVisibility(View layoutView, bool visible)
        {
            if (visible)
            {
                Header.ShowOverlay(layoutView, false);
                Footer.ShowOverlay(layoutView, false);
            }
            else
            {
                Header.HideOverlay(layoutView, false);
                Footer.HideOverlay(layoutView, false);
            }
        }

        /// <summary>
        /// With no count, the details line opens with a prompt to pick one.
        /// </summary>
        public void SelectTrafficCount(View layoutView, TrafficCountModel count)
        {
            var details = layoutView.FindViewById<TextView>(Resource.Id.mapTrafficCountDetails);
            // The N0 format groups thousands with no decimals, so a Count of 12500 shows as 12,500
            // under an en-US culture.
            details.Text = count == null ? "Select a traffic count" : $"{count.Street}: {count.Count:N0} vehicles a day ({count.Year})";
            details.Visibility = ViewStates.Visible;
        }

        public void DeselectTrafficCount(View layoutView, bool animate, bool keepOpen)
        {
            // Keeping the line open reuses SelectTrafficCount with null, which shows the prompt.
            if (keepOpen)
                SelectTrafficCount(layoutView, null);
            else
                layoutView.FindViewById<TextView>(Resource.Id.mapTrafficCountDetails).Visibility = ViewStates.Gone;
        }
    }
}
