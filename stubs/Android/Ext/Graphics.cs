// Stand-in for Mono.Android: Android.Graphics (bitmaps decoded, scaled, rotated, drawn and encoded by SkiaSharp).
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics;

public partial struct Color
{
    readonly int argb;
    public Color(int argb) => this.argb = argb;
    public int ToArgb() => this.argb;
    public static implicit operator int(Color color) => color.argb;
    public static Color Transparent => new Color(0);
    public static Color Black => new Color(unchecked((int)0xFF000000));
}

public partial class Point : Java.Lang.Object
{
    public Point() { }

    public Point(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }

    public int X { get; set; }
    public int Y { get; set; }
}

public partial class Rect(int left, int top, int right, int bottom) : Java.Lang.Object
{
    public int Left { get; } = left;
    public int Top { get; } = top;
    public int Right { get; } = right;
    public int Bottom { get; } = bottom;
}

public partial class Matrix : Java.Lang.Object
{
    internal SKMatrix Sk = SKMatrix.Identity;

    public bool PostRotate(float degrees)
    {
        this.Sk = this.Sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
        return true;
    }
}

public partial class Bitmap : Java.Lang.Object
{
    internal SKBitmap Sk;
    internal Bitmap(SKBitmap bitmap) => this.Sk = bitmap;
    public int Width => this.Sk.Width;
    public int Height => this.Sk.Height;

    protected override void Dispose(bool disposing)
    {
        this.Sk?.Dispose();
        this.Sk = null;
        base.Dispose(disposing);
    }

    /// <summary>
    /// This stub does not check quality, unlike Android, which throws IllegalArgumentException when
    /// quality is outside 0..100.
    /// </summary>
    public bool Compress(CompressFormat format, int quality, Stream stream)
    {
        using var image = SKImage.FromBitmap(this.Sk);
        using var data = image.Encode(format.Sk, quality);
        if (data == null) return false;
        data.SaveTo(stream);
        return true;
    }

    public static Bitmap CreateBitmap(int width, int height, Config config)
    {
        var bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
        bitmap.Erase(SKColors.Transparent);
        return new Bitmap(bitmap);
    }

    /// <summary>
    /// This stub has no bounds check and always makes a new bitmap. Android throws
    /// IllegalArgumentException when x + width or y + height exceeds the source. For an immutable
    /// source copied whole with no transform, Android returns the source itself.
    /// </summary>
    public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
    {
        var matrix = m?.Sk ?? SKMatrix.Identity;
        var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
        var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), source.Sk.ColorType, source.Sk.AlphaType);
        result.Erase(SKColors.Transparent);
        using (var canvas = new SKCanvas(result))
        using (var image = SKImage.FromBitmap(source.Sk))
        using (var paint = new SKPaint())
        {
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(matrix);
            canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Sampling(filter), paint);
        }

        return new Bitmap(result);
    }

    public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight, src.Sk.ColorType, src.Sk.AlphaType), Sampling(filter)));
    static SKSamplingOptions Sampling(bool filter) => new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest);

    public partial class CompressFormat : Java.Lang.Object
    {
        internal readonly SKEncodedImageFormat Sk;
        CompressFormat(SKEncodedImageFormat format) => this.Sk = format;
        public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
    }

    public partial class Config : Java.Lang.Object
    {
        public static Config Argb8888 { get; } = new Config();
    }
}

public static partial class BitmapFactory
{
    public partial class Options : Java.Lang.Object
    {
        public bool InJustDecodeBounds { get; set; }
        public int InSampleSize { get; set; }
        public int OutWidth { get; set; }
        public int OutHeight { get; set; }
    }

    public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
    {
        var bytes = new byte[length];
        Array.Copy(data, offset, bytes, 0, length);
        return Decode(bytes, opts);
    }

    // Art in the stand-in is a blank placeholder: a drawable resource decodes to a blank 48x48 bitmap.
    public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888);

    static Bitmap Decode(byte[] bytes, Options opts)
    {
        if (opts != null)
        {
            opts.OutWidth = -1;
            opts.OutHeight = -1;
        }

        if (bytes == null || bytes.Length == 0) return null;
        using var codec = SKCodec.Create(new MemoryStream(bytes));
        if (codec == null) return null;
        var sample = 1;
        while (opts != null && sample * 2 <= opts.InSampleSize) sample *= 2;
        var width = (codec.Info.Width + sample - 1) / sample;
        var height = (codec.Info.Height + sample - 1) / sample;
        if (opts != null)
        {
            opts.OutWidth = width;
            opts.OutHeight = height;
            if (opts.InJustDecodeBounds) return null;
        }

        var decoded = SKBitmap.Decode(codec);
        if (decoded == null) return null;

        if (sample > 1)
        {
            var scaled = decoded.Resize(new SKImageInfo(width, height, decoded.ColorType, decoded.AlphaType), new SKSamplingOptions(SKFilterMode.Linear));
            decoded.Dispose();
            decoded = scaled;
        }

        return new Bitmap(decoded);
    }
}

public enum TypefaceStyle { Normal = 0, Bold = 1 }

public partial class Typeface : Java.Lang.Object
{
    Typeface(TypefaceStyle style) { }
    /// <summary>
    /// This stub ignores the family name and the style, so every typeface is the same.
    /// </summary>
    public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(style);
}

public partial class Paint : Java.Lang.Object
{
    public Color Color { get; set; } = Color.Black;
    public float TextSize { get; set; } = 12;
    public bool AntiAlias { get; set; }
    public Align TextAlign { get; set; } = Align.Left;

    public float Ascent()
    {
        using var font = new SKFont(SKTypeface.Default, this.TextSize);
        return font.Metrics.Ascent;
    }

    public float Descent()
    {
        using var font = new SKFont(SKTypeface.Default, this.TextSize);
        return font.Metrics.Descent;
    }

    public enum Align { Left = 0, Center = 1, Right = 2 }
}

public partial class Canvas : Java.Lang.Object
{
    internal readonly SKCanvas Sk;
    public Canvas(Bitmap bitmap) => this.Sk = new SKCanvas(bitmap.Sk);

    public void DrawText(string text, float x, float y, Paint paint)
    {
        using var sk = new SKPaint { Color = new SKColor((uint)paint.Color.ToArgb()), IsAntialias = paint.AntiAlias };
        using var font = new SKFont(SKTypeface.Default, paint.TextSize);
        var align = paint.TextAlign == Paint.Align.Center ? SKTextAlign.Center : paint.TextAlign == Paint.Align.Right ? SKTextAlign.Right : SKTextAlign.Left;
        this.Sk.DrawText(text ?? string.Empty, x, y, align, font, sk);
    }

    protected override void Dispose(bool disposing)
    {
        this.Sk.Dispose();
        base.Dispose(disposing);
    }
}
