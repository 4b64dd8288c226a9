/*
 * Drives the settings screen. An expandable list shows one group per settings area, and a mode
 * switch in the header and a contact footer sit around it. In single-pane layout (no details pane)
 * the Welcome Guide, Legal and FAQs groups open their own activities, and the other groups expand
 * in place. With a details pane, a click highlights the group header and shows that group's
 * content in the pane instead. Group content comes from per-group view builders, which are created
 * lazily and reused. SaveSettings writes a changed property mode to the profile first and saves
 * dirty builders only after that succeeds. The same file also holds a speech-to-text helper for a
 * search box and a builder that requests tenant reports from the homeowner facts view.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.ViewPager.Widget;
using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Droid.Fragments;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using static ZENDENIX.Mobile.Droid.ApplicationContext;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// Each group is keyed by its settings group type, and that type decides which child view is
    /// built, reused and filled in.
    /// </summary>
    public class SettingsListAdapter : BaseListExpandableAdapter<UIEnums.SettingsGroupType>
    {
        /// <summary>
        /// Resolved once in the constructor and used after a successful mode save to record the new
        /// application mode.
        /// </summary>
        private IAnalyticsService analytics;

        /// <summary>
        /// Assigned only in SetupHeaderAndFooter, so that call must come before Refresh, which
        /// reads it.
        /// </summary>
        CustomToggleSwitch propertyModeSwitch;
        ExpandableListView listView;
        ViewGroup headerView;
        /// <summary>
        /// Holds the position of the single open group so that OnGroupExpanded can collapse it when
        /// another group opens; -1 means no group has been expanded yet.
        /// </summary>
        int lastExpandedGroupPosition = -1;
        /// <summary>
        /// Holds the group shown in the details pane; -1 means none. HighlightGroup reads it to
        /// pick colours, and CloseLastGroup reads it to decide whether the welcome pager needs
        /// tearing down.
        /// </summary>
        int selectedGroupPosition = -1;
        /// <summary>
        /// Null selects single-pane behaviour. When set, group clicks render content here instead
        /// of expanding the list.
        /// </summary>
        ScrollView detailsView = null;
        /// <summary>
        /// Kept so CloseLastGroup can dispose the pager and its adapter when the Welcome Guide
        /// stops being the selected group.
        /// </summary>
        ViewPager welcomePager;

        /// <summary>
        /// Holds the pending mode chosen with the header switch. It reaches the profile only when
        /// SaveProfile finds it differs from the stored preference.
        /// </summary>
        PropertyMode propertyMode;
        /// <summary>
        /// Set by ShowTestSettings so that CreateGroups adds the Testing group even for profiles
        /// that cannot override testing settings.
        /// </summary>
        bool showTestSettings;

        ProfileViewBuilder profileViewBuilder;
        UserSettingsViewBuilder userSettingsViewBuilder;
        AccessViewBuilder accessViewBuilder;
        ListingSourcesViewBuilder listingSourcesViewBuilder;
        LegalViewBuilder legalViewBuilder;
        TestSettingsViewBuilder testSettingsViewBuilder;

        /// <summary>
        /// Handle constructor that the Xamarin.Android runtime uses when it re-creates the managed
        /// wrapper for an existing Java object.
        /// </summary>
        protected SettingsListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public SettingsListAdapter(ExpandableListView listView, ViewGroup headerView, ScrollView detailsView = null)
        {
            analytics = ServiceLocator.Get<IAnalyticsService>();
            // Seeds the pending mode from the current context so the switch starts in agreement
            // with it.
            propertyMode = AuthContext.PropertyMode;

            this.listView = listView;
            this.headerView = headerView;
            this.detailsView = detailsView;
        }

        public void SetupHeaderAndFooter()
        {
            //add header view
            propertyModeSwitch = headerView.FindViewById<CustomToggleSwitch>(Resource.Id.PropertyTypeToggle);
            // Checked means Web mode and unchecked means Agent mode, and the header background
            // colour follows the same choice.
            propertyModeSwitch.Checked = propertyMode == PropertyMode.Web;

            headerView.SetBackgroundColor(propertyModeSwitch.Checked ? Resource.Color.Const_Web : Resource.Color.Const_Agent);
            // Flipping the switch only updates the pending mode and the colour. Nothing is saved
            // until SaveSettings runs.
            propertyModeSwitch.CheckedChange += (sender, e) =>
            {
                propertyMode = e ? PropertyMode.Web : PropertyMode.Agent;
                headerView.SetBackgroundColor(e ? Resource.Color.Const_Web : Resource.Color.Const_Agent);
            };

            //add footer view
            var footerView = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_contact_us, null);
            listView.AddFooterView(footerView);
            ContactViewBuilder contactBuilder = new ContactViewBuilder();
            contactBuilder.Create(footerView);
            // The contact footer raises this event to reveal the Testing group. ShowTestSettings
            // sets the flag and then notifies the list of the change.
            contactBuilder.ShowTestSettings += (sender, e) =>
            {
                this.ShowTestSettings();
            };
        }

        /// <summary>
        /// Builds the fixed group order, and other code depends on it: position 0 is Welcome Guide,
        /// which CloseLastGroup and HighlightGroup check. Position 7 is Testing and exists only
        /// when it is appended at the end.
        /// </summary>
        protected override List<GroupHeader<UIEnums.SettingsGroupType>> CreateGroups()
        {
            var profile = AuthContext.Profile;

            var list = new List<GroupHeader<UIEnums.SettingsGroupType>>();
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.Welcome_Guide, "Welcome Guide", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.Profile, "Profile", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.User_Settings, "User Settings", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.Access_To_ZENDENIX, "Access to ZENDENIX", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.MLS_CIE_Sources, "MLS / CIE Sources", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.FAQs, "FAQs", expandable: 1));
            list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.Legal, "Legal", expandable: 1));
            // For example, a profile that cannot override testing settings gets seven groups until
            // ShowTestSettings sets the flag, and eight after that.
            if (profile.CanOverrideTestingSettings() || showTestSettings)
            {
                list.Add(new GroupHeader<UIEnums.SettingsGroupType>(UIEnums.SettingsGroupType.Testing, "Testing", expandable: 1));
            }

            return list;
        }

        /// <summary>
        /// Ignores convertView and inflates a fresh header on each call. It applies selection
        /// colours only in two-pane mode, where the selected header must stay highlighted as the
        /// list redraws.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var group = this.GetGroupAt(groupPosition);

            var groupView = InflateGroupView(new GroupHeaderArgs
            {
                Title = group.Title,
                IsExpanded = isExpanded,
                ExpandedHeaderIsBlue = true
            });
            if (detailsView != null)
            {
                HighlightGroup(groupPosition, groupView, false);
            }
            return groupView;
        }

        /// <summary>
        /// Keeps at most one group open. Any previously expanded group is collapsed, and the list
        /// then scrolls so the new group sits at the top.
        /// </summary>
        public override void OnGroupExpanded(int groupPosition)
        {
            if (groupPosition != lastExpandedGroupPosition)
            {
                listView.CollapseGroup(lastExpandedGroupPosition);
            }
            base.OnGroupExpanded(groupPosition);

            lastExpandedGroupPosition = groupPosition;

            listView.SetSelection(groupPosition);
        }

        /// <summary>
        /// A recycled child view is reused only if its tag, set in CreateChildView to the group
        /// type name, matches this group's type. Otherwise a content view built for another group
        /// would be shown.
        /// </summary>
        protected override bool ReuseChildView(View convertView, int groupPosition, int childPosition)
        {
            var group = GetGroupAt(groupPosition);
            return group.Type.ToString() == convertView.GetTag(Resource.Id.ListView_View_Tag).ToString();
        }

        /// <summary>
        /// Inflates static layouts for Welcome Guide and FAQs. Every other group goes through a
        /// view builder that is created on first use and kept, so later UpdateChildView and
        /// SaveSettings calls reach the same instance.
        /// </summary>
        protected override View CreateChildView(int groupPosition, int childPosition)
        {
            var group = GetGroupAt(groupPosition);

            View view = null;
            switch (group.Type)
            {
                case UIEnums.SettingsGroupType.Welcome_Guide:
                    view = LayoutInflater.Inflate(Resource.Layout.settings_welcome, null);
                    break;
                case UIEnums.SettingsGroupType.Profile:
                    if (profileViewBuilder == null)
                    {
                        profileViewBuilder = new ProfileViewBuilder();
                    }
                    view = profileViewBuilder.Create();
                    break;
                case UIEnums.SettingsGroupType.User_Settings:
                    if (userSettingsViewBuilder == null)
                    {
                        userSettingsViewBuilder = new UserSettingsViewBuilder();
                    }
                    // Passes whether a details pane exists, so the user settings view can lay
                    // itself out differently for two-pane mode.
                    view = userSettingsViewBuilder.Create(detailsView != null);
                    break;
                case UIEnums.SettingsGroupType.Access_To_ZENDENIX:
                    if (accessViewBuilder == null)
                    {
                        accessViewBuilder = new AccessViewBuilder();
                    }
                    view = accessViewBuilder.Create();
                    break;
                case UIEnums.SettingsGroupType.MLS_CIE_Sources:
                    if (listingSourcesViewBuilder == null)
                    {
                        listingSourcesViewBuilder = new ListingSourcesViewBuilder();
                    }
                    view = listingSourcesViewBuilder.Create();
                    break;
                case UIEnums.SettingsGroupType.FAQs:
                    view = LayoutInflater.Inflate(Resource.Layout.settings_faq, null);
                    break;
                case UIEnums.SettingsGroupType.Legal:
                    if (legalViewBuilder == null)
                    {
                        legalViewBuilder = new LegalViewBuilder();
                    }
                    view = legalViewBuilder.Create();
                    break;
                case UIEnums.SettingsGroupType.Testing:
                    if (testSettingsViewBuilder == null)
                    {
                        testSettingsViewBuilder = new TestSettingsViewBuilder();
                    }
                    view = testSettingsViewBuilder.Create();
                    break;
            }

            // This tag is what ReuseChildView compares against, so each view built here carries
            // its group type name.
            view.SetTag(Resource.Id.ListView_View_Tag, group.Type.ToString());
            return view;
        }

        /// <summary>
        /// Fills a view made by CreateChildView. For the builder-backed groups it relies on the
        /// builder that CreateChildView created.
        /// </summary>
        protected override void UpdateChildView(View view, int groupPosition, int childPosition)
        {
            var group = GetGroupAt(groupPosition);

            switch (group.Type)
            {
                case UIEnums.SettingsGroupType.Welcome_Guide:
                    welcomePager = view.FindViewById<ViewPager>(Resource.Id.Welcome_Pager);
                    // Attaches a new welcome pager adapter on each update and keeps the pager in a
                    // field so CloseLastGroup can dispose of it later.
                    welcomePager.Adapter = new WelcomePagerAdapter(ApplicationContext.Activity, welcomePager, zendenixSource: "Settings");
                    var indicator = view.FindViewById<CirclePageIndicator>(Resource.Id.WelcomePagerIndicator);
                    indicator.SetViewPager(welcomePager);
                    break;
                case UIEnums.SettingsGroupType.Profile:
                    profileViewBuilder.Populate(view, addClickEvents: true);
                    break;
                case UIEnums.SettingsGroupType.User_Settings:
                    userSettingsViewBuilder.Populate(view);
                    break;
                case UIEnums.SettingsGroupType.Access_To_ZENDENIX:
                    accessViewBuilder.Populate(view);
                    break;
                case UIEnums.SettingsGroupType.MLS_CIE_Sources:
                    listingSourcesViewBuilder.Populate(view);
                    break;
                case UIEnums.SettingsGroupType.FAQs:
                    // The FAQ text depends on device size and the current property mode, so it is
                    // looked up again on each update.
                    var faqText = GetFaqs();
                    UpdateTextView(view, faqText);
                    break;
                case UIEnums.SettingsGroupType.Legal:
                    legalViewBuilder.Populate(SelectedLegalIndex);
                    break;
                case UIEnums.SettingsGroupType.Testing:
                    testSettingsViewBuilder.Populate(view);
                    break;
            }
        }

        /// <summary>
        /// Shows the given text as HTML with clickable links, then hides the loading overlay that
        /// the FAQ layout contains.
        /// </summary>
        private void UpdateTextView(View view, string text)
        {
            var textView = view.FindViewById<TextView>(Resource.Id.MainText);
            textView.TextFormatted = text.ToHtml();
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            view.FindViewById<ViewGroup>(Resource.Id.Loader).Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Runs when a group header is clicked. Setting Handled to true stops the list from
        /// expanding the group itself. In two-pane mode every click is handled by showing content
        /// in the pane. In single-pane mode only Welcome Guide, Legal and FAQs are handled, by
        /// opening activities, and the rest expand inline as usual.
        /// </summary>
        public void GroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            e.Handled = false;

            var group = this.GetGroupAt(e.GroupPosition);
            if (detailsView != null)
            {
                SelectGroup(e.GroupPosition, e.ClickedView);
                e.Handled = true;
            }
            else
            {
                switch (group.Type)
                {
                    case UIEnums.SettingsGroupType.Welcome_Guide:
                        var intent = new Intent(ApplicationContext.Activity, typeof(WelcomeActivity));
                        intent.PutExtra("zendenix:source", "Settings");
                        ApplicationContext.Activity.StartActivity(intent);
                        e.Handled = true;
                        break;
                    case UIEnums.SettingsGroupType.Legal:
                        OpenLegalActivity(this.SelectedLegalIndex);
                        e.Handled = true;
                        break;
                    case UIEnums.SettingsGroupType.FAQs:
                        var faqText = GetFaqs();
                        OpenTextFragment("FAQs", faqText);
                        e.Handled = true;
                        break;
                }
                // A group that opened its own screen leaves nothing selected in the list, so the
                // selection is cleared.
                if(e.Handled)
                {
                    selectedGroupPosition = -1;
                }
            }
        }

        /// <summary>
        /// Opens the legal screen behind a loading indicator. If an index is given, that tab is
        /// shown first. SelectedLegalIndex is cleared right after the task is handed to WaitForTask
        /// so that later openings start on the default tab. The lambda captured the parameter, so
        /// clearing the property does not change the tab being opened.
        /// </summary>
        public void OpenLegalActivity(int? legalIndex = null)
        {
            ApplicationContext.Activity.WaitForTask(
                TaskActionsDroid.LogExceptions(Task.Run(() =>
                {
                    var intent = new Intent(ApplicationContext.Activity, typeof(SettingsLegalActivity));
                    if (legalIndex != null)
                    {
                        intent.PutExtra(SettingsLegalActivity.EXTRA_VISIBLE_TAB, legalIndex.Value);
                    }
                    ApplicationContext.Activity.StartActivity(intent);
                })),
                "Loading...",
                "Error loading legal screen");
            this.SelectedLegalIndex = null;
        }

        /// <summary>
        /// Opens a generic text screen with a title and body, for example "FAQs" and the FAQ text,
        /// behind a loading indicator. The title also appears in the error message.
        /// </summary>
        private void OpenTextFragment(string title, string text)
        {
            ApplicationContext.Activity.WaitForTask(
                TaskActionsDroid.LogExceptions(Task.Run(() =>
                {
                    var intent = new Intent(ApplicationContext.Activity, typeof(SettingsTextActivity));
                    intent.PutExtra(SettingsTextActivity.EXTRA_TITLE, title);
                    intent.PutExtra(SettingsTextActivity.EXTRA_TEXT, text);
                    ApplicationContext.Activity.StartActivity(intent);
                })),
                "Loading...",
                $"Error loading {title} screen");
        }

        /// <summary>
        /// Picks one of four question strings by device size and property mode. For example, a
        /// phone in Web mode gets web_landscape_questions, and a tablet in Agent mode gets
        /// tablet_agent_landscape_questions. Any mode other than Agent takes the web variant.
        /// </summary>
        private string GetFaqs()
        {
            int id = 0;
            bool tablet = ScreenHelper.IsTablet;
            if (tablet)
            {
                // Reads the mode from the context, not the pending switch value, so an unsaved
                // switch change does not affect which FAQs are shown.
                var mode = AuthContext.PropertyMode;
                if (mode == PropertyMode.Agent)
                {
                    id = Resource.String.tablet_agent_landscape_questions;
                }
                else
                {
                    id = Resource.String.tablet_web_landscape_questions;
                }
            }
            else
            {
                var mode = AuthContext.PropertyMode;
                if (mode == PropertyMode.Agent)
                {
                    id = Resource.String.agent_landscape_questions;
                }
                else
                {
                    id = Resource.String.web_landscape_questions;
                }
            }

            return Android.App.Application.Context.Resources.GetString(id);
        }

        /// <summary>
        /// Shows a group in the details pane. If no header view is given, it falls back to the list
        /// child at that index. It first tears down the previously shown welcome pager and then
        /// records the new selection. Highlighting depends on the new selection, so the order of
        /// these steps matters.
        /// </summary>
        public void SelectGroup(int groupPosition, View groupHeadView = null)
        {
            groupHeadView = groupHeadView ?? listView.GetChildAt(groupPosition);
            CloseLastGroup();
            selectedGroupPosition = groupPosition;

            if (groupHeadView != null)
            {
                HighlightGroup(groupPosition, groupHeadView, true);
            }

            OpenInContentView(groupPosition, 0);
        }

        /// <summary>
        /// Builds a fresh child view and fills it in the same order the list would use, then
        /// replaces whatever the details pane held before. The view's expand/collapse indicator is
        /// hidden because nothing expands inside the pane.
        /// </summary>
        private void OpenInContentView(int groupPosition, int childPosition)
        {
            var view = CreateChildView(groupPosition, childPosition);

            var expandCollapseIndicator = view.FindViewById<View>(Resource.Id.Indicator);
            if (expandCollapseIndicator != null)
            {
                expandCollapseIndicator.Visibility = ViewStates.Gone;
            }

            UpdateChildView(view, groupPosition, childPosition);

            // Positions 0 and 7 are Welcome Guide and Testing in the order CreateGroups builds.
            // Those two are laid out flush with the top, and every other group gets the default
            // top padding.
            var groupNeedsNoPadding = groupPosition == 0 || groupPosition == 7;
            var padding = ScreenHelper.DefaultPadding;
            detailsView.SetPadding(0, groupNeedsNoPadding ? 0 : padding, 0, 0);


            detailsView.RemoveAllViews();
            detailsView.AddView(view);

            // Scrolling is posted so it happens after the new content is laid out. Otherwise the
            // pane could keep the previous scroll offset.
            detailsView.Post(() =>
            { detailsView.FullScroll(FocusSearchDirection.Up); });
        }

        /// <summary>
        /// Colours one group header as selected or unselected. If asked, it first resets every
        /// visible header in the list. Welcome Guide, at position 0, uses a darker selected scheme
        /// than the other groups.
        /// </summary>
        private void HighlightGroup(int groupPosition, View groupHeadView, bool updateOtherGroupHeaderViews)
        {
            var selected = groupPosition == selectedGroupPosition;

            if (updateOtherGroupHeaderViews)
            {
                //clear other group headers
                for (int i = 0; i < listView.ChildCount; i++)
                {
                    var childView = listView.GetChildAt(i);
                    // The footer has no Title view, so this check skips it. Without it, the
                    // lookups below would run on a view that lacks these children.
                    if (childView.FindViewById(Resource.Id.Title) == null) continue; // the contact footer
                    childView.SetBackgroundColor(Resource.Color.Const_Background);
                    childView.FindViewById<CachedImageView>(Resource.Id.ExpandCollapseIndicator).Visibility = ViewStates.Visible;
                    childView.FindViewById<TextView>(Resource.Id.Title).SetTextColor(Resource.Color.Const_Primary);
                }
            }

            if (!selected)
            {
                groupHeadView.SetBackgroundColor(Resource.Color.Const_Background);
                groupHeadView.FindViewById<CachedImageView>(Resource.Id.ExpandCollapseIndicator).Visibility = ViewStates.Visible;
                groupHeadView.FindViewById<TextView>(Resource.Id.Title).SetTextColor(Resource.Color.Const_Primary);
            }
            else
            {
                groupHeadView.SetBackgroundColor(groupPosition == 0 ? Resource.Color.Const_Secondary_Dark : Resource.Color.Const_Secondary);
                groupHeadView.FindViewById<CachedImageView>(Resource.Id.ExpandCollapseIndicator).Visibility = ViewStates.Invisible;
                groupHeadView.FindViewById<TextView>(Resource.Id.Title).SetTextColor(groupPosition == 0 ? Resource.Color.Const_Secondary : Resource.Color.Const_Web);
            }
        }

        /// <summary>
        /// Saves the property mode first. The user settings and test settings builders are saved
        /// only if they exist and report changes, and only after the mode save succeeds or was not
        /// needed.
        /// </summary>
        public void SaveSettings()
        {
            SaveProfile(success: () =>
            {
                if (userSettingsViewBuilder != null && userSettingsViewBuilder.IsDirty)
                {
                    userSettingsViewBuilder.Save();
                }
                if (testSettingsViewBuilder != null && testSettingsViewBuilder.IsDirty)
                {
                    testSettingsViewBuilder.Save();
                }
            });
        }

        /// <summary>
        /// If the pending mode matches the stored preference, success runs at once on the calling
        /// thread. Otherwise the profile is updated locally and the UI is refreshed right away. The
        /// save then runs in the background, and success is posted to the UI thread only after it
        /// completes.
        /// </summary>
        private void SaveProfile(Action success)
        {
            var activity = ApplicationContext.Activity;
            var profile = AuthContext.Profile;
            if (propertyMode != profile.PreferredPropertyMode)
            {
                profile.PreferredPropertyMode = propertyMode;
                AuthContext.Profile = profile;

                this.Refresh();
                activity.WaitForTask(
                    TaskActionsDroid.LogExceptions(Task.Run(async () =>
                    {
                        try
                        {
                            var hub = ServiceLocator.Get<ITinyMessengerHub>();
                            // Notifies other listeners of the mode change before the profile save
                            // is awaited.
                            hub.PublishAsync(new PropertyModeRefreshMessage(this));

                            await AuthContext.SaveProfileAsync(profile);
                            activity.RunOnUi(() => success());
                            analytics.ChangeApplicationMode(this.propertyMode);
                        }
                        catch (Exception ex)
                        {
                            // On failure, success is never called, so dirty builder settings stay
                            // unsaved and an error toast is shown.
                            ex.ProcessError();
                            TaskActionsDroid.ToastError("Error saving profile");
                        }
                    })),
                    "Saving profile...",
                    "Error saving profile");
            }
            else
            {
                success();
            }
        }

        /// <summary>
        /// Reveals the Testing group by setting the flag that CreateGroups checks, then notifies
        /// the list that its data changed.
        /// </summary>
        public void ShowTestSettings()
        {
            this.showTestSettings = true;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Reloads the mode from the stored profile and brings the switch, header colour and user
        /// settings view back in line with it. It requires SetupHeaderAndFooter to have run and the
        /// profile to have a preferred mode set.
        /// </summary>
        public void Refresh()
        {
            propertyMode = AuthContext.Profile.PreferredPropertyMode.Value;
            propertyModeSwitch.Checked = propertyMode == PropertyMode.Web;

            headerView.SetBackgroundColor(propertyModeSwitch.Checked ? Resource.Color.Const_Web : Resource.Color.Const_Agent);

            if (userSettingsViewBuilder != null)
            {
                userSettingsViewBuilder.Refresh();                
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Only the listing sources builder is disposed here, before the base adapter is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (listingSourcesViewBuilder != null)
            {
                listingSourcesViewBuilder.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Acts only when the Welcome Guide was the selected group and its pager still exists. It
        /// destroys page views, disposes the adapter and pager, clears both fields and then forces
        /// a garbage collection.
        /// </summary>
        public void CloseLastGroup()
        {
            //cleanup welcome view pager
            if (selectedGroupPosition == 0 && welcomePager != null)
            {
                // Walks pages from the last down to index 0 and destroys each page view that still
                // exists.
                for (int i = welcomePager.Adapter.Count - 1; i >= 0; i--)
                {
                    var child = welcomePager.GetChildAt(i);
                    if (child != null)
                    {
                        welcomePager.Adapter.DestroyItem(welcomePager, i, child);
                    }
                }

                welcomePager.Adapter.Dispose();
                welcomePager.Adapter = null;

                welcomePager.Dispose();
                welcomePager = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Returns the same lazily created profile builder that CreateChildView uses, so outside
        /// callers and the list share one instance.
        /// </summary>
        public ProfileViewBuilder ProfileViewBuilder
        {
            get
            {
                if (profileViewBuilder == null)
                {
                    profileViewBuilder = new ProfileViewBuilder();
                }
                return profileViewBuilder;
            }
        }

        /// <summary>
        /// Shares one lazily created user settings builder between outside callers, the list and
        /// SaveSettings.
        /// </summary>
        public UserSettingsViewBuilder UserSettingsViewBuilder
        {
            get
            {
                if (userSettingsViewBuilder == null)
                {
                    userSettingsViewBuilder = new UserSettingsViewBuilder();
                }
                return userSettingsViewBuilder;
            }
        }

        /// <summary>
        /// Tab that the next legal screen opens on. GroupClick and UpdateChildView read it, and
        /// OpenLegalActivity clears it.
        /// </summary>
        public int? SelectedLegalIndex { get; set; }
    }

    /// <summary>
    /// Connects a mic toggle to the platform speech recognizer and writes the first recognized
    /// phrase into an edit text. Initialize must be called to wire the toggle. The owner must pass
    /// activity results to HandleVoiceCommandResult, because the request is started from the
    /// current fragment.
    /// </summary>
    public class VoiceRecordingBuilder
    {
        Android.Views.View layoutView;
        EditText editText;
        CachedImageView voiceToggle;

        bool isRecordingVoice;
        int voiceCommandRequestCode;
        string voiceCommandMessage;

        /// <summary>
        /// The view IDs default to the search box and voice toggle. The request code, 1111 by
        /// default, identifies this helper's results among other activity results.
        /// </summary>
        public VoiceRecordingBuilder(Android.Views.View layoutView, int editTextResourceId = Resource.Id.SearchText, int voiceToggleResourceId = Resource.Id.VoiceToggle, int voiceCommandRequestCode = 1111, string voiceCommandMessage = "Speak address to search")
        {
            this.layoutView = layoutView;

            editText = layoutView.FindViewById<EditText>(editTextResourceId);
            voiceToggle = layoutView.FindViewById<CachedImageView>(voiceToggleResourceId);

            this.voiceCommandRequestCode = voiceCommandRequestCode;
            this.voiceCommandMessage = voiceCommandMessage;
        }

        public void Initialize()
        {
            SetupEvents();
        }

        private void SetupEvents()
        {
            voiceToggle.Click += (sender, e) =>
            {
                ToggleVoiceCommand();
            };
        }

        private void ToggleVoiceCommand()
        {
            // Each tap flips the flag, and only a tap that sets it launches the recognizer. The
            // result of that request, whatever it is, resets the flag, so the next tap listens again.
            isRecordingVoice = !isRecordingVoice;
            if (isRecordingVoice)
            {
                //listen to voice
                var intent = new Intent(Android.Speech.RecognizerIntent.ActionRecognizeSpeech);
                // Asks for free-form recognition with at most one result in the default locale.
                // End-of-speech is detected after 1500 ms of silence, and the minimum listening
                // length is set to 15000 ms.
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraLanguageModel, Android.Speech.RecognizerIntent.LanguageModelFreeForm);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraPrompt, voiceCommandMessage);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraSpeechInputCompleteSilenceLengthMillis, 1500);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraSpeechInputPossiblyCompleteSilenceLengthMillis, 1500);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraSpeechInputMinimumLengthMillis, 15000);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraMaxResults, 1);
                intent.PutExtra(Android.Speech.RecognizerIntent.ExtraLanguage, Java.Util.Locale.Default);

                var currentFragment = NavigationHelper.CurrentFragment;
                currentFragment.StartActivityForResult(intent, voiceCommandRequestCode);

                ServiceLocator.Get<IAnalyticsService>().Event(new AnalyticsEvent("Speech To Text Enabled"), validMenuOption: true);
            }
        }

        /// <summary>
        /// Any result carrying this request code clears the recording flag, even a cancelled one.
        /// The edit text changes only on an OK result with at least one match, and it takes the
        /// first match.
        /// </summary>
        public void HandleVoiceCommandResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == voiceCommandRequestCode)
            {
                this.isRecordingVoice = false;
            }
            if (requestCode == voiceCommandRequestCode && resultCode == Result.Ok)
            {
                var matches = data.GetStringArrayListExtra(Android.Speech.RecognizerIntent.ExtraResults);
                if (matches.Count > 0)
                {
                    editText.Text = matches.First();
                }
            }
        }
    }

    /// <summary>
    /// Inflates the homeowner facts view and wires its tenant report button to request a report for
    /// the property in the bundle.
    /// </summary>
    public class HomeownerFactsBuilder
    {
        public View Create(PropertyDetailsFragmentBundle data)
        {
            var inflater = (LayoutInflater)ApplicationContext.Activity.GetSystemService("layout_inflater");
            var view = inflater.Inflate(Resource.Layout.property_details_homeowner_facts, null);

            SetupEvents(data, view);

            return view;
        }

        private void SetupEvents(PropertyDetailsFragmentBundle data, View view)
        {
            var reportButton = (DrawableButton)view.FindViewById(Resource.Id.Request_Tenant_Report);
            // The request runs in the background behind a progress message. A null response
            // becomes an exception that ends the task given to WaitForTask.
            reportButton.Click += (sender, e) =>
            {
                var activity = ApplicationContext.Activity;
                activity.WaitForTask(
                    TaskActionsDroid.LogExceptions(Task.Run(async () =>
                    {
                        var request = data.Property.ToTenantReportRequestInputModel();

                        var model =  await DataSdk.Reports.RequestReportAsync(request);
                        if (model == null)
                        {
                            throw new ArgumentException("There was an issue requesting a report from the server.  Please contact ZENDENIX support.");
                        }
                        // A positive report ID means the server accepted the request, so the
                        // report is queued under that ID. Otherwise the already-queued and
                        // frequency-capped flags are checked in that order. If none of these cases
                        // applies, no message is shown.
                        if (model.ReportId > 0)
                        {
                            activity.NotificationDialogBuilder().Ok("Your report is generating.", ToastLength.Short);
                            ReportHelper.AddToQueue(data.Property, reportType: request.ReportType, reportId: model.ReportId.Value);
                        }
                        else if (model.IsReportAlreadyQueued)
                        {
                            activity.NotificationDialogBuilder().Warning("You are running a similar report which will be delivered shortly. You can run a new report when it finishes.", ToastLength.Short);
                        }
                        else if (model.IsReportFrequencyCapped)
                        {
                            activity.NotificationDialogBuilder().Warning("You have requested too many reports today.", ToastLength.Short);
                        }
                    })),
                    "Submitting report request...",
                    "Error submitting report request");
            };
        }
    }
}
