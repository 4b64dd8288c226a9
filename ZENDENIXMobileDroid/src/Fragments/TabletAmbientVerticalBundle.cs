/*
 * Bundle for the ambient column: its ambient data, and whether auto refresh is on, which defaults
 * to true.
 */
using ZENDENIX.Mobile.Shared.AdvancedSearch;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class TabletAmbientVerticalBundle : FragmentBundle
    {
        public bool AutoRefreshEnabled { get; set; } = true;

        public AmbientData Ambient { get; set; }
    }
}
