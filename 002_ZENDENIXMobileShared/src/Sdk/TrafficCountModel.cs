namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class TrafficCountModel
    {
        public long TrafficCountId { get; set; }

        public string Street { get; set; }

        public int Count { get; set; }

        public int Year { get; set; }

        public GeoPointModel Location { get; set; }
    }
}
