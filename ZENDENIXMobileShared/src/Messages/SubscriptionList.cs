/*
 * Every subscription is made through the hub from ServiceLocator, and its token is kept either in
 * a plain list or in a key map where a new subscription under the same key replaces the old one.
 * Tokens are collected under the lock but disposed outside it, so no hub call runs while the lock
 * is held.
 */
using System;
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared
{
    // Hub subscriptions held together, optionally under a key, and dropped together.
    public class SubscriptionList : IDisposable
    {
        readonly object sync = new object();
        readonly List<TinyMessageSubscriptionToken> tokens = new List<TinyMessageSubscriptionToken>();
        readonly Dictionary<string, TinyMessageSubscriptionToken> keyed = new Dictionary<string, TinyMessageSubscriptionToken>();

        public void Add<TMessage>(Action<TMessage> handler) where TMessage : class, ITinyMessage
        {
            var token = ServiceLocator.Get<ITinyMessengerHub>().Subscribe(handler);
            lock (sync)
            {
                tokens.Add(token);
            }
        }

        public void Add<TMessage>(string key, Action<TMessage> handler) where TMessage : class, ITinyMessage
        {
            // Disposing any previous token first means a key has at most one live subscription;
            // re-adding the same key does not deliver twice.
            RemoveAndDispose(key);
            var token = ServiceLocator.Get<ITinyMessengerHub>().Subscribe(handler);
            lock (sync)
            {
                keyed[key] = token;
            }
        }

        public void RemoveAndDispose(string key)
        {
            TinyMessageSubscriptionToken token;
            lock (sync)
            {
                if (!keyed.Remove(key, out token))
                {
                    return;
                }
            }
            // Disposed outside the lock because disposal calls back into the hub's Unsubscribe.
            token.Dispose();
        }

        public void Dispose()
        {
            Clear();
        }

        // Drops every subscription; the list stays usable.
        public void Clear()
        {
            List<TinyMessageSubscriptionToken> all;
            lock (sync)
            {
                all = new List<TinyMessageSubscriptionToken>(tokens);
                all.AddRange(keyed.Values);
                tokens.Clear();
                keyed.Clear();
            }
            all.ForEach(t => t.Dispose());
        }
    }
}
