using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    // Polygons set: search inside them; otherwise inside RadiusInMiles of Center. No level chosen: all levels.
    public class SchoolSearchCriteriaModel
    {
        public long SearchCriteriaId { get; set; }

        public GeoPointModel Center { get; set; }

        public decimal RadiusInMiles { get; set; }

        public List<GeoPolygonModel> Polygons { get; set; }

        public bool IncludeElementarySchools { get; set; }

        public bool IncludeMiddleSchools { get; set; }

        public bool IncludeHighSchools { get; set; }
    }
}
