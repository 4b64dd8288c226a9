/*
 * An analytics action name with optional string attributes; Attributes starts null, not empty.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared
{
    public class AnalyticsEvent
    {
        public AnalyticsEvent()
        {
        }

        public AnalyticsEvent(string action)
        {
            this.Action = action;
        }

        public string Action { get; set; }

        public Dictionary<string, string> Attributes { get; set; }
    }
}
