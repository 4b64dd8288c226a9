/*
 * Shows a title and an HTML body passed as intent extras, with tappable links, and logs an "Info
 * Viewed" analytics event carrying the title. Because the activity is not exported, only this app
 * can start it, either directly or through the view intent filter for its custom scheme and host.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Activities
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar", Exported = false)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault },
        DataHost = "settings.text",
        DataScheme = "com.zendenix.mobile.droid"
    )]
    public class SettingsTextActivity : ActivityBase
    {
        // Keys for the title and body extras; GetStringExtra returns null for a missing one.
        public static string EXTRA_TITLE = "zendenix:settings_text_title";
        public static string EXTRA_TEXT = "zendenix:settings_text";

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.settings_text);

            var title = Intent.GetStringExtra(EXTRA_TITLE);
            var text = Intent.GetStringExtra(EXTRA_TEXT);

            FindViewById<TextView>(Resource.Id.tvTitle).Text = title;
            var tvText = FindViewById<TextView>(Resource.Id.tvText);
            // The body is parsed from HTML; LinkMovementMethod makes its links respond to taps,
            // and StripUnderlinesFromLinks removes their underlines.
            tvText.TextFormatted = text.ToHtml();
            tvText.Clickable = true;
            tvText.MovementMethod = LinkMovementMethod.Instance;
            tvText.StripUnderlinesFromLinks();

            SetupEvents();

            Analytics.Event(new AnalyticsEvent
            {
                Action = "Info Viewed",
                Attributes = new Dictionary<string, string>
                {
                    { "Title", title },
                }
            }, true);
        }

        private void SetupEvents()
        {
            FindViewById<ImageButton>(Resource.Id.btnBack).Click += (_, _) => Finish();
        }
    }
}
