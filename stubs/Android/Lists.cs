// Stand-in for Mono.Android: Android.Widget adapter views (ListView, ExpandableListView, Spinner) and adapters; rows are asked of the adapter and kept as the list's children.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Database
{
    public partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }
}

namespace Android.Widget
{
    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }

        bool HasStableIds { get; }

        bool IsEmpty { get; }

        int ViewTypeCount { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        int GetItemViewType(int position);

        View GetView(int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public partial interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();

        bool IsEnabled(int position);
    }

    public partial interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public virtual bool HasStableIds => false;

        public virtual bool IsEmpty => this.Count == 0;

        public virtual int ViewTypeCount => 1;

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public virtual int GetItemViewType(int position) => 0;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => this.GetView(position, convertView, parent);

        public virtual bool AreAllItemsEnabled() => true;

        public virtual bool IsEnabled(int position) => true;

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

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] == null ? null : new Java.Lang.String(this[position].ToString()));
    }

    public partial class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> items;
        readonly Context context;
        readonly int resource;
        int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<object>())
        {
        }

        protected ArrayAdapter(Context context, int resource, IEnumerable<object> objects)
        {
            this.context = context;
            this.resource = resource;
            this.dropDownResource = resource;
            this.items = objects.ToList();
        }

        public override int Count => this.items.Count;

        public override Java.Lang.Object GetItem(int position) => this.items[position] as Java.Lang.Object ?? new Java.Lang.String(this.items[position]?.ToString());

        public override long GetItemId(int position) => position;

        public void Clear()
        {
            this.items.Clear();
            this.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent) => this.Row(this.resource, position, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => this.Row(this.dropDownResource, position, parent);

        View Row(int resource, int position, ViewGroup parent)
        {
            var view = (uint)resource >> 16 == 0x0109 ? new TextView(this.context) { Id = Android.Resource.Id.Text1 } : LayoutInflater.From(this.context).Inflate(resource, parent, false);
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null)
            {
                text.Text = this.items[position]?.ToString();
            }

            return view;
        }
    }

    public partial class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, new List<object>())
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.Cast<object>())
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects.Cast<object>())
        {
        }

        public new T GetItem(int position) => (T)this.items[position];

        public void Add(T item)
        {
            this.items.Add(item);
            this.NotifyDataSetChanged();
        }
    }

    public partial interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }

        bool HasStableIds { get; }

        bool IsEmpty { get; }

        int GetChildrenCount(int groupPosition);

        Java.Lang.Object GetGroup(int groupPosition);

        Java.Lang.Object GetChild(int groupPosition, int childPosition);

        long GetGroupId(int groupPosition);

        long GetChildId(int groupPosition, int childPosition);

        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        bool IsChildSelectable(int groupPosition, int childPosition);

        bool AreAllItemsEnabled();

        void OnGroupExpanded(int groupPosition);

        void OnGroupCollapsed(int groupPosition);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseExpandableListAdapter()
        {
        }

        protected BaseExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int GroupCount { get; }

        public abstract bool HasStableIds { get; }

        public virtual bool IsEmpty => this.GroupCount == 0;

        public abstract int GetChildrenCount(int groupPosition);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public virtual bool AreAllItemsEnabled() => true;

        public virtual void OnGroupExpanded(int groupPosition)
        {
        }

        public virtual void OnGroupCollapsed(int groupPosition)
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

    public abstract partial class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        bool rebuilding;
        bool dirty;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public View EmptyView { get; set; }

        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;

        public int FirstVisiblePosition { get; protected set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        internal abstract IEnumerable<View> Rows();

        internal abstract int RowCount { get; }

        internal sealed class Observer : DataSetObserver
        {
            readonly AdapterView view;

            public Observer(AdapterView view)
            {
                this.view = view;
            }

            public override void OnChanged() => this.view.Rebuild();

            public override void OnInvalidated() => this.view.Rebuild();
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

            if (this.EmptyView != null)
            {
                this.EmptyView.Visibility = this.RowCount == 0 ? ViewStates.Visible : ViewStates.Gone;
            }

            this.AfterRebuild();
        }

        internal virtual void AfterRebuild()
        {
        }

        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (this.ItemClick == null)
            {
                return false;
            }

            this.ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal void RaiseSelected(int position)
        {
            this.SelectedItemPosition = position;
            if (position == InvalidPosition)
            {
                this.NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            }
            else
            {
                this.ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, this is Spinner ? this.GetChildAt(0) : this.GetChildAt(position), position, position));
            }
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                this.Parent = parent;
                this.View = view;
                this.Position = position;
                this.Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                this.Handled = handled;
                this.Parent = parent;
                this.View = view;
                this.Position = position;
                this.Id = id;
            }

            public bool Handled { get; set; }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                this.Parent = parent;
                this.View = view;
                this.Position = position;
                this.Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public partial class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent)
            {
                this.Parent = parent;
            }

            public AdapterView Parent { get; }
        }
    }

    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        Observer observer;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual T Adapter
        {
            get => this.adapter;
            set
            {
                if (this.adapter != null && this.observer != null)
                {
                    this.adapter.UnregisterDataSetObserver(this.observer);
                }

                this.adapter = value;
                if (value != null)
                {
                    value.RegisterDataSetObserver(this.observer ??= new Observer(this));
                }

                this.Rebuild();
            }
        }

        internal override int RowCount => this.adapter?.Count ?? 0;

        internal override IEnumerable<View> Rows()
        {
            for (var i = 0; i < this.RowCount; i++)
            {
                yield return this.adapter.GetView(i, null, this);
            }
        }

        public int Count => this.RowCount;
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ScrollEventArgs> Scroll;

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        internal override void AfterRebuild() => this.RaiseScroll();

        internal void RaiseScroll()
        {
            var total = this.RowCount;
            this.FirstVisiblePosition = Math.Max(0, Math.Min(this.FirstVisiblePosition, total - 1));
            this.Scroll?.Invoke(this, new ScrollEventArgs(this, this.FirstVisiblePosition, total - this.FirstVisiblePosition, total));
        }

        public partial class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                this.View = view;
                this.FirstVisibleItem = firstVisibleItem;
                this.VisibleItemCount = visibleItemCount;
                this.TotalItemCount = totalItemCount;
            }

            public AbsListView View { get; }

            public int FirstVisibleItem { get; }

            public int VisibleItemCount { get; }

            public int TotalItemCount { get; }
        }

        public partial class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState)
            {
                this.View = view;
                this.ScrollState = scrollState;
            }

            public AbsListView View { get; }

            public ScrollState ScrollState { get; }
        }
    }

    public partial class ListView : AbsListView
    {
        internal readonly List<View> headers = new List<View>();
        internal readonly List<View> footers = new List<View>();

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int HeaderViewsCount => this.headers.Count;

        public void AddFooterView(View v)
        {
            this.footers.Add(v);
            this.Rebuild();
        }

        public virtual void SetSelection(int position)
        {
            this.FirstVisiblePosition = position;
            this.SelectedItemPosition = position;
            this.RaiseScroll();
        }

        internal override IEnumerable<View> Rows() => this.headers.Concat(this.ContentRows()).Concat(this.footers);

        internal virtual IEnumerable<View> ContentRows() => base.Rows();

        internal View RowView(int position) => this.GetChildAt(this.headers.Count + position);
    }

    public partial class ExpandableListView : ListView
    {
        IExpandableListAdapter expandableAdapter;
        Observer expandableObserver;
        readonly HashSet<int> expanded = new HashSet<int>();

        public ExpandableListView(Context context) : base(context)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IExpandableListAdapter ExpandableListAdapter => this.expandableAdapter;

        public event EventHandler<GroupClickEventArgs> GroupClick;

        public event EventHandler<ChildClickEventArgs> ChildClick;

        public event EventHandler<GroupExpandEventArgs> GroupExpand;

        public event EventHandler<GroupCollapseEventArgs> GroupCollapse;

        public void SetAdapter(IExpandableListAdapter adapter)
        {
            if (this.expandableAdapter != null && this.expandableObserver != null)
            {
                this.expandableAdapter.UnregisterDataSetObserver(this.expandableObserver);
            }

            this.expandableAdapter = adapter;
            this.expanded.Clear();
            adapter?.RegisterDataSetObserver(this.expandableObserver ??= new Observer(this));
            this.Rebuild();
        }

        internal override int RowCount => this.expandableAdapter == null ? 0 : Enumerable.Range(0, this.expandableAdapter.GroupCount).Sum(g => 1 + (this.expanded.Contains(g) ? this.expandableAdapter.GetChildrenCount(g) : 0));

        internal override IEnumerable<View> ContentRows()
        {
            var a = this.expandableAdapter;
            if (a == null)
            {
                yield break;
            }

            var previous = this.Children.Where(v => v.listPosition.Group >= 0).GroupBy(v => v.listPosition).ToDictionary(p => p.Key, p => p.First());
            for (var g = 0; g < a.GroupCount; g++)
            {
                var isExpanded = this.expanded.Contains(g);
                yield return Mark(a.GetGroupView(g, isExpanded, previous.GetValueOrDefault((g, -1)), this), g, -1);
                if (isExpanded)
                {
                    var count = a.GetChildrenCount(g);
                    for (var c = 0; c < count; c++)
                    {
                        yield return Mark(a.GetChildView(g, c, c == count - 1, previous.GetValueOrDefault((g, c)), this), g, c);
                    }
                }
            }
        }

        static View Mark(View view, int group, int child)
        {
            if (view != null)
            {
                view.listPosition = (group, child);
            }

            return view;
        }

        public bool IsGroupExpanded(int groupPosition) => this.expanded.Contains(groupPosition);

        public bool ExpandGroup(int groupPosition) => this.ExpandGroup(groupPosition, false);

        public bool ExpandGroup(int groupPosition, bool animate)
        {
            if (this.expandableAdapter == null || groupPosition < 0 || groupPosition >= this.expandableAdapter.GroupCount || !this.expanded.Add(groupPosition))
            {
                return false;
            }

            this.expandableAdapter.OnGroupExpanded(groupPosition);
            this.GroupExpand?.Invoke(this, new GroupExpandEventArgs(groupPosition));
            this.Rebuild();
            return true;
        }

        public bool CollapseGroup(int groupPosition)
        {
            if (!this.expanded.Remove(groupPosition))
            {
                return false;
            }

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
                if (args.Handled)
                {
                    return true;
                }
            }

            return this.expanded.Contains(groupPosition) ? this.CollapseGroup(groupPosition) : this.ExpandGroup(groupPosition);
        }

        internal bool ClickChild(View view, int groupPosition, int childPosition)
        {
            var args = new ChildClickEventArgs(true, this, view, groupPosition, childPosition, this.expandableAdapter?.GetChildId(groupPosition, childPosition) ?? childPosition);
            this.ChildClick?.Invoke(this, args);
            return this.ChildClick != null && args.Handled;
        }

        public partial class GroupClickEventArgs : EventArgs
        {
            public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id)
            {
                this.Handled = handled;
                this.Parent = parent;
                this.ClickedView = clickedView;
                this.GroupPosition = groupPosition;
                this.Id = id;
            }

            public bool Handled { get; set; }

            public ExpandableListView Parent { get; }

            public View ClickedView { get; }

            public int GroupPosition { get; }

            public long Id { get; }
        }

        public partial class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            {
                this.Handled = handled;
                this.Parent = parent;
                this.ClickedView = clickedView;
                this.GroupPosition = groupPosition;
                this.ChildPosition = childPosition;
                this.Id = id;
            }

            public bool Handled { get; set; }

            public ExpandableListView Parent { get; }

            public View ClickedView { get; }

            public int GroupPosition { get; }

            public int ChildPosition { get; }

            public long Id { get; }
        }

        public partial class GroupExpandEventArgs : EventArgs
        {
            public GroupExpandEventArgs(int groupPosition)
            {
                this.GroupPosition = groupPosition;
            }

            public int GroupPosition { get; }
        }

        public partial class GroupCollapseEventArgs : EventArgs
        {
            public GroupCollapseEventArgs(int groupPosition)
            {
                this.GroupPosition = groupPosition;
            }

            public int GroupPosition { get; }
        }
    }

    public partial class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                if (value != null && value.Count > 0 && this.SelectedItemPosition == InvalidPosition)
                {
                    this.RaiseSelected(0);
                }
            }
        }

        internal override IEnumerable<View> Rows()
        {
            if (this.Adapter != null && this.SelectedItemPosition >= 0 && this.SelectedItemPosition < this.Adapter.Count)
            {
                yield return this.Adapter.GetView(this.SelectedItemPosition, null, this);
            }
        }

        public void SetSelection(int position) => this.SetSelection(position, false);

        public void SetSelection(int position, bool animate)
        {
            if (position == this.SelectedItemPosition)
            {
                return;
            }

            this.SelectedItemPosition = position;
            this.Rebuild();
            this.RaiseSelected(position);
        }
    }
}
