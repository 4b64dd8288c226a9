/*
 * Lists property search results by address inside the tablet results composite and loads further
 * pages as the user scrolls. Results arrive either through ShowResults or through
 * PropertySearchResponseMessages for the composite's InstanceId. Either way, the results object is
 * replaced and the list is rebound. Scrolling to the last item starts LoadNextPage, which requests
 * the following page with a copy of the criteria and appends it only if no new search replaced the
 * results meanwhile. Tapping an item passes the matching result to the composite's SelectProperty.
 */
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using Android.Widget;

using Newtonsoft.Json;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The composite's results as a list; reaching its end loads the next page.
    /// </summary>
    public class TabletPropertyListFragment : FragmentBase
    {
        /// <summary>
        /// Starts as an empty, unloaded object, so Initialize binds only once real results have
        /// arrived.
        /// </summary>
        PagingPropertySearchResponseView results = new PagingPropertySearchResponseView();
        ListView listView;
        /// <summary>
        /// The results object a page request is running for. While a load is in flight it equals
        /// results, which stops the scroll handler from starting a second load.
        /// </summary>
        PagingPropertySearchResponseView loadingPage;

        TabletPropertyResultsCompositeFragment Composite => ParentFragment as TabletPropertyResultsCompositeFragment;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.tablet_property_list;
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            listView = layoutView.FindViewById<ListView>(Resource.Id.propertyList);
            // The adapter lists results.Results in the same order, so the clicked position indexes
            // straight into it.
            listView.ItemClick += (sender, e) => Composite?.SelectProperty(results.Results[e.Position]);
            listView.Scroll += (sender, e) =>
            {
                // True once the last item is visible. For example, first visible item 40 with 10
                // visible out of 50 gives 50 >= 50. The check for a non-empty list keeps an empty
                // list from triggering. Every scroll event at the end fires this, and
                // LoadNextPage's guard drops the repeats.
                if (e.TotalItemCount > 0 && e.FirstVisibleItem + e.VisibleItemCount >= e.TotalItemCount)
                {
                    TaskActionsDroid.LogExceptions(LoadNextPage());
                }
            };

            if (results.IsLoaded)
            {
                Bind();
            }
        }

        public override void SubscribeToMessages()
        {
            base.SubscribeToMessages();

            // Searches the map runs itself (distance, travel time, redo) reach the list this way.
            Subscriptions.Add<PropertySearchResponseMessage>(m =>
            {
                // Skips messages the composite sent itself, messages for another composite's
                // search, and paged results. Only fresh searches replace the list.
                if (Composite != null && m.Sender != Composite && m.CorrelationId == Composite.InstanceId && !m.SearchContext.PagedResults)
                {
                    RunOnUi(() => ShowResults(m.Content));
                }
            });
        }

        public void ShowResults(PropertySearchResponseView response)
        {
            // A new wrapper object is what lets an in-flight LoadNextPage notice that it was
            // superseded.
            results = new PagingPropertySearchResponseView(response);
            Bind();
        }

        async Task LoadNextPage()
        {
            // Returns when a page for these results is already loading, nothing is loaded yet, or
            // the server reported no further pages.
            if (loadingPage == results || !results.IsLoaded || !results.HasMoreResults)
            {
                return;
            }

            var current = loadingPage = results;
            // Round-tripping through JSON makes a separate copy, so raising PageNumber leaves the
            // criteria stored with the results unchanged. For example, after page 2 this requests
            // page 3.
            var criteria = JsonConvert.DeserializeObject<PropertySearchCriteriaModel>(JsonConvert.SerializeObject(current.Criteria));
            criteria.PageNumber = current.PageNumber + 1;

            var page = await DataSdk.Maps.SearchPropertiesAsync(criteria, cts.Token);

            // A new search replaced the results while the page loaded.
            if (current != results)
            {
                // loadingPage still points at the old results, which no longer equal results, so
                // it does not block loads for the new search.
                return;
            }

            loadingPage = null;
            // NextPageLoaded is called even with a null page. Only a non-null page rebinds the
            // list, on the UI thread.
            current.NextPageLoaded(page);
            if (page != null)
            {
                RunOnUi(Bind);
            }
        }

        void Bind()
        {
            // Builds a whole new adapter of addresses each time, so the list is replaced rather
            // than appended to.
            listView.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, results.Results.Select(p => p.Address).ToList());
        }
    }
}
