/*
 * A property search result set that grows page by page. It keeps the criteria, the results loaded
 * so far and the server's total, and NextPageLoaded appends each later page. HasMoreResults
 * compares the loaded count with TotalCount to tell whether another page remains.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class PropertySearchResponseView : IPagedSearchResults
    {
        public PropertySearchResponseView()
        {
        }

        public PropertySearchResponseView(PropertySearchCriteriaModel criteria, PropertySearchResponseView response)
        {
            this.Criteria = criteria;
            // Copies the results into a new list, so appending later pages never changes the
            // response's own list. A null response gives empty results, page 1 and page size 0.
            this.Results = new List<PropertySearchDetailViewModel>(response?.Results ?? new List<PropertySearchDetailViewModel>());
            this.TotalCount = response?.TotalCount ?? 0;
            this.PageNumber = response?.PageNumber ?? 1;
            this.PageSize = response?.PageSize ?? 0;
        }

        public PropertySearchCriteriaModel Criteria { get; set; }

        public List<PropertySearchDetailViewModel> Results { get; set; } = new List<PropertySearchDetailViewModel>();

        public int TotalCount { get; set; }

        public int PageNumber { get; set; } = 1;

        public int PageSize { get; set; }

        public bool HasMoreResults => Results.Count < TotalCount;

        // Appends the next page (nothing when it failed to load).
        public virtual void NextPageLoaded(IPagedSearchResults response)
        {
            if (response is PropertySearchResponseView page)
            {
                Results.AddRange(page.Results);
                PageNumber = page.PageNumber;
                TotalCount = page.TotalCount;
            }
        }
    }
}
