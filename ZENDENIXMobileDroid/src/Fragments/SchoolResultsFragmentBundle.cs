/*
 * Data for the school map: the criteria the search ran with, and its first results wrapped as a
 * paging response.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class SchoolResultsFragmentBundle : MapResultsFragmentBundle
    {
        public SchoolSearchCriteriaModel OriginalCriteria { get; set; }

        public PagingSchoolSearchResponse SearchResponse { get; set; }
    }
}
