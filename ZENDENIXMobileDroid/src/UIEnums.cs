/*
 * Enums shared by the Android views and settings screens.
 */
namespace ZENDENIX.Mobile.Droid
{
    public static class UIEnums
    {
        public enum PropertyMapActionBar
        {
            Default,
            Traffic,
            Draw,
            MapView,
            Schools,
            /// <summary>
            /// Ambient has the same value as Default, so the two compare equal and a switch cannot
            /// tell them apart.
            /// </summary>
            Ambient = Default
        }

        public enum SettingsGroupType
        {
            Welcome_Guide,
            Profile,
            User_Settings,
            Access_To_ZENDENIX,
            MLS_CIE_Sources,
            FAQs,
            Legal,
            Testing
        }
    }
}
