/*
 * Search criteria sent under a correlation id, so a response with the same id can be matched;
 * SearchContext starts as a fresh instance.
 */
using System;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class PropertySearchCriteriaModelMessage : CorrelatedTinyMessage<PropertySearchCriteriaModel>
    {
        public PropertySearchCriteriaModelMessage(object sender, Guid correlationId, PropertySearchCriteriaModel content) : base(sender, correlationId, content)
        {
        }

        public PropertySearchContext SearchContext { get; set; } = new PropertySearchContext();
    }
}
