/*
 * Runs a nearby school search behind a progress indicator, then opens the school map with the
 * results.
 */
using ZENDENIX.Mobile.Droid.Workflows;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    public static class SchoolSearchHelper
    {
        /// <summary>
        /// Searches schools around the location and opens the school results map with them.
        /// </summary>
        public static void SearchNearby(SchoolSearchArgs args)
        {
            var criteria = new SchoolSearchCriteriaModel
            {
                Center = args.Location,
                RadiusInMiles = args.RadiusInMiles,
                IncludeElementarySchools = args.IncludeElementarySchools,
                IncludeMiddleSchools = args.IncludeMiddleSchools,
                IncludeHighSchools = args.IncludeHighSchools
            };

            ProgressWorkflow.Run(() => DataSdk.Schools.SearchSchoolsAsync(criteria), "Searching schools...", "Error searching schools", response =>
            {
                // Falls back to the sent criteria when the response carries none, so
                // OriginalCriteria is never null here.
                var data = new SchoolResultsFragmentBundle { OriginalCriteria = response.Criteria ?? criteria, SearchResponse = new PagingSchoolSearchResponse(response) };
                data.FilterSortingBundle.SearchCriteriaId = data.OriginalCriteria.SearchCriteriaId;
                var context = NavigationContext.Default();
                // The key under which the bundle is handed to the fragment being opened.
                context.Data.PutObject("zendenix:fragment_data", data);
                NavigationHelper.Redirect<SchoolMapFragment>(context);
            });
        }
    }
}
