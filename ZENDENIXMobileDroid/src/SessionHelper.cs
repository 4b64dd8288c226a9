/*
 * Logs app usage sessions. Resume starts a timer that checks at once and then every 30 minutes,
 * and Pause stops it and stamps the last-log time in client settings. A check logs when no time is
 * saved, more than 30 minutes have passed, or the UTC day of month has changed. The stamp is
 * updated before sending, so the next tick waits again.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Content.PM;

namespace ZENDENIX.Mobile.Droid
{
	public static class SessionHelper
	{
		static Timer timer;
		static TimeSpan delayTimeSpan = TimeSpan.FromMinutes(30);

		public static void Resume()
		{
			timer?.Dispose();
			timer = new Timer(e => { TryLogUsage(); }, null, TimeSpan.Zero, delayTimeSpan);
		}

		private static void TryLogUsage()
		{
			var savedDateTime = ZENDENIX.Mobile.Shared.AuthContext.Settings.LastSessionLogDate;
			// Marked UTC so the subtraction and day compare work in UTC.
			savedDateTime = savedDateTime == null ? (DateTime?)null : DateTime.SpecifyKind(savedDateTime.Value, DateTimeKind.Utc);

			bool hasElapsedTimeSpan = savedDateTime == null ? true : ((DateTime.UtcNow - savedDateTime) > delayTimeSpan);
			// Example: saved 23:50, now 00:10 the next day is only 20 minutes, but the day
			// differs, so it logs.
			bool differentDay = savedDateTime == null ? false : DateTime.UtcNow.Day != savedDateTime.Value.Day;

			if (hasElapsedTimeSpan || differentDay)
			{
                TaskActionsDroid.LogExceptions(System.Threading.Tasks.Task.Run(async () =>
                {
					UpdateLogDate();

                    // With an expired token nothing is sent, though the log date was still
                    // updated.
                    if(!ZENDENIX.Mobile.Shared.AuthContext.IsAccessTokenExpired)
                    {
                        await ZENDENIX.Mobile.Shared.Sdk.DataSdk.Usage.LogSessionEventAsync();
                    }

                }));
			}
		}

		public static void Pause()
		{
			timer?.Dispose();
			// Example: pause at 10:00 and resume at 10:20 gives no log; the tick at 10:50 logs.
			UpdateLogDate();
		}

		private static void UpdateLogDate()
		{
			var settings = ZENDENIX.Mobile.Shared.AuthContext.Settings;
			settings.LastSessionLogDate = DateTime.UtcNow;
			settings.SaveClientSettings();
		}
	}
}
