/*
 * Starts the Android app: it hooks an exception classifier into the shared data service, registers
 * services, and initializes constants, authentication and analytics. It then registers upgrade
 * steps keyed by build number and hands the current version code to the update service. OnCreate
 * fixes this order because later steps resolve services from ServiceLocator and read AuthContext.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Runtime;
using Microsoft.AppCenter;
using ZENDENIX.Mobile.Shared;
using ServiceLocator = ZENDENIX.Mobile.Shared.ServiceLocator;

namespace ZENDENIX.Mobile.Droid
{
    [Application(
        Debuggable = false,
        Theme = "@style/Theme.ZENDENIX",
        HardwareAccelerated = true
    )]
    public class Application : Android.App.Application
    {
        /// <summary>
        /// Constructor the Android runtime needs in order to wrap an existing Java-side instance.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            BaseDataService.HandleException = HandleException;

            ServiceRegistrar.Startup();

            Init();

            // Runs last because its handlers use ServiceLocator and AuthContext, which the two
            // calls above set up.
            UpgradeApplication();
        }

        private void Init()
        {
            Constants.Initialize(true);
            AuthContext.Initialize();
            ServiceLocator.Get<IAnalyticsService>().UpdateSettings();
        }

        private void UpgradeApplication()
        {
            var appDataUpdateService = ServiceLocator.Get<IAppDataUpdateService>();

            // Both handlers are registered before UpdateToBuildNumber, so they are known when it
            // is called.
            appDataUpdateService.RegisterUpdateHandler(506, () =>
            {
                ServiceLocator.Get<ICacheService>().Clear();
            });

            appDataUpdateService.RegisterUpdateHandler(514, () =>
            {
                if (!AuthContext.IsAccessTokenExpired)
                {
                    var accessTokenExpiration =
                        AuthContext.AccessToken.Expiration.Subtract(DateTime.UtcNow).TotalMinutes;
                    // Example: a token expiring in 90 minutes exceeds 60, so the auth context is
                    // cleared; one expiring in 30 minutes is kept.
                    if (accessTokenExpiration > 60)
                    {
                        AuthContext.Clear(true);
                    }
                }
            });

            appDataUpdateService.UpdateToBuildNumber(PackageHelper.VersionCode);
        }

        /// <summary>
        /// Returns true for Java socket timeout, unknown host, SSL and IO exceptions, and false for
        /// any other exception.
        /// </summary>
        private bool HandleException(Exception exc)
        {
            if (exc is Java.Net.SocketTimeoutException
                || exc is Java.Net.UnknownHostException
                || exc is Javax.Net.Ssl.SSLException
                || exc is Javax.Net.Ssl.SSLHandshakeException
                || exc is Javax.Net.Ssl.SSLPeerUnverifiedException
                || exc is Javax.Net.Ssl.SSLProtocolException
                || exc is Java.IO.IOException)
            {
                return true;
            }

            return false;
        }
    }
}
