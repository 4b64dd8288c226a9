// Stand-in for Mono.Android: Android.Text (char sequences with spans kept in memory, Html.FromHtml as tag stripping with link spans).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text;

public enum SpanTypes { ExclusiveExclusive = 33 }
public enum FromHtmlOptions { ModeLegacy = 0 }

public partial class TextChangedEventArgs : EventArgs
{
    /// <summary>
    /// The text, start and counts are discarded in this stub, so a handler cannot read them as it
    /// can on Android.
    /// </summary>
    public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount) { }
}

public partial class AfterTextChangedEventArgs(IEditable editable) : EventArgs { }

public partial interface ISpanned : Java.Lang.ICharSequence
{
    Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
}

public partial interface ISpannable : ISpanned { }
public partial interface IEditable : ISpannable { }

public partial class SpannableStringBuilder : Java.Lang.Object, IEditable
{
    sealed class Span
    {
        public Java.Lang.Object What;
        public int Start;
        public int End;
    }

    string text;
    readonly List<Span> spans = new List<Span>();
    public SpannableStringBuilder() => this.text = string.Empty;
    public SpannableStringBuilder(string text) => this.text = text ?? string.Empty;

    public SpannableStringBuilder(Java.Lang.ICharSequence text)
    {
        this.text = text?.ToString() ?? string.Empty;
        if (text is SpannableStringBuilder other) this.spans.AddRange(other.spans.Select(s => new Span { What = s.What, Start = s.Start, End = s.End }));
    }

    public int Length() => this.text.Length;

    public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
        this.spans.Where(s => s.Start <= end && s.End >= start && (type == null || type.Type.IsInstanceOfType(s.What))).Select(s => s.What).ToArray();

    public int GetSpanStart(Java.Lang.Object tag) => this.spans.FirstOrDefault(s => s.What == tag)?.Start ?? -1;
    public int GetSpanEnd(Java.Lang.Object tag) => this.spans.FirstOrDefault(s => s.What == tag)?.End ?? -1;

    public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
    {
        // Start and end are not checked against the text length here, while Android throws
        // IndexOutOfBoundsException for a span outside the text.
        this.spans.RemoveAll(s => s.What == what);
        this.spans.Add(new Span { What = what, Start = start, End = end });
    }

    public void RemoveSpan(Java.Lang.Object what) => this.spans.RemoveAll(s => s.What == what);

    public SpannableStringBuilder Append(string text)
    {
        this.text += text;
        return this;
    }

    public override string ToString() => this.text;
    public IEnumerator<char> GetEnumerator() => this.text.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.text.GetEnumerator();
}

public partial class SpannableString(Java.Lang.ICharSequence source) : SpannableStringBuilder(source);

public static partial class Html
{
    /// <summary>
    /// The flags are ignored. Only a, br and the closing p, div and li tags are interpreted, while
    /// other tags such as b, i or img are dropped without spans, unlike Android's Html.fromHtml.
    /// </summary>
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

public partial class TextPaint : Java.Lang.Object
{
    public bool UnderlineText { get; set; }
}
