// Stand-in for Microsoft.AppCenter.Analytics: records the events the app tracks (nothing is sent anywhere).
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics;

public static partial class Analytics
{
    static readonly List<(string name, IDictionary<string, string> properties)> events = new List<(string, IDictionary<string, string>)>();

    public static void TrackEvent(string name, IDictionary<string, string> properties = null)
    {
        lock (events) events.Add((name, properties == null ? null : new Dictionary<string, string>(properties)));
    }
}
