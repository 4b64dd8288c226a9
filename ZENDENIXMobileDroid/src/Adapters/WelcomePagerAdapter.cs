/*
 * Supplies the pages of a three-step welcome guide to a ViewPager, each inflated from one layout
 * with its title and text taken from two parallel string-resource arrays. Building the adapter
 * logs a guide-viewed analytics event. Pages are their own keys: InstantiateItem adds and returns
 * the view, IsViewFromObject compares by identity, and DestroyItem removes it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class WelcomePagerAdapter : PagerAdapter
    {
        /// <summary>
        /// Both arrays are indexed by page position and must stay the same length, since Count
        /// reads only titles.
        /// </summary>
        private static readonly int[] titles = { Resource.String.welcome_title_1, Resource.String.welcome_title_2, Resource.String.welcome_title_3 };
        private static readonly int[] texts = { Resource.String.welcome_text_1, Resource.String.welcome_text_2, Resource.String.welcome_text_3 };

        private readonly Activity activity;
        private readonly bool isActivity;

        public WelcomePagerAdapter(Activity activity, ViewPager pager, bool isActivity = false, string zendenixSource = null)
        {
            this.activity = activity;
            this.isActivity = isActivity;

            ServiceLocator.Get<IAnalyticsService>().Event(new AnalyticsEvent
            {
                Action = "Welcome Guide Viewed",
                Attributes = new Dictionary<string, string> { { "Source", zendenixSource ?? "" } }
            }, true);
        }

        public override int Count => titles.Length;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var page = activity.LayoutInflater.Inflate(Resource.Layout.welcome_page, null);
            page.FindViewById<TextView>(Resource.Id.tvWelcomeTitle).Text = activity.Resources.GetString(titles[position]);
            page.FindViewById<TextView>(Resource.Id.tvWelcomeText).Text = activity.Resources.GetString(texts[position]);
            var done = page.FindViewById<Button>(Resource.Id.btnWelcomeDone);
            // The done button appears only on the last page and only when the guide runs as its
            // own activity, where it finishes that activity; with three pages that is position 2.
            if (isActivity && position == Count - 1)
            {
                done.Click += (_, _) => activity.Finish();
            }
            else
            {
                done.Visibility = ViewStates.Gone;
            }
            container.AddView(page);
            return page;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }
    }
}
