/*
 * A traffic count on a street in a given year, with its location.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class TrafficCountModel
    {
        public string Street { get; set; }

        public int Count { get; set; }

        public int Year { get; set; }

        public GeoPointModel Location { get; set; }
    }
}
