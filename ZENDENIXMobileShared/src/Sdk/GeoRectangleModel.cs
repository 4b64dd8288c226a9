/*
 * A rectangle given by its north-east and south-west corner points.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class GeoRectangleModel
    {
        public GeoPointModel NorthEast { get; set; }

        public GeoPointModel SouthWest { get; set; }
    }
}
