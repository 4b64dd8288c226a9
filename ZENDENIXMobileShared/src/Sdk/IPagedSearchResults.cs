/*
 * Empty marker type that lets a page of results be passed to NextPageLoaded.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public interface IPagedSearchResults
    {
    }
}
