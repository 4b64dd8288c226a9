// Stand-in for Mono.Android/AndroidX, the smaller namespaces: Android.Runtime (JNI handle types, no JNI behind them), Manifest and framework ids, Database, InputMethods, Content.PM (package info from the device), Util, Java.IO (File over System.IO), Java.Util, Javax.Net.Ssl, Text.Style/Method, AndroidX.Core (ContextCompat, FileProvider), Graphics.Drawables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Views;
using SkiaSharp;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public partial class GeneratedEnumAttribute : Attribute { }
}

namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string WriteContacts = "android.permission.WRITE_CONTACTS";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string CallPhone = "android.permission.CALL_PHONE";
        }
    }

    public static partial class Resource
    {
        public static partial class Id
        {
            public const int Content = 0x01020002;
            public const int List = 0x0102000a;
            public const int Empty = 0x01020004;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
        }

        public static partial class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }
    }
}

namespace Android.Database
{
    public partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    public partial class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Nothing is hidden and the result is always true in this stub, while Android asks the
        /// input method service to hide the soft keyboard.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Sensor = 4, Nosensor = 5 }

    [Flags]
    public enum PackageInfoFlags { MatchDefaultOnly = 65536, MatchAll = 131072 }

    [Flags]
    public enum LaunchMode { SingleTop = 1 }

    public partial class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);

            return new PackageInfo
            {
                VersionName = Device.VersionName,
                VersionCode = Device.VersionCode,
                FirstInstallTime = new DateTimeOffset(Device.InstallTime).ToUnixTimeMilliseconds(),
                LastUpdateTime = new DateTimeOffset(Device.InstallTime).ToUnixTimeMilliseconds(),
            };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName) throw new NameNotFoundException(packageName);
            return new ApplicationInfo { SourceDir = Device.ApkPath()};
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.ResolveActivity(this) == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo() };

        public partial class NameNotFoundException(string name) : Android.Util.AndroidException(name);
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long FirstInstallTime { get; set; }
        public long LastUpdateTime { get; set; }
    }

    public partial class ApplicationInfo : Java.Lang.Object
    {
        public string SourceDir { get; set; }
    }

    public partial class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; } = new ActivityInfo();
    }

    public partial class ActivityInfo : Java.Lang.Object
    {
        /// <summary>
        /// Every activity info reports the fixed package name "handler" in this stub, while Android
        /// gives the package of the matching app.
        /// </summary>
        public string PackageName { get; set; } = "handler";
    }
}

namespace Android.Util
{
    public partial interface IAttributeSet : IJavaObject { }
    public partial class AndroidException(string message) : Java.Lang.Exception(message);

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics()
        {
            // These values are fixed in this stub rather than read from the display as on Android.
            // A phone has density 3, 480 dpi and 1080 by 1920 pixels, and a tablet has density 2,
            // 320 dpi and 1600 by 2560 pixels, with width and height swapped in landscape.
            this.Density = Device.IsTablet ? 2f : 3f;
            this.ScaledDensity = this.Density;
            this.DensityDpi = (int)(this.Density * 160);
            this.Xdpi = this.Ydpi = this.DensityDpi;
            int w = Device.IsTablet ? 1600 : 1080, h = Device.IsTablet ? 2560 : 1920;
            this.WidthPixels = Device.Landscape ? h : w;
            this.HeightPixels = Device.Landscape ? w : h;
        }

        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int DensityDpi { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}

namespace Javax.Net.Ssl
{
    public partial class SSLException : Java.IO.IOException
    {
        public SSLException(string message) : base(message) { }
    }

    public partial class SSLHandshakeException(string message) : SSLException(message);

    public partial class SSLPeerUnverifiedException(string message) : SSLException(message);

    public partial class SSLProtocolException(string message) : SSLException(message);
}

namespace Java.IO
{
    public partial interface ISerializable : IJavaObject { }

    public partial interface IFilenameFilter : IJavaObject
    {
        bool Accept(File dir, string name);
    }

    public partial class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public partial class FileNotFoundException(string message) : IOException(message);

    public partial class File : Java.Lang.Object, ISerializable, IComparable
    {
        readonly string path;
        public File(string path) => this.path = path ?? string.Empty;
        public File(string parent, string child) => this.path = string.IsNullOrEmpty(parent) ? child : System.IO.Path.Combine(parent, child);
        public File(File parent, string child) : this(parent?.Path, child) { }
        public string Path => this.path;
        /// <summary>
        /// GetFullPath also resolves "." and ".." segments, which Java's getAbsolutePath leaves in
        /// place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(this.path);
        public string Name => System.IO.Path.GetFileName(this.path.TrimEnd('/'));
        public bool IsDirectory => System.IO.Directory.Exists(this.path);
        public bool IsFile => System.IO.File.Exists(this.path);
        public bool Exists() => this.IsFile || this.IsDirectory;
        public long LastModified() => this.Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(this.path)).ToUnixTimeMilliseconds() : 0;

        public bool Mkdir()
        {
            if (this.Exists()) return false;
            // Directory.CreateDirectory also creates missing parent folders, so Mkdir succeeds
            // here where Java's mkdir returns false for a missing parent. That makes Mkdirs the
            // same call.
            System.IO.Directory.CreateDirectory(this.path);
            return true;
        }

        public bool Mkdirs() => this.Mkdir();

        public bool CreateNewFile()
        {
            if (this.Exists()) return false;
            // A missing parent folder throws System.IO.DirectoryNotFoundException here, not Java's
            // IOException, and the existence check and the write are not one atomic step.
            System.IO.File.WriteAllBytes(this.path, Array.Empty<byte>());
            return true;
        }

        public File[] ListFiles() => this.IsDirectory ? System.IO.Directory.GetFileSystemEntries(this.path).Select(p => new File(p)).ToArray() : null;
        public File[] ListFiles(IFilenameFilter filter) => this.ListFiles()?.Where(f => filter.Accept(this, f.Name)).ToArray();

        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.Path ?? System.IO.Path.GetTempPath();
            System.IO.Directory.CreateDirectory(dir);
            // No prefix length check is made here, while Java throws IllegalArgumentException for
            // a prefix under three characters. The directory is also created when missing, where
            // Java fails instead.
            var file = new File(System.IO.Path.Combine(dir, prefix + Guid.NewGuid().ToString("N").Substring(0, 12) + (suffix ?? ".tmp")));
            file.CreateNewFile();
            return file;
        }

        public int CompareTo(object obj) => string.CompareOrdinal(this.path, (obj as File)?.path);
        public override string ToString() => this.path;
        public override bool Equals(object obj) => obj is File f && f.path == this.path;
        public override int GetHashCode() => this.path.GetHashCode();
    }
}

namespace Android.Text.Style
{
    public partial class CharacterStyle : Java.Lang.Object { }

    public partial class ClickableSpan : CharacterStyle
    {
        /// <summary>
        /// This stub leaves the paint unchanged, while Android's ClickableSpan sets the link colour
        /// and underlines the text.
        /// </summary>
        public virtual void UpdateDrawState(Android.Text.TextPaint ds) { }
    }

    public partial class URLSpan(string url) : ClickableSpan
    {
        public string URL { get; } = url;
    }
}

namespace Android.Text.Method
{
    public partial interface IMovementMethod : IJavaObject { }

    public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static LinkMovementMethod instance;
        public static IMovementMethod Instance => instance ??= new LinkMovementMethod();
    }
}

namespace AndroidX.Core.Content
{
    public partial class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (context == null) throw new Java.Lang.NullPointerException("context");
            // Any file is accepted here, while Android's FileProvider throws
            // IllegalArgumentException for a file outside its configured paths.
            return Device.ContentUri(authority, file);
        }
    }

    public partial class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.ColorValue(id);
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout(Context context) : ViewGroup(context);
}

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView(Context context) : ViewGroup(context);
}

namespace Java.Util
{
    public partial class Locale : Java.Lang.Object, Java.IO.ISerializable
    {
        Locale(string language, string country)
        {
            this.Language = language;
            this.Country = country;
        }

        public string Language { get; }
        public string Country { get; }

        // The culture of the process; an invariant culture reads as en_US.
        public static Locale Default
        {
            get
            {
                var parts = CultureInfo.CurrentCulture.Name.Split('-');
                return parts[0].Length == 0 ? new Locale("en", "US") : new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1].ToUpperInvariant() : string.Empty);
            }
        }

        public override string ToString() => this.Country.Length > 0 ? this.Language + "_" + this.Country : this.Language;
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public Rect Bounds { get; private set; } = new Rect(0, 0, 0, 0);
        public void SetBounds(int left, int top, int right, int bottom) => this.Bounds = new Rect(left, top, right, bottom);
        public virtual void Draw(Canvas canvas) { }
    }

    public partial class ColorDrawable(Color color) : Drawable
    {
        public Color Color { get; } = color;

        public override void Draw(Canvas canvas)
        {
            using var paint = new SKPaint { Color = new SKColor((uint)this.Color.ToArgb()) };
            canvas.Sk.DrawRect(new SKRect(this.Bounds.Left, this.Bounds.Top, this.Bounds.Right, this.Bounds.Bottom), paint);
        }
    }

    public partial class BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : Drawable
    {
        public Bitmap Bitmap { get; } = bitmap;
        public override int IntrinsicWidth => this.Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => this.Bitmap?.Height ?? -1;

        public override void Draw(Canvas canvas)
        {
            if (this.Bitmap == null) return;
            using var image = SKImage.FromBitmap(this.Bitmap.Sk);
            canvas.Sk.DrawImage(image, new SKRect(this.Bounds.Left, this.Bounds.Top, this.Bounds.Right, this.Bounds.Bottom), new SKSamplingOptions(SKFilterMode.Linear));
        }
    }
}
