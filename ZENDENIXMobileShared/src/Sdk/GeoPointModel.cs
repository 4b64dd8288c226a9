/*
 * A latitude and longitude pair, kept as decimals.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class GeoPointModel
    {
        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }
    }
}
