using System;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// The settings list's "Contact us" footer: call support, add the help desk to the contacts
    /// and the build information. Five taps on the build information raise ShowTestSettings.
    /// </summary>
    public class ContactViewBuilder
    {
        public const int TAPS_TO_SHOW_TEST_SETTINGS = 5;

        private int versionTaps;

        public event EventHandler ShowTestSettings;

        public View Create(View footerView)
        {
            footerView.FindViewById<Button>(Resource.Id.contactCallSupport).Click += (sender, e) => ZENDENIXHelper.CallZENDENIX("Settings");
            footerView.FindViewById<Button>(Resource.Id.contactAddToContacts).Click += (sender, e) => ContactsHelper.AddZENDENIXHelpDeskToContacts();

            var version = footerView.FindViewById<TextView>(Resource.Id.contactVersion);
            version.Text = PackageHelper.BuildInformation;
            version.Click += (sender, e) =>
            {
                versionTaps++;
                if (versionTaps == TAPS_TO_SHOW_TEST_SETTINGS)
                {
                    ShowTestSettings?.Invoke(this, EventArgs.Empty);
                }
            };

            return footerView;
        }
    }
}
