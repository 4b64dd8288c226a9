/*
 * Fills the tablet home's ambient column from AmbientData: the data bundle holds the last value
 * shown, and Show writes it into the summary, property and school views. New values arrive through
 * AmbientDataChangedMessage and are drawn on the UI thread. Initialize draws the stored value
 * again when the view is rebuilt. RefreshNoLocationMessage shows the no-location message, and both
 * ResetDefaults and the next Show hide it.
 */
using System.Linq;

using Android.OS;
using Android.Views;
using Android.Widget;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.AdvancedSearch;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The tablet home's ambient column: what is around the device's location.
    /// </summary>
    public class TabletAmbientVerticalFragment : DataFragmentBase<TabletAmbientVerticalBundle>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            data = new TabletAmbientVerticalBundle();
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.tablet_ambient_vertical;
        }

        // A view made again (back from another screen) shows the last data at once.
        protected override void Initialize(Bundle savedInstanceState)
        {
            Show(data.Ambient);
        }

        public override void SubscribeToMessages()
        {
            base.SubscribeToMessages();

            // The message can arrive off the UI thread, so the views are only touched inside
            // RunOnUi.
            Subscriptions.Add<AmbientDataChangedMessage>(m => RunOnUi(() => Show(m.Content)));
        }

        void Show(AmbientData ambient)
        {
            // A null value leaves both the views and the stored Ambient as they were.
            if (ambient == null)
            {
                return;
            }

            // Storing the value first is what lets Initialize redraw it later.
            data.Ambient = ambient;
            layoutView.FindViewById(Resource.Id.ambientNoLocation).Visibility = ViewStates.Gone;
            // For example, 1 property, radius 2 and average 350000 give "1 property within 2 mi ·
            // average $350,000" (digit grouping follows the current culture). A null average drops
            // the whole average part.
            layoutView.FindViewById<TextView>(Resource.Id.ambientSummary).Text = $"{ambient.PropertyCount} {(ambient.PropertyCount == 1 ? "property" : "properties")} within {ambient.RadiusInMiles} mi{(ambient.AveragePrice == null ? "" : $" · average ${ambient.AveragePrice:N0}")}";
            layoutView.FindViewById<TextView>(Resource.Id.ambientProperties).Text = string.Join("\n", ambient.Properties.Select(p => p.Address));
            layoutView.FindViewById<TextView>(Resource.Id.ambientSchools).Text = string.Join("\n", ambient.Schools.Select(s => s.Name));
        }

        /// <summary>
        /// Back to the column's first state after a new search: the no-location message goes.
        /// </summary>
        public void ResetDefaults()
        {
            RunOnUi(() => layoutView.FindViewById(Resource.Id.ambientNoLocation).Visibility = ViewStates.Gone);
        }

        public void RefreshNoLocationMessage()
        {
            RunOnUi(() => layoutView.FindViewById(Resource.Id.ambientNoLocation).Visibility = ViewStates.Visible);
        }
    }
}
