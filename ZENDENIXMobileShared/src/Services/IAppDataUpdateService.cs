/*
 * Registers migration handlers by build number and runs them on update.
 */
using System;

namespace ZENDENIX.Mobile.Shared
{
    public interface IAppDataUpdateService
    {
        void RegisterUpdateHandler(int buildNumber, Action handler);

        void UpdateToBuildNumber(int buildNumber);
    }
}
