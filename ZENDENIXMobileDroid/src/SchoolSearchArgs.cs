/*
 * Input for a nearby school search: the center point, the radius in miles, which school levels to
 * include, and a layout view. SearchNearby copies all of these except the view into the criteria.
 */
using Android.Views;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    public class SchoolSearchArgs
    {
        public View LayoutView { get; set; }

        public int RadiusInMiles { get; set; }

        public GeoPointModel Location { get; set; }

        public bool IncludeElementarySchools { get; set; }

        public bool IncludeMiddleSchools { get; set; }

        public bool IncludeHighSchools { get; set; }
    }
}
