/*
 * Base for expandable settings lists whose groups come from a subclass. CreateGroups builds the
 * group list lazily on first access. NotifyDataSetChanged drops the list, so the next access
 * rebuilds it from current data. A child's convertView is recycled only when the subclass's
 * ReuseChildView accepts it, and every returned child is refreshed through UpdateChildView. Group
 * and child ids are simply their positions.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// An expandable list of typed group headers. The groups are built on first use and again
    /// after every NotifyDataSetChanged.
    /// </summary>
    public abstract class BaseListExpandableAdapter<T> : BaseExpandableListAdapter
    {
        /// <summary>
        /// Null means not built yet; only the Groups getter fills it.
        /// </summary>
        private List<GroupHeader<T>> groups;

        protected BaseListExpandableAdapter() { }

        protected BaseListExpandableAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected LayoutInflater LayoutInflater => ApplicationContext.Activity.LayoutInflater;

        private List<GroupHeader<T>> Groups
        {
            get
            {
                if (groups == null)
                {
                    groups = CreateGroups();
                }
                return groups;
            }
        }

        protected abstract List<GroupHeader<T>> CreateGroups();

        protected abstract bool ReuseChildView(View convertView, int groupPosition, int childPosition);

        protected abstract View CreateChildView(int groupPosition, int childPosition);

        protected abstract void UpdateChildView(View view, int groupPosition, int childPosition);

        protected GroupHeader<T> GetGroupAt(int groupPosition) => Groups[groupPosition];

        public override int GroupCount => Groups.Count;

        /// <summary>
        /// A group's child count is its Expandable value, so a group whose Expandable is 0 shows no
        /// children.
        /// </summary>
        public override int GetChildrenCount(int groupPosition) => Groups[groupPosition].Expandable;

        public override Java.Lang.Object GetGroup(int groupPosition) => Groups[groupPosition].Title;

        public override long GetGroupId(int groupPosition) => groupPosition;

        public override long GetChildId(int groupPosition, int childPosition) => childPosition;

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A null convertView always goes to CreateChildView; a non-null one is reused only
            // when ReuseChildView returns true.
            var view = convertView != null && ReuseChildView(convertView, groupPosition, childPosition)
                ? convertView
                : CreateChildView(groupPosition, childPosition);
            // Runs for both new and reused views, so UpdateChildView must set every field it shows
            // or stale values from a recycled row remain.
            UpdateChildView(view, groupPosition, childPosition);
            return view;
        }

        public override void NotifyDataSetChanged()
        {
            // Cleared before the base call, so when the list view re-queries after the
            // notification it sees freshly built groups.
            groups = null;
            base.NotifyDataSetChanged();
        }

        protected View InflateGroupView(GroupHeaderArgs args)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.settings_group_header, null);
            view.FindViewById<TextView>(Resource.Id.Title).Text = args.Title;
            view.FindViewById<CachedImageView>(Resource.Id.ExpandCollapseIndicator)
                .SetImageResource(args.IsExpanded ? Resource.Drawable.settings_group_expanded : Resource.Drawable.settings_group_collapsed);
            // The blue background applies only to an expanded header that asks for it; otherwise
            // the layout's own background stays.
            if (args.IsExpanded && args.ExpandedHeaderIsBlue)
            {
                view.SetBackgroundColor(Resource.Color.settings_group_expanded_background);
            }
            return view;
        }
    }
}
