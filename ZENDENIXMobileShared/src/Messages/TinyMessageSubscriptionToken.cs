/*
 * Identifies one subscription by reference and remembers its message type; disposing it removes
 * that subscription from its hub, and a second dispose finds nothing to remove.
 */
using System;

namespace ZENDENIX.Mobile.Shared
{
    public sealed class TinyMessageSubscriptionToken : IDisposable
    {
        readonly ITinyMessengerHub hub;

        internal TinyMessageSubscriptionToken(ITinyMessengerHub hub, Type messageType)
        {
            this.hub = hub;
            this.MessageType = messageType;
        }

        public Type MessageType { get; }

        public void Dispose()
        {
            hub.Unsubscribe(this);
        }
    }
}
