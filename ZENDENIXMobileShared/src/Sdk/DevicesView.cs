/*
 * Splits a list of devices into the current device and the others, with the most recently used
 * others first, and enumerates them with the current device first. The constructor fixes which id
 * counts as current. Populate must run before ThisDevice, ActiveCount or enumeration are used,
 * because ThisDevice stays null until then.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class DevicesView : IEnumerable<DeviceViewModel>
    {
        private readonly string thisDeviceId;

        public DeviceViewModel ThisDevice { get; private set; }
        public IEnumerable<DeviceViewModel> OtherDevices { get; private set; } = new List<DeviceViewModel>();

        public int ActiveCount => this.Count(d => d.IsLinked);

        /// <summary>
        /// Only other devices count here. A linked device with no LastUsedDate sorts before any
        /// dated one, so it is taken as the oldest.
        /// </summary>
        public DeviceViewModel OldestActiveDevice => OtherDevices.Where(d => d.IsLinked).OrderBy(d => d.LastUsedDate).FirstOrDefault();

        public DevicesView(string thisDeviceId)
        {
            this.thisDeviceId = thisDeviceId;
        }

        public void Populate(IEnumerable<DeviceViewModel> devices)
        {
            var list = devices.ToList();
            // First throws InvalidOperationException when no device has this id, so the list must
            // contain the current device.
            ThisDevice = list.First(d => d.DeviceId == thisDeviceId);
            OtherDevices = list.Where(d => d != ThisDevice).OrderByDescending(d => d.LastUsedDate).ToList();
        }

        public IEnumerator<DeviceViewModel> GetEnumerator()
        {
            return new[] { ThisDevice }.Concat(OtherDevices).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
