/*
 * A school's name, level and map location.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SchoolModel
    {
        public string Name { get; set; }

        public string Level { get; set; }

        public GeoPointModel Location { get; set; }
    }
}
