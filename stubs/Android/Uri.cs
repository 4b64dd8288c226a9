// Stand-in for Mono.Android: Android.Net.Uri (the URI text, split into scheme, authority, path and query as Android does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.OS;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object, IParcelable, IComparable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text ?? string.Empty;
        }

        public static Uri Empty { get; } = new Uri(string.Empty);

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static string Encode(string s) => global::System.Uri.EscapeDataString(s ?? string.Empty);

        public static string Decode(string s) => global::System.Uri.UnescapeDataString(s ?? string.Empty);

        public string Scheme
        {
            get
            {
                var colon = this.text.IndexOf(':');
                return colon > 0 && this.text.Substring(0, colon).All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.') ? this.text.Substring(0, colon) : null;
            }
        }

        public bool IsAbsolute => this.Scheme != null;

        public bool IsHierarchical => !this.IsAbsolute || this.SchemeSpecificPart.StartsWith("/");

        public string SchemeSpecificPart
        {
            get
            {
                var rest = this.Scheme == null ? this.text : this.text.Substring(this.Scheme.Length + 1);
                var hash = rest.IndexOf('#');
                return Decode(hash >= 0 ? rest.Substring(0, hash) : rest);
            }
        }

        string AfterScheme => this.Scheme == null ? this.text : this.text.Substring(this.Scheme.Length + 1);

        public string EncodedAuthority
        {
            get
            {
                var rest = this.AfterScheme;
                if (!rest.StartsWith("//"))
                {
                    return null;
                }

                rest = rest.Substring(2);
                var end = rest.IndexOfAny(new[] { '/', '?', '#' });
                return end >= 0 ? rest.Substring(0, end) : rest;
            }
        }

        public string Authority => this.EncodedAuthority == null ? null : Decode(this.EncodedAuthority);

        public string Host
        {
            get
            {
                var authority = this.Authority;
                if (authority == null)
                {
                    return null;
                }

                var at = authority.LastIndexOf('@');
                var host = at >= 0 ? authority.Substring(at + 1) : authority;
                var colon = host.LastIndexOf(':');
                return colon >= 0 ? host.Substring(0, colon) : host;
            }
        }

        public int Port
        {
            get
            {
                var authority = this.Authority;
                var colon = authority?.LastIndexOf(':') ?? -1;
                return colon >= 0 && int.TryParse(authority.Substring(colon + 1), out var port) ? port : -1;
            }
        }

        public string EncodedPath
        {
            get
            {
                if (this.IsAbsolute && !this.AfterScheme.StartsWith("/"))
                {
                    return null;
                }

                var rest = this.AfterScheme;
                if (rest.StartsWith("//"))
                {
                    rest = rest.Substring(2 + (this.EncodedAuthority?.Length ?? 0));
                }

                var end = rest.IndexOfAny(new[] { '?', '#' });
                return end >= 0 ? rest.Substring(0, end) : rest;
            }
        }

        public string Path => this.EncodedPath == null ? null : Decode(this.EncodedPath);

        public IList<string> PathSegments => (this.Path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();

        public string EncodedQuery
        {
            get
            {
                var q = this.text.IndexOf('?');
                if (q < 0 || !this.IsHierarchical)
                {
                    return null;
                }

                var rest = this.text.Substring(q + 1);
                var hash = rest.IndexOf('#');
                return hash >= 0 ? rest.Substring(0, hash) : rest;
            }
        }

        public string Fragment
        {
            get
            {
                var hash = this.text.IndexOf('#');
                return hash >= 0 ? Decode(this.text.Substring(hash + 1)) : null;
            }
        }

        public ICollection<string> QueryParameterNames => (this.EncodedQuery ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => Decode(p.Split('=')[0])).Distinct().ToList();

        public int CompareTo(object obj) => string.CompareOrdinal(this.text, obj?.ToString());

        public override string ToString() => this.text;

        public override bool Equals(object obj) => obj is Uri u && u.text == this.text;

        public override int GetHashCode() => this.text.GetHashCode();

        public sealed partial class Builder : Java.Lang.Object
        {
            string scheme;
            string authority;
            string path = string.Empty;
            readonly List<string> query = new List<string>();
            string fragment;

            public Builder()
            {
            }

            internal Builder(string text)
            {
                var uri = Parse(text);
                this.scheme = uri.Scheme;
                this.authority = uri.EncodedAuthority;
                this.path = uri.EncodedPath ?? string.Empty;
                if (uri.EncodedQuery != null)
                {
                    this.query.AddRange(uri.EncodedQuery.Split('&'));
                }

                this.fragment = uri.Fragment;
            }

            public Builder Scheme(string scheme)
            {
                this.scheme = scheme;
                return this;
            }

            public Builder Authority(string authority)
            {
                this.authority = Encode(authority).Replace("%3A", ":");
                return this;
            }

            public Builder EncodedAuthority(string authority)
            {
                this.authority = authority;
                return this;
            }

            public Builder Path(string path)
            {
                this.path = string.Join("/", (path ?? string.Empty).Split('/').Select(Encode));
                return this;
            }

            public Builder EncodedPath(string path)
            {
                this.path = path;
                return this;
            }

            public Builder Fragment(string fragment)
            {
                this.fragment = fragment;
                return this;
            }

            public Uri Build()
            {
                var text = (this.scheme == null ? string.Empty : this.scheme + ":") + (this.authority == null ? string.Empty : "//" + this.authority) + this.path;
                if (this.query.Count > 0)
                {
                    text += "?" + string.Join("&", this.query);
                }

                if (this.fragment != null)
                {
                    text += "#" + Encode(this.fragment);
                }

                return new Uri(text);
            }
        }
    }
}
