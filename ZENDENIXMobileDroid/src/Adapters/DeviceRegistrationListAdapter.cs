/*
 * Two-group expandable list for device registration: group 0 holds only this device, group 1 the
 * other devices from the bundle. Each child row is inflated fresh from the given layout with the
 * device name and a linked checkbox. Toggling the checkbox writes IsLinked directly onto the
 * device model and raises DataChanged. The bundle is held by reference, so these edits are visible
 * to whoever holds the same DeviceRegistrationBundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class DeviceRegistrationListAdapter : BaseExpandableListAdapter
    {
        private readonly int layoutResourceId;
        private readonly DeviceRegistrationBundle data;

        public event EventHandler DataChanged;

        public DeviceRegistrationListAdapter(int layoutResourceId, DeviceRegistrationBundle data)
        {
            this.layoutResourceId = layoutResourceId;
            this.data = data;
        }

        private List<DeviceViewModel> GetDevices(int groupPosition)
        {
            // Builds a new list on every call, so GetChildrenCount and GetChildView always read
            // the bundle's current devices.
            return groupPosition == 0
                ? new List<DeviceViewModel> { data.Devices.ThisDevice }
                : data.Devices.OtherDevices.ToList();
        }

        public override int GroupCount => 2;

        public override int GetChildrenCount(int groupPosition) => GetDevices(groupPosition).Count;

        public override Java.Lang.Object GetGroup(int groupPosition) => null;

        public override long GetGroupId(int groupPosition) => groupPosition;

        public override long GetChildId(int groupPosition, int childPosition) => childPosition;

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var activity = ApplicationContext.Activity;
            var titleId = groupPosition == 0 ? Resource.String.device_registration_this_device : Resource.String.device_registration_other_devices;
            return new TextView(activity) { Text = activity.Resources.GetString(titleId) };
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var device = GetDevices(groupPosition)[childPosition];
            // convertView is never reused, so every row gets exactly one fresh CheckedChange
            // handler and no handler is attached twice.
            var view = ApplicationContext.Activity.LayoutInflater.Inflate(layoutResourceId, null);
            view.FindViewById<TextView>(Resource.Id.tvDeviceName).Text = device.DeviceName;
            var linked = view.FindViewById<CheckBox>(Resource.Id.chkDeviceLinked);
            // Checked is set before the handler is attached, so filling in the row does not raise
            // DataChanged.
            linked.Checked = device.IsLinked;
            linked.CheckedChange += (_, e) =>
            {
                device.IsLinked = e.IsChecked;
                DataChanged?.Invoke(this, EventArgs.Empty);
            };
            return view;
        }
    }
}
