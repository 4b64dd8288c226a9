// Stand-in for Mono.Android: Android.Widget adapter views (ListView, ExpandableListView) and adapters; rows are asked of the adapter and kept as the list's children.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public partial interface IAdapter : IJavaObject
{
    int Count { get; }
    long GetItemId(int position);
    View GetView(int position, View convertView, ViewGroup parent);
    void RegisterDataSetObserver(DataSetObserver observer);
    void UnregisterDataSetObserver(DataSetObserver observer);
}

public partial interface IListAdapter : IAdapter { }

public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
{
    readonly List<DataSetObserver> observers = new List<DataSetObserver>();
    protected BaseAdapter() { }
    public abstract int Count { get; }
    public abstract long GetItemId(int position);
    public abstract View GetView(int position, View convertView, ViewGroup parent);
    public virtual void RegisterDataSetObserver(DataSetObserver observer) => this.observers.Add(observer);
    public virtual void UnregisterDataSetObserver(DataSetObserver observer) => this.observers.Remove(observer);
}

public partial class ArrayAdapter : BaseAdapter
{
    protected readonly List<object> items;
    readonly Context context;
    readonly int resource;

    protected ArrayAdapter(Context context, int resource, IEnumerable<object> objects)
    {
        this.context = context;
        this.resource = resource;
        this.items = objects.ToList();
    }

    public override int Count => this.items.Count;
    public override long GetItemId(int position) => position;
    /// <summary>
    /// convertView is ignored, so a new row is built on every call, whereas Android's ArrayAdapter
    /// reuses it.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent) => this.Row(this.resource, position, parent);

    View Row(int resource, int position, ViewGroup parent)
    {
        // For resource ids passing this test, a bare TextView with id Text1 is created instead of
        // inflating a layout.
        var view = (uint)resource >> 16 == 0x0109 ? new TextView(this.context) { Id = Android.Resource.Id.Text1 } : LayoutInflater.From(this.context).Inflate(resource, parent, false);
        var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
        // A row without a TextView is returned without text here; Android's ArrayAdapter throws
        // IllegalStateException in that case.
        if (text != null) text.Text = this.items[position]?.ToString();
        return view;
    }
}

public partial class ArrayAdapter<T>(Context context, int textViewResourceId, IList<T> objects) : ArrayAdapter(context, textViewResourceId, objects.Cast<object>());

public partial interface IExpandableListAdapter : IJavaObject
{
    int GroupCount { get; }
    int GetChildrenCount(int groupPosition);
    Java.Lang.Object GetGroup(int groupPosition);
    long GetGroupId(int groupPosition);
    long GetChildId(int groupPosition, int childPosition);
    View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
    View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    void OnGroupExpanded(int groupPosition);
    void OnGroupCollapsed(int groupPosition);
    void RegisterDataSetObserver(DataSetObserver observer);
    void UnregisterDataSetObserver(DataSetObserver observer);
}

public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
{
    readonly List<DataSetObserver> observers = new List<DataSetObserver>();
    protected BaseExpandableListAdapter() { }
    protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    public abstract int GroupCount { get; }
    public abstract int GetChildrenCount(int groupPosition);
    public abstract Java.Lang.Object GetGroup(int groupPosition);
    public abstract long GetGroupId(int groupPosition);
    public abstract long GetChildId(int groupPosition, int childPosition);
    public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
    public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
    public virtual void OnGroupExpanded(int groupPosition) { }
    public virtual void OnGroupCollapsed(int groupPosition) { }
    public virtual void RegisterDataSetObserver(DataSetObserver observer) => this.observers.Add(observer);
    public virtual void UnregisterDataSetObserver(DataSetObserver observer) => this.observers.Remove(observer);

    public virtual void NotifyDataSetChanged()
    {
        foreach (var o in this.observers.ToList()) o.OnChanged();
    }
}

public abstract partial class AdapterView : ViewGroup
{
    bool rebuilding;
    bool dirty;
    protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public View EmptyView { get; set; }
    public int FirstVisiblePosition { get; protected set; }
    public event EventHandler<ItemClickEventArgs> ItemClick;
    internal abstract IEnumerable<View> Rows();
    internal abstract int RowCount { get; }

    internal sealed class Observer : DataSetObserver
    {
        readonly AdapterView view;
        public Observer(AdapterView view) => this.view = view;
        public override void OnChanged() => this.view.Rebuild();
    }

    internal void Rebuild()
    {
        if (this.rebuilding)
        {
            this.dirty = true;
            return;
        }

        this.rebuilding = true;
        try
        {
            do
            {
                this.dirty = false;
                var rows = this.Rows().ToList();
                this.RemoveAllViews();
                foreach (var row in rows.Where(r => r != null))
                {
                    (row.Parent as ViewGroup)?.RemoveView(row);
                    base.AddView(row, -1, row.LayoutParameters);
                }
            }
            while (this.dirty);
        }
        finally
        {
            this.rebuilding = false;
        }

        // Only the empty view's visibility changes here; Android also hides the list itself while
        // the empty view is shown.
        if (this.EmptyView != null) this.EmptyView.Visibility = this.RowCount == 0 ? ViewStates.Visible : ViewStates.Gone;
        this.AfterRebuild();
    }

    internal virtual void AfterRebuild() { }

    public virtual bool PerformItemClick(View view, int position, long id)
    {
        if (this.ItemClick == null) return false;
        this.ItemClick(this, new ItemClickEventArgs(this, view, position, id));
        return true;
    }

    public partial class ItemClickEventArgs(AdapterView parent, View view, int position, long id) : EventArgs
    {
        public int Position { get; } = position;
    }
}

public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
{
    T adapter;
    Observer observer;
    protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public virtual T Adapter
    {
        get => this.adapter;
        set
        {
            if (this.adapter != null && this.observer != null) this.adapter.UnregisterDataSetObserver(this.observer);
            this.adapter = value;
            if (value != null) value.RegisterDataSetObserver(this.observer ??= new Observer(this));
            this.Rebuild();
        }
    }

    internal override int RowCount => this.adapter?.Count ?? 0;

    internal override IEnumerable<View> Rows()
    {
        // Every row is requested with a null convertView and all rows become children, whereas
        // Android creates only the rows on screen and recycles them.
        for (var i = 0; i < this.RowCount; i++) yield return this.adapter.GetView(i, null, this);
    }
}

public abstract partial class AbsListView : AdapterView<IListAdapter>
{
    protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public event EventHandler<ScrollEventArgs> Scroll;
    internal override void AfterRebuild() => this.RaiseScroll();

    internal void RaiseScroll()
    {
        var total = this.RowCount;
        this.FirstVisiblePosition = Math.Max(0, Math.Min(this.FirstVisiblePosition, total - 1));
        // All rows from FirstVisiblePosition to the end count as visible because nothing is laid
        // out: 10 rows at position 3 report 3, 7, 10, and no rows report 0, 0, 0; Android counts
        // only the rows on screen.
        this.Scroll?.Invoke(this, new ScrollEventArgs(this, this.FirstVisiblePosition, total - this.FirstVisiblePosition, total));
    }

    public partial class ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) : EventArgs
    {
        public int FirstVisibleItem { get; } = firstVisibleItem;
        public int VisibleItemCount { get; } = visibleItemCount;
        public int TotalItemCount { get; } = totalItemCount;
    }
}

public partial class ListView(Context context, IAttributeSet attrs) : AbsListView(context, attrs)
{
    internal readonly List<View> headers = new List<View>();
    internal readonly List<View> footers = new List<View>();
    public int HeaderViewsCount => this.headers.Count;

    public void AddFooterView(View v)
    {
        // Footers are kept apart from the adapter here, whereas Android wraps the adapter in a
        // HeaderViewListAdapter, so Adapter would return the wrapper.
        this.footers.Add(v);
        this.Rebuild();
    }

    public virtual void SetSelection(int position)
    {
        // Only FirstVisiblePosition is set and Scroll is raised; no item is selected, and
        // RaiseScroll clamps a position past the end to the last row.
        this.FirstVisiblePosition = position;
        this.RaiseScroll();
    }

    internal override IEnumerable<View> Rows() => this.headers.Concat(this.ContentRows()).Concat(this.footers);
    internal virtual IEnumerable<View> ContentRows() => base.Rows();
    internal View RowView(int position) => this.GetChildAt(this.headers.Count + position);
}

public partial class ExpandableListView(Context context, IAttributeSet attrs) : ListView(context, attrs)
{
    IExpandableListAdapter expandableAdapter;
    Observer expandableObserver;
    readonly HashSet<int> expanded = new HashSet<int>();
    public IExpandableListAdapter ExpandableListAdapter => this.expandableAdapter;
    public event EventHandler<GroupClickEventArgs> GroupClick;
    public event EventHandler<ChildClickEventArgs> ChildClick;
    public event EventHandler<GroupExpandEventArgs> GroupExpand;
    public event EventHandler<GroupCollapseEventArgs> GroupCollapse;

    public void SetAdapter(IExpandableListAdapter adapter)
    {
        if (this.expandableAdapter != null && this.expandableObserver != null) this.expandableAdapter.UnregisterDataSetObserver(this.expandableObserver);
        this.expandableAdapter = adapter;
        this.expanded.Clear();
        adapter?.RegisterDataSetObserver(this.expandableObserver ??= new Observer(this));
        this.Rebuild();
    }

    internal override int RowCount => this.expandableAdapter == null ? 0 : Enumerable.Range(0, this.expandableAdapter.GroupCount).Sum(g => 1 + (this.expanded.Contains(g) ? this.expandableAdapter.GetChildrenCount(g) : 0));

    internal override IEnumerable<View> ContentRows()
    {
        var a = this.expandableAdapter;
        if (a == null) yield break;
        var previous = this.Children.Where(v => v.listPosition.Group >= 0).GroupBy(v => v.listPosition).ToDictionary(p => p.Key, p => p.First());
        for (var g = 0; g < a.GroupCount; g++)
        {
            var isExpanded = this.expanded.Contains(g);
            yield return Mark(a.GetGroupView(g, isExpanded, previous.GetValueOrDefault((g, -1)), this), g, -1);
            if (isExpanded)
            {
                var count = a.GetChildrenCount(g);
                for (var c = 0; c < count; c++) yield return Mark(a.GetChildView(g, c, c == count - 1, previous.GetValueOrDefault((g, c)), this), g, c);
            }
        }
    }

    static View Mark(View view, int group, int child)
    {
        if (view != null) view.listPosition = (group, child);
        return view;
    }

    public bool IsGroupExpanded(int groupPosition) => this.expanded.Contains(groupPosition);
    public bool ExpandGroup(int groupPosition) => this.ExpandGroup(groupPosition, false);

    public bool ExpandGroup(int groupPosition, bool animate)
    {
        if (this.expandableAdapter == null || groupPosition < 0 || groupPosition >= this.expandableAdapter.GroupCount || !this.expanded.Add(groupPosition)) return false;
        this.expandableAdapter.OnGroupExpanded(groupPosition);
        this.GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
        this.Rebuild();
        return true;
    }

    public bool CollapseGroup(int groupPosition)
    {
        if (!this.expanded.Remove(groupPosition)) return false;
        this.expandableAdapter?.OnGroupCollapsed(groupPosition);
        this.GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(groupPosition));
        this.Rebuild();
        return true;
    }

    internal View GroupView(int groupPosition) => this.Children.FirstOrDefault(v => v.listPosition == (groupPosition, -1));

    public bool ClickGroup(int groupPosition)
    {
        var view = this.GroupView(groupPosition);
        var args = new GroupClickEventArgs(true, this, view, groupPosition, this.expandableAdapter?.GetGroupId(groupPosition) ?? groupPosition);
        if (this.GroupClick != null)
        {
            this.GroupClick(this, args);
            if (args.Handled) return true;
        }

        return this.expanded.Contains(groupPosition) ? this.CollapseGroup(groupPosition) : this.ExpandGroup(groupPosition);
    }

    internal bool ClickChild(View view, int groupPosition, int childPosition)
    {
        var args = new ChildClickEventArgs(true, this, view, groupPosition, childPosition, this.expandableAdapter?.GetChildId(groupPosition, childPosition) ?? childPosition);
        this.ChildClick?.Invoke(this, args);
        return this.ChildClick != null && args.Handled;
    }

    public partial class GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id) : EventArgs
    {
        public bool Handled { get; set; } = handled;
        public View ClickedView { get; } = clickedView;
        public int GroupPosition { get; } = groupPosition;
    }

    public partial class ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) : EventArgs
    {
        public bool Handled { get; set; } = handled;
    }

    public partial class GroupExpandEventArgs(int groupPosition) : EventArgs { }
    public partial class GroupCollapseEventArgs(int groupPosition) : EventArgs { }
}
