/*
 * Gives static access to services from the provider passed to Initialize. Initialize must run
 * before any Get, and Get throws if the service is not registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace ZENDENIX.Mobile.Shared
{
    public static class ServiceLocator
    {
        static IServiceProvider provider;

        // Each app start hands in a new provider.
        public static void Initialize(IServiceProvider serviceProvider)
        {
            provider = serviceProvider;
        }

        public static T Get<T>()
        {
            return provider.GetRequiredService<T>();
        }
    }
}
