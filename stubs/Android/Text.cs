// Stand-in for Mono.Android: Android.Text and Android.Text.Method (char sequences with spans kept in memory, Html.FromHtml as tag stripping with link spans).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Text
{
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        Paragraph = 51,
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            this.Text = text;
            this.Start = start;
            this.BeforeCount = beforeCount;
            this.AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            this.Editable = editable;
        }

        public IEditable Editable { get; }
    }

    public partial interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);

        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);

        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public partial interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);

        int GetSpanStart(Java.Lang.Object tag);

        int GetSpanEnd(Java.Lang.Object tag);

        SpanTypes GetSpanFlags(Java.Lang.Object tag);
    }

    public partial interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);

        void RemoveSpan(Java.Lang.Object what);
    }

    public partial interface IEditable : ISpannable
    {
        void Clear();
    }

    public partial class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        sealed class Span
        {
            public Java.Lang.Object What;
            public int Start;
            public int End;
            public SpanTypes Flags;
        }

        string text;
        readonly List<Span> spans = new List<Span>();

        public SpannableStringBuilder()
        {
            this.text = string.Empty;
        }

        public SpannableStringBuilder(string text)
        {
            this.text = text ?? string.Empty;
        }

        public SpannableStringBuilder(Java.Lang.ICharSequence text)
        {
            this.text = text?.ToString() ?? string.Empty;
            if (text is SpannableStringBuilder other)
            {
                this.spans.AddRange(other.spans.Select(s => new Span { What = s.What, Start = s.Start, End = s.End, Flags = s.Flags }));
            }
        }

        public char CharAt(int index) => this.text[index];

        public int Length() => this.text.Length;

        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(this.text.Substring(start, end - start));

        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            this.spans.Where(s => s.Start <= end && s.End >= start && (type == null || type.Type.IsInstanceOfType(s.What))).Select(s => s.What).ToArray();

        public int GetSpanStart(Java.Lang.Object tag) => this.spans.FirstOrDefault(s => s.What == tag)?.Start ?? -1;

        public int GetSpanEnd(Java.Lang.Object tag) => this.spans.FirstOrDefault(s => s.What == tag)?.End ?? -1;

        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => this.spans.FirstOrDefault(s => s.What == tag)?.Flags ?? 0;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            this.spans.RemoveAll(s => s.What == what);
            this.spans.Add(new Span { What = what, Start = start, End = end, Flags = flags });
        }

        public void RemoveSpan(Java.Lang.Object what) => this.spans.RemoveAll(s => s.What == what);

        public void Clear()
        {
            this.text = string.Empty;
            this.spans.Clear();
        }

        public SpannableStringBuilder Append(string text)
        {
            this.text += text;
            return this;
        }

        public SpannableStringBuilder Append(Java.Lang.ICharSequence text)
        {
            var offset = this.text.Length;
            if (text is SpannableStringBuilder other)
            {
                this.spans.AddRange(other.spans.Select(s => new Span { What = s.What, Start = s.Start + offset, End = s.End + offset, Flags = s.Flags }));
            }

            this.text += text?.ToString();
            return this;
        }

        public override string ToString() => this.text;

        public IEnumerator<char> GetEnumerator() => this.text.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.text.GetEnumerator();
    }

    public partial class SpannableString : SpannableStringBuilder
    {
        public SpannableString(string source) : base(source)
        {
        }

        public SpannableString(Java.Lang.ICharSequence source) : base(source)
        {
        }
    }

    public static partial class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var result = new SpannableStringBuilder();
            source ??= string.Empty;
            source = Regex.Replace(source, @"\s+", " ");
            var links = new Stack<(string Href, int Start)>();
            var position = 0;
            foreach (Match m in Regex.Matches(source, @"<(/?)(\w+)([^>]*)>"))
            {
                result.Append(WebUtility.HtmlDecode(source.Substring(position, m.Index - position)));
                position = m.Index + m.Length;
                var closing = m.Groups[1].Value == "/";
                var tag = m.Groups[2].Value.ToLowerInvariant();
                if (tag == "a" && !closing)
                {
                    var href = Regex.Match(m.Groups[3].Value, "href\\s*=\\s*[\"']([^\"']*)[\"']");
                    links.Push((href.Success ? href.Groups[1].Value : string.Empty, result.Length()));
                }
                else if (tag == "a" && links.Count > 0)
                {
                    var (href, start) = links.Pop();
                    result.SetSpan(new Style.URLSpan(href), start, result.Length(), SpanTypes.ExclusiveExclusive);
                }
                else if (tag == "br" || ((tag == "p" || tag == "div" || tag == "li") && closing))
                {
                    result.Append("\n");
                }
            }

            result.Append(WebUtility.HtmlDecode(source.Substring(position)));
            return result;
        }
    }
}

namespace Android.Text.Style
{
    public partial class CharacterStyle : Java.Lang.Object
    {
    }

    public partial class ClickableSpan : CharacterStyle
    {
        public virtual void OnClick(View widget)
        {
        }

        public virtual void UpdateDrawState(Android.Text.TextPaint ds)
        {
        }
    }

    public partial class URLSpan : ClickableSpan
    {
        public URLSpan(string url)
        {
            this.URL = url;
        }

        public string URL { get; }

        public override void OnClick(View widget)
        {
            widget.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(this.URL)));
        }
    }
}

namespace Android.Text
{
    public partial class TextPaint : Java.Lang.Object
    {
        public bool UnderlineText { get; set; }

        public int Color { get; set; }
    }
}

namespace Android.Text.Method
{
    public partial interface IMovementMethod : IJavaObject
    {
    }

    public partial class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static LinkMovementMethod instance;

        public static IMovementMethod Instance => instance ??= new LinkMovementMethod();
    }
}
