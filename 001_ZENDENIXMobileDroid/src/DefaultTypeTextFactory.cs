using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public class DefaultTypeTextFactory : Java.Lang.Object, LayoutInflater.IFactory
	{
		private static Typeface defaultTypeface;

		public static Typeface GetDefaultTypeface(Context context)
		{
			return defaultTypeface ??= Typeface.Create("sans-serif", TypefaceStyle.Normal);
		}

		public View OnCreateView(string name, Context context, IAttributeSet attrs)
		{
			TextView view = name switch
			{
				"TextView" => new TextView(context, attrs),
				"Button" => new Button(context, attrs),
				"EditText" => new EditText(context, attrs),
				_ => null,
			};
			view?.SetTypeface(GetDefaultTypeface(context), TypefaceStyle.Normal);
			return view;
		}
	}
}
