using System;
using System.Threading.Tasks;

using Android.OS;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The tablet's property results: ambient, map, list and details columns over one search.
    /// </summary>
    public abstract class TabletPropertyResultsCompositeFragment : CompositeFragment<TabletPropertyResultsBundle>
    {
        // Set before an ambient column transition, so that the map resize it causes is not taken for a user move.
        protected bool disableMapMovement;

        protected TabletPropertyResultsCompositeFragment()
        {
        }

        protected TabletPropertyResultsCompositeFragment(CompositionContext context) : base(context)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            data = new TabletPropertyResultsBundle();
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.tablet_property_results_composite;
        }

        protected SwipeScrollView ScrollView => layoutView.FindViewById<SwipeScrollView>(Resource.Id.compositeScrollView);

        protected override void OnColumnsResized()
        {
            disableMapMovement = false;
        }

        internal void OnMapMoved(TabletPropertyMapFragment mapFragment)
        {
            if (disableMapMovement)
            {
                return;
            }

            mapFragment.ShowRedoSearchButton();
            MessageHub.PublishAsync(new MapMovedMessage(this, InstanceId, false));
        }

        internal void SelectProperty(PropertySearchDetailViewModel property)
        {
            RunOnUi(() => FindFragmentByTag<PropertyDetailsFragment>()?.Show(property));
        }

        protected void ClearProperty(Action callback = null)
        {
            SelectProperty(null);
            callback?.Invoke();
        }

        protected PropertySearchCriteriaModel GetInitialSearchCriteria()
        {
            return data.SearchResponse?.Criteria;
        }

        /// <summary>
        /// Runs the search and shows the results: the list directly, the map through the message
        /// with this InstanceId. On the initial load the DataTask's Success stores them in the data;
        /// otherwise this does.
        /// </summary>
        protected async Task<PropertySearchResponseView> GetSearchTask(PropertySearchCriteriaModel criteria, PropertySearchContext context, bool initialLoad = false)
        {
            var response = await DataSdk.Maps.SearchPropertiesAsync(criteria, cts.Token);
            if (response == null)
            {
                TaskActionsDroid.ToastError("Error retrieving search results");
                return null;
            }

            if (!initialLoad)
            {
                data?.Update(response);
            }

            MessageHub.PublishAsync(new PropertySearchResponseMessage(this, InstanceId, response) { SearchContext = context });
            RunOnUi(() =>
            {
                FindFragmentByTag<TabletPropertyListFragment>()?.ShowResults(response);
                if (context.ClearSelection)
                {
                    ClearProperty();
                }
            });

            return response;
        }

        /// <summary>
        /// The label names the view shown; the button names the one it switches to. The map's
        /// header and footer read the view shown from the map's bundle.
        /// </summary>
        protected void UpdateMapListToggle(bool showingList, Android.App.ActionBar actionBar)
        {
            var map = GetString(Resource.String.tablet_map);
            var list = GetString(Resource.String.tablet_list);
            actionBar.CustomView.FindViewById<Android.Widget.TextView>(Resource.Id.textMapList).Text = showingList ? list : map;
            actionBar.CustomView.FindViewById<Android.Widget.Button>(Resource.Id.buttonMapListToggle).Text = showingList ? map : list;
            FindFragmentByTag<TabletPropertyMapFragment>().Data.SearchResultsView = showingList ? CompositeFragmentType.List : CompositeFragmentType.Map;
        }
    }
}
