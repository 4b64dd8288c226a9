/*
 * School search response used for paging. The copy constructor passes the source's criteria and
 * the response itself to the base.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    public class PagingSchoolSearchResponse : SchoolSearchResponseView
    {
        public PagingSchoolSearchResponse()
        {
        }

        public PagingSchoolSearchResponse(SchoolSearchResponseView response)
            : base(response.Criteria, response)
        {
        }
    }
}
