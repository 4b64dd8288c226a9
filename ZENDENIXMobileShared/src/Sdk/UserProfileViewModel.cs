/*
 * A user's name, contact details, device and mode preferences and permission flags, with listing
 * sources starting as an empty list.
 */
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class UserProfileViewModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string PrimaryEmailAddress { get; set; }

        public string PhoneNumber { get; set; }

        public bool UnlimitedDevices { get; set; }

        public PropertyMode? PreferredPropertyMode { get; set; }

        public bool HasMlsOfficeBrokerOptInVotes { get; set; }

        public bool CanOverrideTesting { get; set; }

        public List<ListingSource> ListingSources { get; set; } = new List<ListingSource>();

        /// <summary>
        /// Returns the CanOverrideTesting flag unchanged; no other check is made.
        /// </summary>
        public bool CanOverrideTestingSettings()
        {
            return CanOverrideTesting;
        }
    }
}
