/*
 * Draws map marker bitmaps from a background drawable with centred, coloured text over it.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ZENDENIX.Mobile.Droid.Controls
{
    /// <summary>
    /// Map marker icons made of a background drawable with text on it.
    /// </summary>
    public class MapIconFactory
    {
        public enum MapIconContainerType
        {
            CenterText
        }

        public Bitmap CreateIcon(MapIconContainerType type, Drawable background, string text, int colorResId)
        {
            // Both sides are at least 48 pixels, so drawables without an intrinsic size (which
            // report -1) still get a usable bitmap.
            int width = Math.Max(background.IntrinsicWidth, 48);
            int height = Math.Max(background.IntrinsicHeight, 48);
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            background.SetBounds(0, 0, width, height);
            background.Draw(canvas);

            var paint = new Paint { AntiAlias = true, TextSize = height / 3f, TextAlign = Paint.Align.Center };
            paint.Color = new Color(ApplicationContext.Activity.Resources.GetColor(colorResId));
            // Centres the text vertically: ascent is negative, so with height 48, ascent -15 and
            // descent 4 the baseline is (48 + 15 - 4) / 2 = 29.5.
            canvas.DrawText(text, width / 2f, (height - paint.Ascent() - paint.Descent()) / 2f, paint);
            return bitmap;
        }
    }
}
