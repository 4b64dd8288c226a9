/*
 * Request body for the ambient call, built by AmbientUtilities from its arguments.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class AmbientRequestModel
    {
        public PropertyMode PropertyMode { get; set; }

        public GeoPointModel Location { get; set; }

        public decimal RadiusInMiles { get; set; }
    }
}
