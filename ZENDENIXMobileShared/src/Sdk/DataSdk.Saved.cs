using System.Net.Http;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public static partial class DataSdk
    {
        public static class Saved
        {
            // Saves the search, or renames it when its SearchCriteriaId is already saved.
            public static Task<SavedSearchModel> SaveSearchAsync(PropertySearchCriteriaModel criteria, string userDisplayName)
            {
                return SendAsync<SavedSearchModel>(HttpMethod.Post, "api/searches/saved", new SaveSearchInputModel { Criteria = criteria, UserDisplayName = userDisplayName });
            }
        }
    }
}
