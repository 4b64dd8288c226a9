/*
 * Inputs to InflateGroupView: header title, expanded state and the blue-when-expanded flag.
 */
namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class GroupHeaderArgs
    {
        public string Title { get; set; }

        public bool IsExpanded { get; set; }

        public bool ExpandedHeaderIsBlue { get; set; }
    }
}
