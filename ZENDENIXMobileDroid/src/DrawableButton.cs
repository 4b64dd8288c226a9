/*
 * A Button subclass that layouts can name, with only the attribute constructor.
 */
using Android.Util;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public class DrawableButton : Button
	{
		public DrawableButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{ }
	}
}
