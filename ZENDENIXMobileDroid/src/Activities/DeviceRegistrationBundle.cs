/*
 * Holds one registration session: the optional email address, the edit flag, the baseline copies
 * and the editable DevicesView built for this device's ID. IsDirty and WasLinked look up a
 * device's baseline by ID, so OriginalDevices must be set before either is called.
 */
using System.Collections.Generic;
using System.Linq;

using ZENDENIX.Mobile.Shared.Sdk;

using static ZENDENIX.Mobile.Shared.AuthContext;

namespace ZENDENIX.Mobile.Droid.Activities;

public class DeviceRegistrationBundle
{
    public bool EditMode { get; set; }
    public string EmailAddress { get; set; }

    public List<DeviceViewModel> OriginalDevices { get; set; }
    public DevicesView Devices { get; private set; }

    /// <summary>
    /// The unlimited flag counts only for the signed-in profile's own account; a different email
    /// address, or no profile, gives false.
    /// </summary>
    public bool UnlimitedDevices
    {
        get
        {
            var profile = Profile;
            if (profile is not null)
            {
                // if no email address found or the current user is the primary
                if (string.IsNullOrEmpty(EmailAddress) || profile.PrimaryEmailAddress == EmailAddress)
                {
                    return profile.UnlimitedDevices;
                }
            }
            return false;
        }
    }

    public DeviceRegistrationBundle()
    {
        Devices = new DevicesView(DeviceHelper.DeviceId);
    }

    public bool IsDirty(DeviceViewModel device)
    {
        // First throws if the device ID is missing from the baseline, which can happen when
        // Devices holds a device that was never fetched.
        var originalDevice = OriginalDevices.First(d => d.DeviceId == device.DeviceId);
        return !(originalDevice.IsLinked == device.IsLinked);
    }

    public bool WasLinked(DeviceViewModel device)
    {
        var originalDevice = OriginalDevices.First(d => d.DeviceId == device.DeviceId);
        return originalDevice.IsLinked;
    }
}
