/*
 * Records analytics events and screen views in in-memory lists and forwards each to App Center
 * Analytics, stamped with a property mode.
 */
using System.Collections.Generic;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
	public class AnalyticsService : IAnalyticsService
	{
		private readonly object sync = new object();
		private string propertyMode;

		public List<AnalyticsEvent> Events { get; } = new List<AnalyticsEvent>();
		public List<string> Screens { get; } = new List<string>();

		public void Event(AnalyticsEvent analyticsEvent, bool validMenuOption)
		{
			// Copies the attributes, or starts empty when they are null, so adding PropertyMode
			// leaves the caller's dictionary untouched; the stored event keeps its original
			// attributes.
			var attributes = new Dictionary<string, string>(analyticsEvent.Attributes ?? new Dictionary<string, string>());
			attributes["PropertyMode"] = propertyMode;
			lock (sync)
			{
				Events.Add(analyticsEvent);
			}
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent(analyticsEvent.Action, attributes);
		}

		public void Screen(string screenName, string propertyMode, bool validMenuOption)
		{
			lock (sync)
			{
				Screens.Add(screenName);
			}
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Screen: " + screenName, new Dictionary<string, string> { { "PropertyMode", propertyMode } });
		}

		public void UpdateSettings()
		{
			// The mode stays null until this or ChangeApplicationMode runs.
			propertyMode = AuthContext.PropertyMode.ToString();
		}

		public void ChangeApplicationMode(PropertyMode mode)
		{
			propertyMode = mode.ToString();
		}
	}
}
