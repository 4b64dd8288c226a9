/*
 * Publish–subscribe contract: Subscribe returns a token that is passed to Unsubscribe, or
 * disposed, to stop delivery, and PublishAsync delivers a message to matching subscribers.
 */
using System;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared
{
    public interface ITinyMessengerHub
    {
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage;

        void Unsubscribe(TinyMessageSubscriptionToken token);

        Task PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage;
    }
}
