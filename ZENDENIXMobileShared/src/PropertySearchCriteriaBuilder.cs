/*
 * Both public builders start from Build, which sets PropertyMode from AuthContext and copies
 * SortBy and PageSize from the base criteria, then each sets its own kind of area.
 */
using System.Collections.Generic;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    // New search criteria for a place: sort (and, with keepSearchCriteriaId, the search's id) come
    // from the base criteria; any earlier location or area is replaced; paging starts over.
    public static class PropertySearchCriteriaBuilder
    {
        public static PropertySearchCriteriaModel BuildForSearchByRadius(GeoPointModel center, PropertySearchCriteriaModel baseCriteria = null, int radiusInMiles = 0, bool keepSearchCriteriaId = false)
        {
            var criteria = Build(baseCriteria, keepSearchCriteriaId);
            criteria.Center = center;
            // A radius of 0 or less falls back to the user's setting, then the default: with
            // radiusInMiles 0 and SearchRadiusInMiles 5 the criteria get 5; with no Settings
            // loaded, DefaultSearchRadiusInMiles.
            criteria.RadiusInMiles = radiusInMiles > 0 ? radiusInMiles : (AuthContext.Settings?.SearchRadiusInMiles ?? UserSettings.DefaultSearchRadiusInMiles);
            return criteria;
        }

        public static PropertySearchCriteriaModel BuildForSearchBySearchArea(List<GeoPolygonModel> polygons, PropertySearchCriteriaModel baseCriteria, bool keepSearchCriteriaId)
        {
            var criteria = Build(baseCriteria, keepSearchCriteriaId);
            criteria.Polygons = polygons;
            return criteria;
        }

        static PropertySearchCriteriaModel Build(PropertySearchCriteriaModel baseCriteria, bool keepSearchCriteriaId)
        {
            var criteria = new PropertySearchCriteriaModel { PropertyMode = AuthContext.PropertyMode };
            if (baseCriteria != null)
            {
                criteria.SortBy = baseCriteria.SortBy;
                criteria.PageSize = baseCriteria.PageSize;
                // Without keepSearchCriteriaId the id becomes 0, so the criteria no longer carry
                // the base search's id.
                criteria.SearchCriteriaId = keepSearchCriteriaId ? baseCriteria.SearchCriteriaId : 0;
            }
            return criteria;
        }
    }
}
