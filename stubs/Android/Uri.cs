// Stand-in for Mono.Android: Android.Net.Uri (the URI text, split into scheme, authority, path and query as Android does).
using System;
using System.Linq;
using Android.OS;

namespace Android.Net;

public partial class Uri : Java.Lang.Object, IParcelable, IComparable
{
    readonly string text;
    Uri(string text) => this.text = text ?? string.Empty;
    public static Uri Parse(string uriString) => new Uri(uriString);
    /// <summary>
    /// Null gives an empty string here, where Android gives null. EscapeDataString also escapes ! '
    /// ( ) *, which Android's encode leaves as they are.
    /// </summary>
    public static string Encode(string s) => global::System.Uri.EscapeDataString(s ?? string.Empty);
    public static string Decode(string s) => global::System.Uri.UnescapeDataString(s ?? string.Empty);

    public string Scheme
    {
        get
        {
            var colon = this.text.IndexOf(':');
            // Android takes any text before the first colon as the scheme. Here an empty prefix,
            // or one with characters other than letters, digits, + - and ., gives null.
            return colon > 0 && this.text.Substring(0, colon).All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.') ? this.text.Substring(0, colon) : null;
        }
    }

    public bool IsAbsolute => this.Scheme != null;
    string AfterScheme => this.Scheme == null ? this.text : this.text.Substring(this.Scheme.Length + 1);

    public string EncodedAuthority
    {
        get
        {
            var rest = this.AfterScheme;
            if (!rest.StartsWith("//")) return null;
            rest = rest.Substring(2);
            var end = rest.IndexOfAny(new[] { '/', '?', '#' });
            return end >= 0 ? rest.Substring(0, end) : rest;
        }
    }

    public string Authority => this.EncodedAuthority == null ? null : Decode(this.EncodedAuthority);

    public string EncodedPath
    {
        get
        {
            if (this.IsAbsolute && !this.AfterScheme.StartsWith("/")) return null;
            var rest = this.AfterScheme;
            if (rest.StartsWith("//")) rest = rest.Substring(2 + (this.EncodedAuthority?.Length ?? 0));
            var end = rest.IndexOfAny(new[] { '?', '#' });
            return end >= 0 ? rest.Substring(0, end) : rest;
        }
    }

    public string Path => this.EncodedPath == null ? null : Decode(this.EncodedPath);
    public int CompareTo(object obj) => string.CompareOrdinal(this.text, obj?.ToString());
    public override string ToString() => this.text;
    public override bool Equals(object obj) => obj is Uri u && u.text == this.text;
    public override int GetHashCode() => this.text.GetHashCode();
}
