/*
 * Keeps subscriptions as token and delivery pairs in one locked list. PublishAsync runs delivery
 * on a thread-pool task, so subscribers run off the publisher's thread. Matching uses the token's
 * message type, so a subscriber to a base type or interface also receives derived messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ZENDENIX.Mobile.Shared
{
    public class TinyMessengerHub : ITinyMessengerHub
    {
        readonly object sync = new object();
        readonly List<(TinyMessageSubscriptionToken Token, Action<ITinyMessage> Deliver)> subscriptions = new List<(TinyMessageSubscriptionToken, Action<ITinyMessage>)>();

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
        {
            var token = new TinyMessageSubscriptionToken(this, typeof(TMessage));
            lock (sync)
            {
                // The wrapper casts back to TMessage; Publish calls it only for instances of that
                // type, so the cast holds.
                subscriptions.Add((token, m => deliveryAction((TMessage)m)));
            }
            return token;
        }

        public void Unsubscribe(TinyMessageSubscriptionToken token)
        {
            lock (sync)
            {
                subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        // Delivered to subscribers of the message's type (or a base type), in subscription order.
        // A failing subscriber does not stop delivery to the others.
        void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            List<Action<ITinyMessage>> targets;
            lock (sync)
            {
                // Targets are copied under the lock and called after it, so a handler may
                // subscribe or unsubscribe without deadlocking; such changes affect only the next
                // publish.
                targets = subscriptions.Where(s => s.Token.MessageType.IsInstanceOfType(message)).Select(s => s.Deliver).ToList();
            }

            foreach (var deliver in targets)
            {
                try
                {
                    deliver(message);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"Message {typeof(TMessage).Name} subscriber failed: {ex}", "ZENDENIX");
                }
            }
        }

        public Task PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            return Task.Run(() => Publish(message));
        }
    }
}
