/*
 * School search results together with their criteria. The two-argument constructor keeps the given
 * criteria and copies the response's results into a new list. A null response gives empty results
 * and a total of zero.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SchoolSearchResponseView
    {
        public SchoolSearchResponseView()
        {
        }

        public SchoolSearchResponseView(SchoolSearchCriteriaModel criteria, SchoolSearchResponseView response)
        {
            this.Criteria = criteria;
            this.Results = new List<SchoolModel>(response?.Results ?? new List<SchoolModel>());
            this.TotalCount = response?.TotalCount ?? 0;
        }

        public SchoolSearchCriteriaModel Criteria { get; set; }

        public List<SchoolModel> Results { get; set; } = new List<SchoolModel>();

        public int TotalCount { get; set; }
    }
}
