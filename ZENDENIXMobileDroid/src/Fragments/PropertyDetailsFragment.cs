/*
 * Shows one selected property in a details column: its address, a one-line summary, and a
 * homeowner facts view built once from the fragment's data bundle. The parent can call Show again
 * at any time to swap the property. Show stores the choice in the bundle, and Initialize passes
 * the bundle's property back to Show whenever the view is built.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The composite's details column: the selected property and its homeowner facts.
    /// </summary>
    public class PropertyDetailsFragment : DataFragmentBase<PropertyDetailsFragmentBundle>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            // The bundle is created before base.OnCreate runs, and Show writes into it later, so
            // it is never null here.
            data = new PropertyDetailsFragmentBundle();
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.property_details;
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            layoutView.FindViewById<FrameLayout>(Resource.Id.propertyDetailsFacts).AddView(new HomeownerFactsBuilder().Create(data));
            Show(data.Property);
        }

        public void Show(PropertySearchDetailViewModel property)
        {
            data.Property = property;
            layoutView.FindViewById<TextView>(Resource.Id.propertyDetailsAddress).Text = property == null ? GetString(Resource.String.property_details_none) : property.Address;
            // With no property the summary is empty. For example, City "Austin", Price 350000, 3
            // bedrooms, 2 bathrooms and 1800 square feet give "Austin · $350,000 · 3 bd · 2 ba ·
            // 1800 sq ft".
            layoutView.FindViewById<TextView>(Resource.Id.propertyDetailsSummary).Text = property == null ? "" : $"{property.City} · ${property.Price:N0} · {property.Bedrooms} bd · {property.Bathrooms} ba · {property.SquareFeet} sq ft";
            // The facts view is hidden completely when nothing is selected, rather than showing
            // stale facts.
            layoutView.FindViewById(Resource.Id.propertyDetailsFacts).Visibility = property == null ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
