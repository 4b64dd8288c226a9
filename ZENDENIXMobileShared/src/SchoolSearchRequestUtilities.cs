using System.Collections.Generic;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    // A school search for a known search (its id), at every level, in a new place.
    public static class SchoolSearchRequestUtilities
    {
        public static SchoolSearchCriteriaModel ForKnownSearch(GeoPointModel center, long searchCriteriaId, int radiusInMiles)
        {
            return new SchoolSearchCriteriaModel { SearchCriteriaId = searchCriteriaId, Center = center, RadiusInMiles = radiusInMiles };
        }

        public static SchoolSearchCriteriaModel ForKnownSearch(List<GeoPolygonModel> polygons, long searchCriteriaId)
        {
            return new SchoolSearchCriteriaModel { SearchCriteriaId = searchCriteriaId, Polygons = polygons };
        }
    }
}
