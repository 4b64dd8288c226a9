/*
 * Full-screen legal page. It builds the legal view, places it in the content frame and shows the
 * tab named in the intent. Create must run before Populate, because Populate looks up the tab
 * buttons in the view that Create inflated.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Adapters;

namespace ZENDENIX.Mobile.Droid.Activities
{
    /// <summary>
    /// The Legal section full screen (phones), opened on the tab in EXTRA_VISIBLE_TAB.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar")]
    public class SettingsLegalActivity : ActivityBase
    {
        public const string EXTRA_VISIBLE_TAB = "zendenix:legal_visible_tab";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.settings_legal_activity);

            var legalViewBuilder = new LegalViewBuilder();
            FindViewById<FrameLayout>(Resource.Id.legalContent).AddView(legalViewBuilder.Create());
            // Without the extra, null is passed and the builder falls back to the first tab, index
            // 0.
            legalViewBuilder.Populate(Intent.HasExtra(EXTRA_VISIBLE_TAB) ? Intent.GetIntExtra(EXTRA_VISIBLE_TAB, 0) : null);

            FindViewById<Button>(Resource.Id.legalBack).Click += (sender, e) => Finish();
        }
    }
}
