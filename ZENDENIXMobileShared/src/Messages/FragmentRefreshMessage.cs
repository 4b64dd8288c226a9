/*
 * Content is the refresh kind; the other properties are optional extras the sender fills in, and
 * SearchCriteriaId defaults to 0.
 */
using ZENDENIX.Mobile.Shared.CommonEnums;

namespace ZENDENIX.Mobile.Shared
{
    public class FragmentRefreshMessage : GenericTinyMessage<RefreshType>
    {
        public FragmentRefreshMessage(object sender, RefreshType type) : base(sender, type)
        {
        }

        public long SearchCriteriaId { get; set; }

        public bool IsSaved { get; set; }

        public object CustomData { get; set; }
    }
}
