namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SavedSearchModel
    {
        public long SearchCriteriaId { get; set; }

        public bool IsSaved { get; set; }

        public string UserDisplayName { get; set; }
    }
}
