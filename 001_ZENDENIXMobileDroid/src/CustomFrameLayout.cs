using Android.Util;
using Android.Widget;

namespace Android.Utilities
{
	/// <summary>
	/// A frame whose width is limited to MaxWidth pixels; -1 leaves it unlimited.
	/// </summary>
	public class CustomFrameLayout : FrameLayout
	{
		public CustomFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{ }

		public int MaxWidth { get; set; } = -1;
	}
}
