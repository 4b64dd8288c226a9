/*
 * Edits the API environment setting. Populate binds the text field to the stored value, IsDirty
 * compares the two, and Save stores and persists the client settings.
 */
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "Testing": the API environment name shown in the build information.
    /// </summary>
    public class TestSettingsViewBuilder
    {
        private EditText apiEnvironment;

        public View Create()
        {
            return ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_testing, null);
        }

        public void Populate(View view)
        {
            apiEnvironment = view.FindViewById<EditText>(Resource.Id.testApiEnvironment);
            apiEnvironment.Text = AuthContext.Settings.ApiEnvironment;
        }

        /// <summary>
        /// False until Populate has run, so a page that was never shown is never dirty.
        /// </summary>
        public bool IsDirty => apiEnvironment != null && apiEnvironment.Text != AuthContext.Settings.ApiEnvironment;

        public void Save()
        {
            // Reads the field, so Populate must have run first.
            AuthContext.Settings.ApiEnvironment = apiEnvironment.Text;
            AuthContext.Settings.SaveClientSettings();
        }
    }
}
