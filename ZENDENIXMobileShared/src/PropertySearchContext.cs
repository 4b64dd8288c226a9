namespace ZENDENIX.Mobile.Shared
{
    // How a search result is to be shown.
    public class PropertySearchContext
    {
        public bool ClearSelection { get; set; } = true;

        public bool IncludeSearchArea { get; set; }

        public bool ShowSearchAreaPolygon { get; set; }

        // Append to the shown results rather than replace them.
        public bool PagedResults { get; set; }
    }
}
