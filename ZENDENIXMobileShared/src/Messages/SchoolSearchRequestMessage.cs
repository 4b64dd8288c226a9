/*
 * School search criteria under a correlation id, with a property SearchContext that starts as a
 * fresh instance rather than null.
 */
using System;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class SchoolSearchRequestMessage : CorrelatedTinyMessage<SchoolSearchCriteriaModel>
    {
        public SchoolSearchRequestMessage(object sender, Guid correlationId, SchoolSearchCriteriaModel content) : base(sender, correlationId, content)
        {
        }

        public PropertySearchContext SearchContext { get; set; } = new PropertySearchContext();
    }
}
