/*
 * A list of polygons, empty by default.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class MapToolPolygonViewModel
    {
        public List<GeoPolygonModel> Polygons { get; set; } = new List<GeoPolygonModel>();
    }
}
