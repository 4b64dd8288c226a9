using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

#if __ANDROID__
	namespace ZENDENIX.Mobile.Droid
#else
namespace ZENDENIX.Mobile.Core.ViewModels
#endif
{
	public class PagingPropertySearchResponseView : PropertySearchResponseView
	{
		public PagingPropertySearchResponseView() : base() 
		{
            this.Results = new List<PropertySearchDetailViewModel>();
		}

		public PagingPropertySearchResponseView(PropertySearchResponseView response) : base(response.Criteria, response)
		{
			this.IsLoaded = true;
        }

        public bool IsLoaded { get; set; }

        public override void NextPageLoaded(IPagedSearchResults response)
        {
            base.NextPageLoaded(response);
            PropertySearchCriteriaUtilities.UpdateFromSearchResponse(Criteria, response as PropertySearchResponseView);
            var tinyMessengerHub = ServiceLocator.Get<ITinyMessengerHub>();
            var message = new PropertySearchResponseMessage(this, Guid.Empty, response as PropertySearchResponseView);
            message.SearchContext.ClearSelection = false;
            message.SearchContext.PagedResults = true;
            tinyMessengerHub.PublishAsync(message);
            if (response == null)
            {
                TaskActionsDroid.ToastError("Error retrieving search results");
            }
        }
    }
}
