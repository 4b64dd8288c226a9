/*
 * Starts an in-process API server on a free loopback port, then boots the app on the test device,
 * so each Start gives a fresh server and app. The server URL is put into ZENDENIX_API_URL before
 * the app launches. WaitFor polls conditions under the device's UI lock.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Microsoft.AspNetCore.Builder;
using ZendenixApi;
using AndroidDevice = Android.Host.Device;

namespace ZENDENIX.Tests
{
    // Starts the replacement API server in-process on a free loopback port, then the app on the
    // stand-in device, the way stubs/Device does; each test gets a fresh server and app.
    public static class TestHost
    {
        /// <summary>
        /// The running server, stopped before a new one starts.
        /// </summary>
        private static WebApplication api;

        public static ApiState Api => ZendenixApiServer.State;

        public static string ApiUrl { get; private set; }

        /// <summary>
        /// The server comes up first. The device is then reset with a new empty temp data
        /// directory, so nothing carries over between tests. beforeStart runs after this setup and
        /// before the app launches.
        /// </summary>
        public static Activity Start(bool tablet = true, Action beforeStart = null)
        {
            StartApi();
            AndroidDevice.Reset();
            AndroidDevice.DataDir = Directory.CreateTempSubdirectory("zendenix-device").FullName;
            AndroidDevice.IsTablet = tablet;
            AndroidDevice.Landscape = tablet;
            beforeStart?.Invoke();
            AndroidDevice.Start(typeof(ZENDENIX.Mobile.Droid.Application).Assembly);
            return AndroidDevice.Top;
        }

        public static void StartApi()
        {
            api?.StopAsync().Wait();
            // Binding to port 0 lets the OS choose a free port, which is read and then released
            // for the server to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ApiUrl = $"http://127.0.0.1:{port}/";
            Environment.SetEnvironmentVariable("ZENDENIX_API_URL", ApiUrl);
            api = ZendenixApiServer.Start(ApiUrl.TrimEnd('/'), Path.Combine(AppContext.BaseDirectory, "sample-data.json"));
        }

        /// <summary>
        /// Checks the condition under the UI lock every 25 ms until the timeout (10 seconds by
        /// default). It returns false on timeout rather than throwing.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < deadline)
            {
                lock (AndroidDevice.UiLock)
                {
                    if (condition())
                    {
                        return true;
                    }
                }

                Thread.Sleep(25);
            }

            return false;
        }
    }
}
