/*
 * A view that redraws itself whenever the attached ViewPager selects a page, and once when
 * attached.
 */
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public class CirclePageIndicator : View
	{
		public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void SetViewPager(ViewPager viewPager)
		{
			viewPager.PageSelected += (_, _) => Invalidate();
			Invalidate();
		}
	}
}
