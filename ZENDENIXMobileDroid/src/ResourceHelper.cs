/*
 * Lets a drawable resource id be turned into a Drawable through the application context, with no
 * activity needed.
 */
using Android.Graphics.Drawables;

namespace ZENDENIX.Mobile.Droid
{
    public static class ResourceHelper
    {
        public static Drawable GetDrawable(this int resourceId)
        {
            return Android.App.Application.Context.GetDrawable(resourceId);
        }
    }
}
