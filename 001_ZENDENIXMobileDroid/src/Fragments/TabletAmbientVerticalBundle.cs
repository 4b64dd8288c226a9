namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class TabletAmbientVerticalBundle : FragmentBundle
    {
        public bool AutoRefreshEnabled { get; set; } = true;
    }
}
