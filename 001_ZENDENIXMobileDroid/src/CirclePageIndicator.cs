using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public class CirclePageIndicator : View
	{
		private ViewPager viewPager;

		public int PageCount => viewPager?.Adapter?.Count ?? 0;
		public int CurrentPage => viewPager?.CurrentItem ?? 0;

		public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void SetViewPager(ViewPager viewPager)
		{
			this.viewPager = viewPager;
			viewPager.PageSelected += (_, _) => Invalidate();
			Invalidate();
		}
	}
}
