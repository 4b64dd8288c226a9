// Stand-in for Mono.Android: Android.Webkit (MimeTypeMap: file extension <-> MIME type from a small table; WebView keeping what it was given to show).
using System;
using System.Linq;
using Android.Content;
using Android.Util;

namespace Android.Webkit;

public partial class MimeTypeMap : Java.Lang.Object
{
    /// <summary>
    /// Only the extensions in this short table are known; any other lookup gives null, whereas
    /// Android's map knows many more types.
    /// </summary>
    static readonly (string extension, string mimeType)[] table =
    {
        ("pdf", "application/pdf"),
        ("jpg", "image/jpeg"),
        ("jpeg", "image/jpeg"),
        ("png", "image/png"),
        ("gif", "image/gif"),
        ("bmp", "image/bmp"),
        ("webp", "image/webp"),
        ("txt", "text/plain"),
        ("htm", "text/html"),
        ("html", "text/html"),
        ("csv", "text/comma-separated-values"),
        ("xml", "text/xml"),
        ("json", "application/json"),
        ("zip", "application/zip"),
        ("doc", "application/msword"),
        ("docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document"),
        ("xls", "application/vnd.ms-excel"),
        ("xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"),
        ("ppt", "application/vnd.ms-powerpoint"),
        ("pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation"),
        ("mp3", "audio/mpeg"),
        ("amr", "audio/amr"),
        ("3gpp", "video/3gpp"),
        ("3gp", "video/3gpp"),
        ("mp4", "video/mp4"),
    };

    public static MimeTypeMap Singleton { get; } = new MimeTypeMap();
    public string GetMimeTypeFromExtension(string extension) => string.IsNullOrEmpty(extension) ? null : table.FirstOrDefault(t => string.Equals(t.extension, extension, StringComparison.OrdinalIgnoreCase)).mimeType;
    public string GetExtensionFromMimeType(string mimeType) => string.IsNullOrEmpty(mimeType) ? null : table.FirstOrDefault(t => string.Equals(t.mimeType, mimeType, StringComparison.OrdinalIgnoreCase)).extension;
}

public partial class WebView(Context context, IAttributeSet attrs) : Android.Views.View(context, attrs)
{
    public string Data { get; private set; }
    /// <summary>
    /// Nothing is rendered and the base URL, MIME type, encoding and history URL are ignored; only
    /// the data string is kept.
    /// </summary>
    public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => this.Data = data;
}
