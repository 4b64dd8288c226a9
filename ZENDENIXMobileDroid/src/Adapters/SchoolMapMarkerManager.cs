/*
 * School version of the marker manager. Pins come from the school results, titled with name and
 * level, and the area comes from the response's criteria. Unlike the property version, it reads
 * the response without a null check, so a response must be present.
 */
using System.Collections.Generic;
using System.Linq;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class SchoolMapMarkerManager : MapMarkerManagerBase
    {
        private readonly SchoolResultsFragmentBundle data;

        public SchoolMapMarkerManager(MapAdapterBundle bundle, SchoolResultsFragmentBundle data)
            : base(bundle, data)
        {
            this.data = data;
        }

        public void PlotSearchAreaMapPolygon()
        {
            var criteria = data.SearchResponse.Criteria;
            if (criteria != null)
                PlotArea(criteria.Center, criteria.RadiusInMiles, criteria.Polygons);
        }

        protected override IEnumerable<(GeoPointModel Location, string Title)> GetMarkerPoints()
        {
            // A school named Oak at level High is titled "Oak (High)".
            return data.SearchResponse.Results.Select(s => (s.Location, $"{s.Name} ({s.Level})"));
        }
    }
}
