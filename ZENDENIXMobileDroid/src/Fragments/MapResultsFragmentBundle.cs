namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// What a results map keeps across rebuilds: the search's saved state, whether the map
    /// actions menu is open and whether traffic counts are shown.
    /// </summary>
    public class MapResultsFragmentBundle : FragmentBundle
    {
        public SearchFilterSortingBundle FilterSortingBundle { get; set; } = new SearchFilterSortingBundle();

        public bool ShowingMapActions { get; set; }

        public bool TrafficCountsEnabled { get; set; }
    }
}
