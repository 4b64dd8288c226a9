/*
 * Holds the property the details fragment shows; Show writes it and Initialize reads it back.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class PropertyDetailsFragmentBundle : FragmentBundle
    {
        public PropertySearchDetailViewModel Property { get; set; }
    }
}
