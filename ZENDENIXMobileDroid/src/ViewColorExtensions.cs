/*
 * Each method looks up the colour resource through ContextCompat.GetColor with the view's own
 * context, wraps the returned packed ARGB int in a Color and passes it to the view's built-in
 * setter.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// Colour setters taking a colour resource id (Resource.Color.*).
    /// </summary>
    public static class ViewColorExtensions
    {
        public static void SetBackgroundColor(this View view, int colorResourceId)
        {
            view.SetBackgroundColor(new Color(ContextCompat.GetColor(view.Context, colorResourceId)));
        }

        public static void SetTextColor(this TextView view, int colorResourceId)
        {
            view.SetTextColor(new Color(ContextCompat.GetColor(view.Context, colorResourceId)));
        }
    }
}
