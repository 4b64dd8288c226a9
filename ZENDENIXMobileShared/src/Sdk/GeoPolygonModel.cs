/*
 * A polygon as an ordered list of points, empty by default.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class GeoPolygonModel
    {
        public List<GeoPointModel> Points { get; set; } = new List<GeoPointModel>();
    }
}
