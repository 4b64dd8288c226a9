/*
 * Whether a search is saved, and the user's display name.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SavedSearchModel
    {
        public bool IsSaved { get; set; }

        public string UserDisplayName { get; set; }
    }
}
