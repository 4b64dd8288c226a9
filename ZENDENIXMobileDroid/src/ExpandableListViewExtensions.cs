/*
 * Expands every group of an expandable list; an adapter must already be set.
 */
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public static class ExpandableListViewExtensions
	{
		public static void ExpandAllGroups(this ExpandableListView listView)
		{
			for (var i = 0; i < listView.ExpandableListAdapter.GroupCount; i++)
			{
				listView.ExpandGroup(i);
			}
		}
	}
}
