/*
 * Carries a list of device ids; the list starts as null.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class LinkedDevicesInputModel
    {
        public List<string> DeviceIds { get; set; }
    }
}
