namespace ZENDENIX.Mobile.Shared.Sdk
{
    public interface IPagedSearchResults
    {
        int PageNumber { get; }

        int PageSize { get; }

        int TotalCount { get; }
    }
}
