using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The state of a property-results screen: the response, an optional buyer-tour report
    /// configuration, and whether results show as a map or a list.
    /// </summary>
    public class PropertyResultsFragmentBundle : MapResultsFragmentBundle
    {
        public PropertySearchResponseView SearchResponse { get; set; }

        public ReportConfigModel ReportConfig { get; set; }

        public CompositeFragmentType SearchResultsView { get; set; }
    }
}
