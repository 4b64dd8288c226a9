/*
 * State of the tablet property results screen: the current location with a flag for real moves,
 * the ambient column display mode, and the latest search response.
 */
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class TabletPropertyResultsBundle : FragmentBundle
    {
        GeoPointModel currentLocation;

        /// <summary>
        /// Moving it marks the location changed until ChangedLocation is cleared after the ambient data load.
        /// </summary>
        public GeoPointModel CurrentLocation
        {
            get => currentLocation;
            set
            {
                // Only a real move between two known points sets the flag. The first fix, a null
                // value, or a point GeoUtilities treats as close leave the flag as it was. Nothing
                // in this setter resets it to false.
                if (value != null && currentLocation != null && !GeoUtilities.IsCloseTo(value, currentLocation))
                {
                    ChangedLocation = true;
                }

                currentLocation = value;
            }
        }

        public bool ChangedLocation { get; set; }

        public AmbientColumnDisplayMode AmbientColumnDisplay { get; set; }

        public PropertySearchResponseView SearchResponse { get; set; }

        public void Update(PropertySearchResponseView response)
        {
            SearchResponse = response;
        }
    }
}
