/*
 * A list of traffic counts, empty rather than null by default.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class TrafficCountsResponseModel
    {
        public List<TrafficCountModel> TrafficCounts { get; set; } = new List<TrafficCountModel>();
    }
}
