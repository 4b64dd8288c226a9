/*
 * One property in the search results: id, address, city, location, and nullable price, bedroom,
 * bathroom and square-footage figures.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class PropertySearchDetailViewModel
    {
        public long PropertyId { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public GeoPointModel Location { get; set; }

        public decimal? Price { get; set; }

        public int? Bedrooms { get; set; }

        public decimal? Bathrooms { get; set; }

        public int? SquareFeet { get; set; }
    }
}
