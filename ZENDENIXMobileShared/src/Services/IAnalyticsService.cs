/*
 * Records analytics events and screen views, updates analytics settings and switches the current
 * property mode.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public interface IAnalyticsService
    {
        void Event(AnalyticsEvent analyticsEvent, bool validMenuOption);

        void Screen(string screenName, string propertyMode, bool validMenuOption);

        void UpdateSettings();

        void ChangeApplicationMode(PropertyMode mode);
    }
}
