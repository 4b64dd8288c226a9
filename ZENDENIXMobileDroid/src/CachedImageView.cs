/*
 * An ImageView subclass that layouts can name, with only the attribute constructor.
 */
using Android.Util;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public class CachedImageView : ImageView
	{
		public CachedImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{ }
	}
}
