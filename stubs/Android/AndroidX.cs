// Stand-in for AndroidX: ViewPager/PagerAdapter (pages kept as the pager's children).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget;

public abstract partial class PagerAdapter : Java.Lang.Object
{
    protected PagerAdapter() { }
    public abstract int Count { get; }
    public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
    public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");
    public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");
    public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
    public virtual void StartUpdate(ViewGroup container) { }
    public virtual void FinishUpdate(ViewGroup container) { }
}

public partial class ViewPager(Context context, IAttributeSet attrs) : ViewGroup(context, attrs)
{
    PagerAdapter adapter;
    readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
    int current;
    /// <summary>
    /// In this stub, values below 1 are kept as given, unlike ViewPager, which raises them to 1.
    /// </summary>
    public int OffscreenPageLimit { get; set; } = 1;
    public event EventHandler<PageSelectedEventArgs> PageSelected;

    public PagerAdapter Adapter
    {
        get => this.adapter;
        set
        {
            // Old pages are destroyed here without StartUpdate and FinishUpdate around them,
            // unlike ViewPager, which brackets the old adapter's destroyItem calls with both.
            foreach (var pair in this.pages) this.adapter.DestroyItem(this, pair.Key, pair.Value);
            this.pages.Clear();
            this.adapter = value;
            this.current = 0;
            if (value != null) this.Populate();
        }
    }

    public int CurrentItem { get => this.current; set => this.SetCurrentItem(value, false); }

    /// <summary>
    /// smoothScroll is ignored here, whereas ViewPager animates the scroll when it is true.
    /// </summary>
    public void SetCurrentItem(int item, bool smoothScroll)
    {
        if (this.adapter == null || this.adapter.Count == 0) return;
        item = Math.Max(0, Math.Min(this.adapter.Count - 1, item));
        var changed = item != this.current;
        this.current = item;
        this.Populate();
        if (changed) this.PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
    }

    internal View CurrentPage => this.pages.TryGetValue(this.current, out var page) ? this.Children.FirstOrDefault(c => this.adapter.IsViewFromObject(c, page)) : null;

    void Populate()
    {
        this.adapter.StartUpdate(this);
        foreach (var pair in this.pages.Where(p => Math.Abs(p.Key - this.current) > this.OffscreenPageLimit || p.Key >= this.adapter.Count).ToList())
        {
            this.pages.Remove(pair.Key);
            this.adapter.DestroyItem(this, pair.Key, pair.Value);
        }

        for (var i = Math.Max(0, this.current - this.OffscreenPageLimit); i <= Math.Min(this.adapter.Count - 1, this.current + this.OffscreenPageLimit); i++)
        {
            if (!this.pages.ContainsKey(i)) this.pages[i] = this.adapter.InstantiateItem(this, i);
        }

        if (this.pages.TryGetValue(this.current, out var primary)) this.adapter.SetPrimaryItem(this, this.current, primary);
        this.adapter.FinishUpdate(this);
    }

    public partial class PageSelectedEventArgs(int position) : EventArgs { }
}
