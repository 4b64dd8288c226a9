/*
 * Adds a fixed correlation id to a content message, so a response can be matched to the request
 * that carries the same id.
 */
using System;

namespace ZENDENIX.Mobile.Shared
{
    public class CorrelatedTinyMessage<TContent> : GenericTinyMessage<TContent>
    {
        public CorrelatedTinyMessage(object sender, Guid correlationId, TContent content) : base(sender, content)
        {
            this.CorrelationId = correlationId;
        }

        public Guid CorrelationId { get; }
    }
}
