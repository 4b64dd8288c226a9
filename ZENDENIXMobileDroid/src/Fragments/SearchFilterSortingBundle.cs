/*
 * Filter and sorting state: the id of the search criteria, whether that search is saved, and a
 * user display name.
 */
namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class SearchFilterSortingBundle
    {
        public long SearchCriteriaId { get; set; }

        public bool IsSaved { get; set; }

        public string UserDisplayName { get; set; }
    }
}
