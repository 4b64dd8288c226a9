/*
 * Create inflates the legal view, fills in the promise text and wires each tab to Populate with
 * its own index. It must run before Populate, which uses the view Create stored. Populate marks
 * the chosen tab as selected and colours it, then loads that document's HTML into the web view.
 * Documents and TabIds are parallel arrays, so entry i of each belongs to the same tab.
 */
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "Legal": our promise, then one of three documents chosen by tab
    /// (0 terms of use, 1 privacy policy, 2 California privacy).
    /// </summary>
    public class LegalViewBuilder
    {
        private static readonly string[] Documents =
        {
            TextConstants.SettingsKeys.LEGAL_TERMS_OF_USE,
            TextConstants.SettingsKeys.LEGAL_PRIVACY_POLICY,
            TextConstants.SettingsKeys.LEGAL_CA_PRIVACY
        };

        private static readonly int[] TabIds = { Resource.Id.legalTermsOfUse, Resource.Id.legalPrivacyPolicy, Resource.Id.legalCaPrivacy };

        private View view;

        public int SelectedIndex { get; private set; }

        public View Create()
        {
            view = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_legal, null);
            view.FindViewById<TextView>(Resource.Id.legalPromise).TextFormatted = TextConstants.SettingsKeys.LEGAL_OUR_PROMISE.ToHtml();
            for (int i = 0; i < TabIds.Length; i++)
            {
                // A per-iteration copy; the for loop variable is shared, so without it every
                // handler would see 3 after the loop and index past the arrays.
                var index = i;
                view.FindViewById<Button>(TabIds[i]).Click += (sender, e) => Populate(index);
            }
            return view;
        }

        public void Populate(int? selectedIndex)
        {
            // Expects 0, 1 or 2; null selects 0.
            SelectedIndex = selectedIndex ?? 0;
            for (int i = 0; i < TabIds.Length; i++)
            {
                var tab = view.FindViewById<Button>(TabIds[i]);
                tab.Selected = i == SelectedIndex;
                tab.SetTextColor(i == SelectedIndex ? Resource.Color.Const_Web : Resource.Color.Const_Primary);
            }
            // The document string is loaded as UTF-8 HTML with no base URL and no history URL.
            view.FindViewById<WebView>(Resource.Id.legalDocument).LoadDataWithBaseURL(null, Documents[SelectedIndex], "text/html", "utf-8", null);
        }
    }
}
