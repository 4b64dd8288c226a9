/*
 * Runs one-off data migrations when the app moves to a newer build. Handlers are registered by
 * build number and must be registered before UpdateToBuildNumber, which runs the pending ones and
 * then records the build.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENDENIX.Mobile.Shared
{
    public class AppDataUpdateService : IAppDataUpdateService
    {
        public const string BUILD_NUMBER_KEY = "app-data-build-number";

        readonly ISettingsService settings;
        /// <summary>
        /// The sorted keys make handlers run in ascending build order. Registering the same build
        /// twice keeps only the last handler.
        /// </summary>
        readonly SortedDictionary<int, Action> handlers = new SortedDictionary<int, Action>();

        public AppDataUpdateService(ISettingsService settings)
        {
            this.settings = settings;
        }

        public void RegisterUpdateHandler(int buildNumber, Action handler)
        {
            handlers[buildNumber] = handler;
        }

        // A fresh install (no stored build) has no old data to migrate: it only stores the build.
        public void UpdateToBuildNumber(int buildNumber)
        {
            var stored = settings.Get<int?>(BUILD_NUMBER_KEY, () => null);

            if (stored != null)
            {
                // For example, with 10 stored and 13 current, the handlers for 11, 12 and 13 run
                // but not the one for 10. An equal or older current build runs none.
                foreach (var handler in handlers.Where(h => h.Key > stored.Value && h.Key <= buildNumber))
                {
                    handler.Value();
                }
            }

            if (stored == null || buildNumber > stored.Value)
            {
                settings.Save(BUILD_NUMBER_KEY, buildNumber);
            }
        }
    }
}
