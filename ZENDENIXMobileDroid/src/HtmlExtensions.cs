/*
 * Helpers for HTML text: parsing a string as legacy-mode HTML, and redrawing a TextView's links
 * without underlines.
 */
using Android.Text;
using Android.Text.Style;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
	public static class HtmlExtensions
	{
		public static ISpanned ToHtml(this string html)
		{
			// Null is parsed as an empty string, so callers get empty spanned text rather than a
			// failure.
			return Html.FromHtml(html ?? string.Empty, FromHtmlOptions.ModeLegacy);
		}

		public static void StripUnderlinesFromLinks(this TextView textView)
		{
			var spannable = new SpannableString(textView.TextFormatted);
			foreach (URLSpan span in spannable.GetSpans(0, spannable.Length(), Java.Lang.Class.FromType(typeof(URLSpan))))
			{
				var start = spannable.GetSpanStart(span);
				var end = spannable.GetSpanEnd(span);
				spannable.RemoveSpan(span);
				// The replacement covers the same range with the same URL, so the link keeps
				// working and only its drawing changes.
				spannable.SetSpan(new NoUnderlineUrlSpan(span.URL), start, end, SpanTypes.ExclusiveExclusive);
			}
			textView.TextFormatted = spannable;
		}
	}
}
