/*
 * Logs a Call ZENDENIX analytics event tagged with the caller's source, then starts a call to the
 * support number taken from the string resources.
 */
using System.Collections.Generic;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public static class ZENDENIXHelper
	{
		public static void CallZENDENIX(string source)
		{
			ServiceLocator.Get<IAnalyticsService>().Event(new AnalyticsEvent
			{
				Action = "Call ZENDENIX",
				Attributes = new Dictionary<string, string> { { "Source", source } }
			}, true);
			CallHelper.Call(global::Android.App.Application.Context.Resources.GetString(Resource.String.zendenix_support_phone));
		}
	}
}
