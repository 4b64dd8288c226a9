/*
 * Carries a device list, starting empty rather than null.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class DevicesViewModel
    {
        public List<DeviceViewModel> Devices { get; set; } = new List<DeviceViewModel>();
    }
}
