using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// The settings screen: the expandable list of sections (phone) or the list beside a details
    /// pane (tablet, -large layout). Changes are saved when the screen is left.
    /// </summary>
    public class SettingsFragment : FragmentBase
    {
        private SettingsListAdapter adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            layoutResourceId = Resource.Layout.settings;
            analyticsView = "Settings";
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            var listView = layoutView.FindViewById<ExpandableListView>(Resource.Id.settingsList);
            var detailsView = layoutView.FindViewById<ScrollView>(Resource.Id.settingsDetails);

            adapter = new SettingsListAdapter(listView, layoutView.FindViewById<ViewGroup>(Resource.Id.settingsHeader), detailsView);
            adapter.SetupHeaderAndFooter();
            listView.SetAdapter(adapter);
            listView.GroupClick += adapter.GroupClick;
            SettingsHelper.Initialize(adapter);

            if (detailsView != null)
            {
                adapter.SelectGroup(0);
            }
        }

        public override void OnPause()
        {
            // Signing out restarts the activity under this screen; nothing is saved without a profile.
            if (AuthContext.Profile != null)
            {
                adapter?.SaveSettings();
            }
            base.OnPause();
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            adapter?.ProfileViewBuilder.HandleActivityResult(requestCode, resultCode, data);
        }

        public override void OnDestroy()
        {
            if (adapter != null)
            {
                adapter.CloseLastGroup();
                SettingsHelper.Clear();
                adapter.Dispose();
                adapter = null;
            }
            base.OnDestroy();
        }
    }
}
