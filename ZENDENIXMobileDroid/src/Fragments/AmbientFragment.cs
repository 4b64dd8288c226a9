/*
 * Shows the ambient layout and sends its settings button to the settings screen.
 */
using Android.OS;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The phone's home screen; its button opens Settings.
    /// </summary>
    public class AmbientFragment : FragmentBase
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before OnCreateView, which inflates this layout.
            layoutResourceId = Resource.Layout.ambient;
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            // The handler is attached each time the view is initialized, on the freshly inflated
            // layout.
            layoutView.FindViewById<Button>(Resource.Id.ambientSettingsButton).Click += (sender, e) => NavigationHelper.Redirect<SettingsFragment>();
        }
    }
}
