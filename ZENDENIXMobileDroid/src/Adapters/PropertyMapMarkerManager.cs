/*
 * Property version of the marker manager. Pins come from the search results, titled with each
 * address, and the area comes from the response's criteria. A missing response yields no pins and
 * no area.
 */
using System.Collections.Generic;
using System.Linq;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class PropertyMapMarkerManager : MapMarkerManagerBase
    {
        private readonly PropertyResultsFragmentBundle data;

        public PropertyMapMarkerManager(MapAdapterBundle bundle, PropertyResultsFragmentBundle data)
            : base(bundle, data)
        {
            this.data = data;
        }

        public void PlotSearchAreaMapPolygon()
        {
            var criteria = data.SearchResponse?.Criteria;
            if (criteria != null)
                PlotArea(criteria.Center, criteria.RadiusInMiles, criteria.Polygons);
        }

        protected override IEnumerable<(GeoPointModel Location, string Title)> GetMarkerPoints()
        {
            // Falls back to an empty list, so a missing response just clears the pins.
            return (data.SearchResponse?.Results ?? new List<PropertySearchDetailViewModel>()).Select(p => (p.Location, p.Address));
        }
    }
}
