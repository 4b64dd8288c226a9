using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Tests
{
    // Rules of the shared core that the app relies on (ZENDENIXMobileShared).
    public class SharedTests
    {
        static string NewFolder() => Path.Combine(Path.GetTempPath(), "zendenix-shared-" + Guid.NewGuid().ToString("N"));

        static List<int> RunUpgrade(string folder, int build)
        {
            var ran = new List<int>();
            var service = new AppDataUpdateService(new SettingsService(folder));
            service.RegisterUpdateHandler(514, () => ran.Add(514));
            service.RegisterUpdateHandler(506, () => ran.Add(506));
            service.RegisterUpdateHandler(600, () => ran.Add(600));
            service.UpdateToBuildNumber(build);
            return ran;
        }

        [Fact]
        public void UpgradeHandlersRunOnceInOrderAndNotOnAFreshInstall()
        {
            var folder = NewFolder();

            Assert.Empty(RunUpgrade(folder, 505));
            Assert.Equal(new[] { 506, 514 }, RunUpgrade(folder, 520));
            Assert.Empty(RunUpgrade(folder, 520));
            Assert.Equal(new[] { 600 }, RunUpgrade(folder, 600));
        }

        [Fact]
        public void CachePersistsUntilCleared()
        {
            var folder = NewFolder();
            new CacheService(new SettingsService(folder)).Set("broker-opt-out-answered-question", true);

            var cache = new CacheService(new SettingsService(folder));
            Assert.True(cache.TryGet<bool>("broker-opt-out-answered-question", out var answered) && answered);

            cache.Clear();
            Assert.False(new CacheService(new SettingsService(folder)).TryGet<bool>("broker-opt-out-answered-question", out _));
        }

        [Fact]
        public async Task DataCallFailuresAreSwallowedOnlyWhenHandled()
        {
            var services = new ServiceCollection();
            services.AddSingleton<IWebApiHttpClientFactory, WebApiHttpClientFactory>();
            ServiceLocator.Initialize(services.BuildServiceProvider());
            var previous = BaseDataService.HandleException;
            WebApiHttpClient.HandlerFactory = () => new FailingHandler();
            try
            {
                BaseDataService.HandleException = ex => ex is IOException;
                Assert.Null(await DataSdk.Users.GetDevicesAsync());

                BaseDataService.HandleException = ex => false;
                await Assert.ThrowsAsync<IOException>(() => DataSdk.Users.GetDevicesAsync());
            }
            finally
            {
                WebApiHttpClient.HandlerFactory = null;
                BaseDataService.HandleException = previous;
            }
        }

        [Fact]
        public async Task RepeatWaitsBeforeEachRunAndEndsQuietlyOnCancel()
        {
            using var cts = new CancellationTokenSource();
            var runs = 0;
            var task = TaskActions.Repeat(Task.Factory, TimeSpan.FromMilliseconds(200), () => Interlocked.Increment(ref runs), cts.Token);

            await Task.Delay(100);
            Assert.Equal(0, runs);
            await Task.Delay(250);
            cts.Cancel();
            await task;

            Assert.Equal(1, runs);
            Assert.Equal(TaskStatus.RanToCompletion, task.Status);
        }

        [Fact]
        public void KeyedSubscriptionIsReplacedAndRemoved()
        {
            var services = new ServiceCollection();
            services.AddSingleton<ITinyMessengerHub, TinyMessengerHub>();
            ServiceLocator.Initialize(services.BuildServiceProvider());
            var hub = ServiceLocator.Get<ITinyMessengerHub>();
            var subscriptions = new SubscriptionList();
            var received = new List<string>();

            subscriptions.Add<AmbientRefreshMessage>("location", m => received.Add("old"));
            subscriptions.Add<AmbientRefreshMessage>("location", m => received.Add("new"));
            hub.Publish(new AmbientRefreshMessage(this));
            subscriptions.RemoveAndDispose("location");
            hub.Publish(new AmbientRefreshMessage(this));

            Assert.Equal(new[] { "new" }, received);
        }

        class FailingHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                throw new IOException("network down");
            }
        }
    }
}
