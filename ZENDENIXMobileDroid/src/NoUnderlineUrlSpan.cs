/*
 * A link span drawn like a normal URLSpan, except that underlining is turned off after the base
 * styling.
 */
using Android.Text;
using Android.Text.Style;

namespace ZENDENIX.Mobile.Droid
{
	public class NoUnderlineUrlSpan : URLSpan
	{
		public NoUnderlineUrlSpan(string url) : base(url)
		{
		}

		public override void UpdateDrawState(TextPaint ds)
		{
			base.UpdateDrawState(ds);
			ds.UnderlineText = false;
		}
	}
}
