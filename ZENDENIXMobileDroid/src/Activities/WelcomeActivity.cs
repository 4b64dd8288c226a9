/*
 * Shows the welcome pages in a view pager with a circle page indicator, passing the optional
 * source extra to the pager adapter. OnDestroy takes the pager apart by hand before the base runs,
 * then schedules a delayed garbage collection.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.ViewPager.Widget;

using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Shared;

using Views = Android.Views;

namespace ZENDENIX.Mobile.Droid.Activities;

[Activity(NoHistory = true)]
public class WelcomeActivity : ActivityBase
{
    public const string EXTRA_SOURCE = "zendenix:source";
    private ViewPager pager = null!;

    protected override void OnCreate(Bundle? bundle)
    {
        base.OnCreate(bundle);

        string? source = Intent.GetStringExtra(EXTRA_SOURCE);

        ActionBar!.Hide();

        SetContentView(Resource.Layout.welcome_activity);

        pager = FindViewById<ViewPager>(Resource.Id.pager);
        var adapter = new WelcomePagerAdapter(this, pager, true, source);
        pager.Adapter = adapter;

        var indicator = FindViewById<CirclePageIndicator>(Resource.Id.circlePageIndicator);
        indicator.SetViewPager(pager);
    }

    protected override void OnDestroy()
    {
        // Walks from the last adapter position down, destroying only the pages the pager currently
        // holds as children, with child index i used as the adapter position.
        for (var i = pager.Adapter.Count-1; i >= 0; i--)
        {
            var d = pager.GetChildAt(i);
            if (d != null)
            {
                pager.Adapter.DestroyItem(pager, i, d);
            }
        }
        // The adapter and pager are disposed and their fields cleared before base.OnDestroy runs.
        pager.Adapter.Dispose();
        pager.Adapter = null;
        pager.Dispose();
        pager = null!;

        base.OnDestroy();

        // The base OnDestroy also schedules the same five-second delayed collection.
        _ = Task.Run(async () =>
        {
            await Task.Delay(5.Seconds());
            GC.Collect();
        }).LogExceptions();
    }
}
