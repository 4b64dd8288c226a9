/*
 * Keeps a composite's columns, adds their children to a fragment manager in one transaction, and
 * switches which ones show. The search-results view toggles between map and list, and the ambient
 * column switches between full width and a sliver, after which the owner's resize callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Views;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// Lays out a composite's columns: creates one child fragment per embedded fragment, tagged
    /// with its full type name, and decides which of them show.
    /// </summary>
    public class CompositeFragmentNavigator
    {
        /// <summary>
        /// Every CompositeFragmentType value is listed; AddFragments looks types up here without a
        /// fallback.
        /// </summary>
        static readonly Dictionary<CompositeFragmentType, Type> FragmentTypes = new Dictionary<CompositeFragmentType, Type>
        {
            { CompositeFragmentType.Ambient, typeof(TabletAmbientVerticalFragment) },
            { CompositeFragmentType.Map, typeof(TabletPropertyMapFragment) },
            { CompositeFragmentType.List, typeof(TabletPropertyListFragment) },
            { CompositeFragmentType.Details, typeof(PropertyDetailsFragment) },
            { CompositeFragmentType.TrafficCountDetails, typeof(TrafficCountDetailsFragment) }
        };

        readonly List<CompositeFragmentNavigatorColumn> columns = new List<CompositeFragmentNavigatorColumn>();
        readonly Action columnsResized;

        public CompositeFragmentNavigator(Action columnsResized)
        {
            this.columnsResized = columnsResized;
        }

        /// <summary>
        /// Starts as Visible, the enum's first value, until UpdateAmbientColumnDisplay sets it.
        /// </summary>
        public AmbientColumnDisplayMode AmbientColumnDisplay { get; private set; }

        /// <summary>
        /// Starts on the map; ToggleMapOrList flips it between Map and List.
        /// </summary>
        public CompositeFragmentType SearchResultsView { get; private set; } = CompositeFragmentType.Map;

        public void AddColumn(CompositeFragmentNavigatorColumn column)
        {
            columns.Add(column);
        }

        public void AddFragments(FragmentManager manager)
        {
            var transaction = manager.BeginTransaction();
            foreach (var embedded in columns.SelectMany(c => c.Fragments))
            {
                var type = FragmentTypes[embedded.Type];
                // Children restored with the composite are kept.
                if (manager.FindFragmentByTag(type.FullName) == null)
                {
                    // Each child is added to its column's frame by id and created through its
                    // parameterless constructor.
                    transaction.Add(embedded.Layout.Id, (Fragment)Activator.CreateInstance(type), type.FullName);
                }
            }

            // The commit allows state loss, and pending transactions run at once, so the children
            // exist before visibility is set and before the composite's Initialize.
            transaction.CommitAllowingStateLoss();
            manager.ExecutePendingTransactions();
            UpdateVisibility();
        }

        public void ToggleMapOrList()
        {
            SearchResultsView = SearchResultsView == CompositeFragmentType.List ? CompositeFragmentType.Map : CompositeFragmentType.List;
            UpdateVisibility();
        }

        /// <summary>
        /// Visible gives the ambient column its full width; a sliver keeps only the strip with the indicator.
        /// </summary>
        public void UpdateAmbientColumnDisplay(AmbientColumnDisplayMode mode, bool animate = false, Action completed = null)
        {
            AmbientColumnDisplay = mode;

            // Needs a column holding the ambient fragment; First throws InvalidOperationException
            // when none does.
            var column = columns.First(c => c.Fragments.Any(f => f.Type == CompositeFragmentType.Ambient));
            var visible = mode == AmbientColumnDisplayMode.Visible;
            var width = column.ColumnLayout.Resources.GetDimension(visible ? Resource.Dimension.tablet_ambient_column_width : Resource.Dimension.tablet_ambient_sliver_width);
            // Width comes from the dimension resources in pixels; the column is laid out again,
            // and in sliver mode the ambient frame is hidden so only the column strip remains.
            column.ColumnLayout.LayoutParameters.Width = (int)width;
            column.ColumnLayout.RequestLayout();
            column.Fragments.First(f => f.Type == CompositeFragmentType.Ambient).Layout.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;

            // The resize callback runs before the completion callback, both synchronously.
            columnsResized?.Invoke();
            completed?.Invoke();
        }

        /// <summary>
        /// In a column of several fragments the search results view shows, or else the details.
        /// </summary>
        void UpdateVisibility()
        {
            foreach (var column in columns)
            {
                foreach (var embedded in column.Fragments)
                {
                    // For example, a column of Map, List and Details with List as the results view
                    // shows List and Details and hides Map; a one-fragment column always shows.
                    var shown = column.Fragments.Count == 1 || embedded.Type == SearchResultsView || embedded.Type == CompositeFragmentType.Details;
                    embedded.Layout.Visibility = shown ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }
    }
}
