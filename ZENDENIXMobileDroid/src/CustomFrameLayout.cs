using Android.Util;
using Android.Widget;

namespace Android.Utilities
{
	/// <summary>
	/// A frame that carries its dialog's width limit, MaxWidth pixels; -1 means none.
	/// </summary>
	public class CustomFrameLayout : FrameLayout
	{
		public CustomFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{ }

		public int MaxWidth { get; set; } = -1;
	}
}
