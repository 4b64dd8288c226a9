/*
 * Pairs a composite fragment type with the frame layout that a column hosts.
 */
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class EmbeddedCompositeFragment
    {
        public CompositeFragmentType Type { get; set; }

        public FrameLayout Layout { get; set; }
    }
}
