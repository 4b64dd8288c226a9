/*
 * A search response under the correlation id of its request, with a SearchContext that starts as a
 * fresh instance.
 */
using System;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class PropertySearchResponseMessage : CorrelatedTinyMessage<PropertySearchResponseView>
    {
        public PropertySearchResponseMessage(object sender, Guid correlationId, PropertySearchResponseView content) : base(sender, correlationId, content)
        {
        }

        public PropertySearchContext SearchContext { get; set; } = new PropertySearchContext();
    }
}
