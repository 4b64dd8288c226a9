/*
 * Criteria for one property search in Agent or Web mode, with paging that starts at page 1 with 25
 * results per page unless set.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    // Polygons set: search inside them; otherwise inside RadiusInMiles of Center.
    public class PropertySearchCriteriaModel
    {
        public long SearchCriteriaId { get; set; }

        public PropertyMode PropertyMode { get; set; }

        public GeoPointModel Center { get; set; }

        public decimal RadiusInMiles { get; set; }

        public List<GeoPolygonModel> Polygons { get; set; }

        public string SortBy { get; set; }

        public int PageNumber { get; set; } = 1;

        public int PageSize { get; set; } = 25;
    }
}
