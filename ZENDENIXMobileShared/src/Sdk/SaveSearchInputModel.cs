/*
 * Search criteria to save, together with the user's display name.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SaveSearchInputModel
    {
        public PropertySearchCriteriaModel Criteria { get; set; }

        public string UserDisplayName { get; set; }
    }
}
