// Stand-in for AndroidX: ViewPager/PagerAdapter (pages kept as the pager's children), FileProvider (content:// URIs for the manifest's authority), ContextCompat/ActivityCompat, and the namespaces the app imports.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.RuntimeException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.RuntimeException("Required method destroyItem was not overridden");

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void RegisterDataSetObserver(DataSetObserver observer) => this.observers.Add(observer);

        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => this.observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in this.observers.ToList())
            {
                o.OnChanged();
            }
        }
    }

    public partial class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        int current;
        Watcher watcher;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int OffscreenPageLimit { get; set; } = 1;

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => this.adapter;
            set
            {
                if (this.adapter != null)
                {
                    if (this.watcher != null)
                    {
                        this.adapter.UnregisterDataSetObserver(this.watcher);
                    }

                    foreach (var pair in this.pages.ToList())
                    {
                        this.adapter.DestroyItem(this, pair.Key, pair.Value);
                    }
                }

                this.pages.Clear();
                this.adapter = value;
                this.current = 0;
                if (value != null)
                {
                    value.RegisterDataSetObserver(this.watcher ??= new Watcher(this));
                    this.Populate();
                }
            }
        }

        public int CurrentItem
        {
            get => this.current;
            set => this.SetCurrentItem(value, false);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (this.adapter == null || this.adapter.Count == 0)
            {
                return;
            }

            item = Math.Max(0, Math.Min(this.adapter.Count - 1, item));
            var changed = item != this.current;
            this.current = item;
            this.Populate();
            if (changed)
            {
                this.PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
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
                if (!this.pages.ContainsKey(i))
                {
                    this.pages[i] = this.adapter.InstantiateItem(this, i);
                }
            }

            if (this.pages.TryGetValue(this.current, out var primary))
            {
                this.adapter.SetPrimaryItem(this, this.current, primary);
            }

            this.adapter.FinishUpdate(this);
        }

        sealed class Watcher : DataSetObserver
        {
            readonly ViewPager pager;

            public Watcher(ViewPager pager)
            {
                this.pager = pager;
            }

            public override void OnChanged()
            {
                foreach (var pair in this.pager.pages.ToList())
                {
                    if (this.pager.adapter.GetItemPosition(pair.Value) == PagerAdapter.PositionNone)
                    {
                        this.pager.pages.Remove(pair.Key);
                        this.pager.adapter.DestroyItem(this.pager, pair.Key, pair.Value);
                    }
                }

                this.pager.current = Math.Max(0, Math.Min(this.pager.current, this.pager.adapter.Count - 1));
                this.pager.Populate();
            }
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                this.Position = position;
            }

            public int Position { get; }
        }

        public partial class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels)
            {
                this.Position = position;
                this.PositionOffset = positionOffset;
                this.PositionOffsetPixels = positionOffsetPixels;
            }

            public int Position { get; }

            public float PositionOffset { get; }

            public int PositionOffsetPixels { get; }
        }

        public partial class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state)
            {
                this.State = state;
            }

            public int State { get; }
        }
    }
}

namespace AndroidX.Core.Content
{
    public partial class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (context == null)
            {
                throw new Java.Lang.NullPointerException("context");
            }

            return Device.ContentUri(authority, file);
        }
    }

    public partial class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.ColorValue(id);

        public static Permission CheckSelfPermission(Context context, string permission) => context.PackageManager.CheckPermission(permission, context.PackageName);
    }
}

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Content
{
    public abstract partial class ContentProvider : Java.Lang.Object
    {
    }
}
