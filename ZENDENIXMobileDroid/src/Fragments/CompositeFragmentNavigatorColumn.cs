using System.Collections.Generic;

using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid.Fragments
{
    /// <summary>
    /// One column of a composite; of its fragments one shows at a time.
    /// </summary>
    public class CompositeFragmentNavigatorColumn
    {
        public CompositeFragmentNavigatorColumn(RelativeLayout columnLayout)
        {
            ColumnLayout = columnLayout;
        }

        public RelativeLayout ColumnLayout { get; }

        public List<EmbeddedCompositeFragment> Fragments { get; } = new List<EmbeddedCompositeFragment>();

        /// <summary>
        /// The fragment's layout moves into this column.
        /// </summary>
        public void AddFragment(EmbeddedCompositeFragment fragment)
        {
            Fragments.Add(fragment);
            if (fragment.Layout.Parent != ColumnLayout)
            {
                (fragment.Layout.Parent as ViewGroup)?.RemoveView(fragment.Layout);
                ColumnLayout.AddView(fragment.Layout);
            }
        }
    }
}
