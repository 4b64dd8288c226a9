/*
 * One device's id, name, linked flag and optional last-use time, as DevicesView groups them.
 */
using System;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class DeviceViewModel
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public bool IsLinked { get; set; }
        public DateTime? LastUsedDate { get; set; }
    }
}
