/*
 * Lets the user choose which devices stay linked to an account. OnCreate reads an optional email
 * address into a DeviceRegistrationBundle, wires the buttons and fetches devices in the
 * background. GetDevices keeps deep copies as a baseline, fills the view model and sets edit mode
 * from whether this device is already linked. Display then links this device on first setup,
 * unlinking the oldest active device if the limit is reached, and binds the list adapter. Save
 * validates, compares with the baseline and posts the linked device IDs, finishing with Ok on
 * success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using static ZENDENIX.Mobile.Shared.AuthContext;

namespace ZENDENIX.Mobile.Droid.Activities
{
    /// <summary>
    /// NoHistory keeps the activity off the back stack once the user leaves it.
    /// </summary>
    [Activity(Theme = "@style/Theme.ZENDENIX.NoActionBar", WindowSoftInputMode=SoftInput.StateHidden, NoHistory = true)]
    public class DeviceRegistrationActivity : AccountActivityBase
    {
        /// <summary>
        /// Only ACTIVITY_DEVICE_REGISTRATION_2 is checked in this class, in OnActivityResult.
        /// </summary>
        public const int ACTIVITY_DEVICE_REGISTRATION_1 = 1001;
        private const int ACTIVITY_DEVICE_REGISTRATION_2 = 1002;

        /// <summary>
        /// Limit for accounts that are not unlimited; Display uses it to pick a device to bump and
        /// IsValid uses it to reject saves.
        /// </summary>
        public const int MAX_DEVICES = 4;
        public const string EXTRA_EMAIL_ADDRESS = "zendenix:email_address";

        private DeviceRegistrationBundle data;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the base class reports this screen name on resume.
            analyticsView = "Device Registration";
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.device_registration);

            data = new DeviceRegistrationBundle();

            // Without the extra, EmailAddress stays null and UnlimitedDevices falls back to the
            // signed-in profile.
            if (Intent.Extras != null && Intent.Extras.ContainsKey(EXTRA_EMAIL_ADDRESS))
            {
                data.EmailAddress = Intent.Extras.GetString(EXTRA_EMAIL_ADDRESS);
            }

            SetupEvents();
            GetDevices();
        }

        private void SetupEvents()
        {
            FindViewById<Button>(Resource.Id.btnSave).Click += (_, _) => Save();
            FindViewById<Button>(Resource.Id.btnSupportNumber).Click += (_, _) => ZENDENIXHelper.CallZENDENIX("Device Registration");
            FindViewById<Button>(Resource.Id.btnRegistration).Click += (_, _) => Finish();
            FindViewById<Button>(Resource.Id.btnClose).Click += (_, _) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        private void GetDevices()
        {
            async Task GetDevicesAsync()
            {
                var model = await DataSdk.Users.GetDevicesAsync();
                // save a copy of the original data for the purposes of determining dirty that will be posted back to server                
                data.OriginalDevices = model.Devices.Select(r => r.DeepClone()).ToList();

                data.Devices.Populate(model.Devices);
                // If this device is already linked the user is editing; otherwise it is first
                // setup and Display links this device itself.
                data.EditMode = data.Devices.ThisDevice.IsLinked;
                Display();
            }

            // The fetch runs on a thread-pool thread behind a progress message; Display moves its
            // view work to the UI thread with RunOnUi.
            this.WaitForTask(Task.Run(GetDevicesAsync).LogExceptions(), "Fetching devices...", "Error retrieving devices");
        }

        private void Display()
        {
            // when not setup, adding this device will bump another device        
            DeviceViewModel oldestActiveDevice = null;
            if (!data.EditMode)
            {
                // Example: with the limit at 4 and 4 active devices on first setup, the oldest
                // active device is unlinked in the model before this one is linked, and its name
                // goes into the header message.
                if (!data.UnlimitedDevices && data.Devices.ActiveCount >= MAX_DEVICES)
                {
                    oldestActiveDevice = data.Devices.OldestActiveDevice;
                    oldestActiveDevice.IsLinked = false;
                }
                data.Devices.ThisDevice.IsLinked = true;
            }

            // Runs on every adapter data change; the count refresh is skipped while
            // IsDeviceNotLinked is true.
            void DevicesChanged(object sender, EventArgs e)
            {
                if (!IsDeviceNotLinked)
                {
                    UpdateHeaderDescriptionWithCurrentCount();
                }
            }

            this.RunOnUi(() =>
            {
                var adapter = new DeviceRegistrationListAdapter(Resource.Layout.item_device, data);
                adapter.DataChanged += DevicesChanged;
                var lvDevices = FindViewById<ExpandableListView>(Resource.Id.lvDevices);
                lvDevices.SetAdapter(adapter);
                // expand all groups
                lvDevices.ExpandAllGroups();
                // make it so that all groups can't be closed
                lvDevices.GroupClick += delegate(object sender, ExpandableListView.GroupClickEventArgs e) { e.Handled = true; };

                // Edit mode shows the live count; first setup explains what will be added and
                // names the bumped device if there is one.
                if (data.EditMode)
                {
                    UpdateHeaderDescriptionWithCurrentCount();
                }
                else
                {
                    if (oldestActiveDevice is null)
                    {
                        UpdateHeaderDescription(Resource.String.devices_will_be_added);
                    }
                    else
                    {
                        // The format string gets MAX_DEVICES as argument 0 and the bumped device's
                        // name as argument 1.
                        var message = string.Format(Resources.GetString(Resource.String.some_devices_will_be_added), MAX_DEVICES, oldestActiveDevice.DeviceName);
                        UpdateHeaderDescription(message);
                    }
                }
            });
        }

        private void UpdateHeaderDescription(int resourceId)
        {
            UpdateHeaderDescription(Resources.GetString(resourceId));
        }

        private void UpdateHeaderDescription(string description)
        {
            void SetTextOnMainThread()
            {
                FindViewById<TextView>(Resource.Id.tvDescription).Text = description;
            }

            // RunOnUi lets callers on any thread update the header.
            this.RunOnUi(SetTextOnMainThread);
        }

        private void UpdateHeaderDescriptionWithCurrentCount()
        {
            // Shows active devices against the total, which is the other devices plus this one.
            // Example: 3 linked out of 5 listed gives arguments 3 and 5.
            UpdateHeaderDescription(string.Format(Resources.GetString(Resource.String.active_devices), data.Devices.ActiveCount, data.Devices.OtherDevices.Count() + 1));
        }

        private void Save()
        {
            if (!IsValid())
            {
                return;
            }

            // Changes are found by comparing each device's IsLinked with the fetched baseline held
            // in the bundle.
            var addedOrRemoved = data.Devices.Any(d => data.IsDirty(d));
            var thisDeviceLinked = data.IsDirty(data.Devices.ThisDevice);

            if (addedOrRemoved || thisDeviceLinked)
            {
                // The server gets the full set of devices to keep linked, not a diff: every linked
                // other device plus this one.
                var devicesToBeUpdated = data.Devices.OtherDevices.Where(d => d.IsLinked).ToList();
                if (data.Devices.ThisDevice.IsLinked)
                {
                    devicesToBeUpdated.Add(data.Devices.ThisDevice);
                }

                if (devicesToBeUpdated.Any())
                {
                    async Task SaveIt()
                    {
                        var message = await DataSdk.Users.SetLinkedDevicesAsync(new LinkedDevicesInputModel
                        {
                            DeviceIds = devicesToBeUpdated.Select(d => d.DeviceId).ToList()
                        });
                        
                        // Only Success closes with Ok; any other status shows an error and leaves
                        // the screen open for another try.
                        if (message.Status == SignInStatus.Success)
                        {
                            Analytics.Event(new AnalyticsEvent("Active Devices Updated"), true);
                            SetResult(Result.Ok);
                            Finish();
                        }
                        else
                        {
                            this.NotificationDialogBuilder().Error(Resource.String.error_updating_blocked_list);
                        }
                    }
                    this.WaitForTask(Task.Run(SaveIt).LogExceptions(), "Updating devices...", "Error updating device registration");
                }
            }
            else
            {
                // nothing has changed, user hit the button accidentally, just finish
                SetResult(Result.Ok);
                Finish();
            }
        }

        private bool IsValid()
        {
            // This device can never be unlinked from this screen.
            if (!data.Devices.ThisDevice.IsLinked)
            {
                this.NotificationDialogBuilder().Warning(Resource.String.device_registration_cannot_unlink);
                return false;
            }

            // If not editing (initial setup), check that we aren't going to bump some other device unless that's the intention that is agreed to by them
            if (!data.UnlimitedDevices && data.Devices.ActiveCount > MAX_DEVICES)
            {
                this.NotificationDialogBuilder().Warning(Resource.String.active_devices_updated);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A result for ACTIVITY_DEVICE_REGISTRATION_2 becomes this activity's own result before
        /// finishing; every result, that one included, still reaches the base handler.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // If something is done on the ZENDENIX Update Device Registration page (which is saved off-line), then just finish
            if (requestCode == ACTIVITY_DEVICE_REGISTRATION_2)
            {
                SetResult(resultCode);
                Finish();
            }            

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
