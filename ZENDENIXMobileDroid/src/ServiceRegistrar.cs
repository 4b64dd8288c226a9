/*
 * Builds the service container once at startup and hands it to ServiceLocator, then sets the
 * static hooks that shared code reads: the HTTP handler and device id factories for
 * WebApiHttpClient, and the settings type AuthContext deserializes into. Startup must run before
 * anything calls ServiceLocator.Get or AuthContext.Initialize.
 */
using Microsoft.Extensions.DependencyInjection;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public static class ServiceRegistrar
	{
		public static void Startup()
		{
			var filesDir = global::Android.App.Application.Context.FilesDir.AbsolutePath;

			var services = new ServiceCollection();
			// A factory lambda is used because SettingsService needs the app's files directory,
			// which the container cannot supply on its own.
			services.AddSingleton<ISettingsService>(_ => new SettingsService(filesDir));
			services.AddSingleton<ICacheService, CacheService>();
			services.AddSingleton<ILoggingService, LoggingService>();
			services.AddSingleton<IAnalyticsService, AnalyticsService>();
			services.AddSingleton<IAppDataUpdateService, AppDataUpdateService>();
			services.AddSingleton<ITinyMessengerHub, TinyMessengerHub>();
			services.AddSingleton<ILocationService, LocationService>();
			services.AddSingleton<IWebApiHttpClientFactory, WebApiHttpClientFactory>();
			ServiceLocator.Initialize(services.BuildServiceProvider());

			WebApiHttpClient.HandlerFactory = () => new Xamarin.Android.Net.AndroidMessageHandler();
			WebApiHttpClient.DeviceIdFactory = () => DeviceHelper.DeviceId;
			AuthContext.SettingsType = typeof(DroidUserSettings);
		}
	}
}
