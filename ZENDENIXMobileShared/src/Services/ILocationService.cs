/*
 * Gives the last known location and whether one can be had, and starts or restarts location
 * updates.
 */
using System;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public interface ILocationService
    {
        GeoPointModel LastLocation { get; }

        bool CanGetLocation { get; }

        void Connect();

        void RestartLocationUpdates(Action onRestarted = null);
    }
}
