// Stand-in for Mono.Android: the drawing members of views, windows, displays and resources (colors, drawables, bitmaps, typefaces are kept as state; nothing is drawn).
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;

namespace Android.Views
{
    public partial class View
    {
        Drawable background;

        public Drawable Background
        {
            get => this.background;
            set => this.background = value;
        }

        public Color BackgroundColor { get; private set; }

        public virtual void SetBackgroundColor(Color color)
        {
            this.BackgroundColor = color;
            this.background = new ColorDrawable(color);
        }

        public void SetBackgroundDrawable(Drawable d) => this.background = d;

        public Bitmap DrawingCache => this.DrawingCacheEnabled ? Bitmap.CreateBitmap(Math.Max(1, this.Width), Math.Max(1, this.Height), Bitmap.Config.Argb8888) : null;

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual void Draw(Canvas canvas) => this.OnDraw(canvas);
    }

    public partial class Window
    {
        public Drawable BackgroundDrawable { get; private set; }

        public void SetBackgroundDrawable(Drawable drawable) => this.BackgroundDrawable = drawable;
    }

    public partial class Display
    {
        public void GetSize(Point outSize)
        {
            outSize.X = this.Width;
            outSize.Y = this.Height;
        }
    }
}

namespace Android.Widget
{
    public partial class TextView
    {
        public Color CurrentTextColor { get; private set; } = Color.Black;

        public Typeface Typeface { get; set; }

        public void SetTextColor(Color color) => this.CurrentTextColor = color;

        public void SetTypeface(Typeface tf, TypefaceStyle style) => this.Typeface = tf;

        public void SetTypeface(Typeface tf) => this.Typeface = tf;

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
        }
    }

    public partial class ImageView
    {
        public Drawable Drawable { get; private set; }

        public Android.Net.Uri ImageUri { get; private set; }

        public virtual void SetImageURI(Android.Net.Uri uri) => this.ImageUri = uri;
    }

    public partial class ProgressBar
    {
        public Drawable ProgressDrawable { get; set; }
    }

    public partial class SeekBar
    {
        public Drawable Thumb { get; private set; }

        public void SetThumb(Drawable thumb) => this.Thumb = thumb;
    }

    public partial class ExpandableListView
    {
    }

    public partial class ListView
    {
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public Color GetColor(int id) => new Color(this.ColorValue(id));

        public Color GetColor(int id, Theme theme) => this.GetColor(id);

        public Drawable GetDrawable(int id) => this.DrawableFor(id);

        public Drawable GetDrawable(int id, Theme theme) => this.DrawableFor(id);

        internal Drawable DrawableFor(int id)
        {
            var (kind, name) = Device.ResourceName(id);
            if (kind == null)
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }

            var value = kind == "color" || kind == "drawable" ? this.RawValue(kind, name) : null;
            return value != null && value.StartsWith("#") ? new ColorDrawable(new Color(ParseColor(value))) : new BitmapDrawable(this, BitmapFactory.DecodeResource(this, id));
        }
    }
}

namespace Android.Content
{
    public abstract partial class Context
    {
        public Drawable GetDrawable(int id) => this.Resources.GetDrawable(id);

        public Color GetColor(int id) => this.Resources.GetColor(id);
    }
}

namespace AndroidX.Core.Content
{
    public partial class ContextCompat
    {
        public static Drawable GetDrawable(Android.Content.Context context, int id) => context.Resources.GetDrawable(id);
    }
}
