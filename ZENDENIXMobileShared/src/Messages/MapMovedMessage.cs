using System;

namespace ZENDENIX.Mobile.Shared
{
    // Content: whether the ambient column is to be shown.
    public class MapMovedMessage : CorrelatedTinyMessage<bool>
    {
        public MapMovedMessage(object sender, Guid correlationId, bool content) : base(sender, correlationId, content)
        {
        }
    }
}
