using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public static class PropertySearchCriteriaUtilities
    {
        // Continues the criteria from a loaded page (nothing when the page failed to load).
        public static void UpdateFromSearchResponse(PropertySearchCriteriaModel criteria, PropertySearchResponseView response)
        {
            if (criteria == null || response == null)
            {
                return;
            }
            criteria.PageNumber = response.PageNumber;
            if (response.Criteria != null && response.Criteria.SearchCriteriaId != 0)
            {
                criteria.SearchCriteriaId = response.Criteria.SearchCriteriaId;
            }
        }
    }
}
