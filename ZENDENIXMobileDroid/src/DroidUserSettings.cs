/*
 * Adds the map display mode and parcel-boundary flag to user settings; defaults hold only with the
 * plain map type and boundaries off.
 */
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
    public class DroidUserSettings : UserSettings
    {
        public CommonEnums.MapType MapDisplayMode { get; set; }

        public bool SearchResultsShowParcelBoundaries { get; set; }

        public override bool HasDefaultValues()
        {
            return base.HasDefaultValues() && MapDisplayMode == CommonEnums.MapType.Map && !SearchResultsShowParcelBoundaries;
        }
    }
}
