/*
 * A layout inflater factory that creates plain text views, buttons and edit fields itself and
 * gives them one cached sans-serif typeface.
 */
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
			if (defaultTypeface == null)
			{
				defaultTypeface = Typeface.Create("sans-serif", TypefaceStyle.Normal);
			}
			return defaultTypeface;
		}

		public View OnCreateView(string name, Context context, IAttributeSet attrs)
		{
			// Names must match exactly; any other tag gets null, which leaves creation to the
			// inflater.
			TextView view = name == "TextView" ? new TextView(context, attrs) : name == "Button" ? new Button(context, attrs) : name == "EditText" ? new EditText(context, attrs) : null;
			view?.SetTypeface(GetDefaultTypeface(context), TypefaceStyle.Normal);
			return view;
		}
	}
}
