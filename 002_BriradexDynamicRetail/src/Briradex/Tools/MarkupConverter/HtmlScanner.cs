using System;
using System.Net;

namespace Briradex.Tools.MarkupConverter
{
    /// <summary>
    /// Splits HTML into tokens. Outside tags it yields Text (entities decoded), Comment (also for
    /// declarations such as DOCTYPE) and the two tag starts; a '&lt;' that starts no tag is text.
    /// Inside a tag it yields Name, EqualSign, Atom (an attribute value, entities decoded), and
    /// TagEnd or EmptyTagEnd. The content of a script or style element is one raw Text token.
    /// </summary>
    internal class HtmlScanner
    {
        private readonly string html;
        private int position;
        private bool inTag;
        private bool openingTag;
        private string tagName;
        private string rawTextTag;
        private HtmlTokenType last;

        public HtmlScanner(string html)
        {
            this.html = html;
        }

        /// <summary>
        /// Text of the last Name, Atom, Text or Comment token.
        /// </summary>
        public string Value { get; private set; }

        public HtmlTokenType NextToken()
        {
            last = inTag ? ScanTag() : ScanContent();
            return last;
        }

        private HtmlTokenType ScanContent()
        {
            int end;
            if (position >= html.Length)
                return HtmlTokenType.EOF;
            if (rawTextTag != null)
            {
                end = html.IndexOf("</" + rawTextTag, position, StringComparison.OrdinalIgnoreCase);
                rawTextTag = null;
                return Take(end < 0 ? html.Length : end, 0, HtmlTokenType.Text, false);
            }
            if (IsAt(position, "<!--"))
            {
                position += 4;
                end = html.IndexOf("-->", position, StringComparison.Ordinal);
                return Take(end < 0 ? html.Length : end, 3, HtmlTokenType.Comment, false);
            }
            if (html[position] == '<' && position + 1 < html.Length && (html[position + 1] == '!' || html[position + 1] == '?'))
            {
                position += 2;
                end = html.IndexOf('>', position);
                return Take(end < 0 ? html.Length : end, 1, HtmlTokenType.Comment, false);
            }
            openingTag = !IsAt(position, "</");
            if (html[position] == '<' && position + (openingTag ? 1 : 2) < html.Length && char.IsLetter(html[position + (openingTag ? 1 : 2)]))
            {
                position += openingTag ? 1 : 2;
                inTag = true;
                return openingTag ? HtmlTokenType.OpeningTagStart : HtmlTokenType.ClosingTagStart;
            }
            end = html.IndexOf('<', position + 1);
            return Take(end < 0 ? html.Length : end, 0, HtmlTokenType.Text, true);
        }

        private HtmlTokenType ScanTag()
        {
            while (position < html.Length && char.IsWhiteSpace(html[position]))
                position++;
            if (position >= html.Length)
            {
                inTag = false;
                return HtmlTokenType.EOF;
            }
            char c = html[position];
            if (c == '>' || IsAt(position, "/>"))
            {
                position += c == '>' ? 1 : 2;
                inTag = false;
                if (c == '>' && openingTag && (tagName == "script" || tagName == "style"))
                    rawTextTag = tagName;
                return c == '>' ? HtmlTokenType.TagEnd : HtmlTokenType.EmptyTagEnd;
            }
            if (c == '=')
            {
                position++;
                return HtmlTokenType.EqualSign;
            }
            int end;
            if (c == '"' || c == '\'')
            {
                position++;
                end = html.IndexOf(c, position);
                return Take(end < 0 ? html.Length : end, 1, HtmlTokenType.Atom, true);
            }
            // An unquoted value runs to white space or '>'; a name also stops at '=' and "/>".
            end = position;
            while (end < html.Length && !char.IsWhiteSpace(html[end]) && html[end] != '>'
                && (last == HtmlTokenType.EqualSign || (html[end] != '=' && !IsAt(end, "/>"))))
                end++;
            if (last == HtmlTokenType.EqualSign)
                return Take(end, 0, HtmlTokenType.Atom, true);
            if (last == HtmlTokenType.OpeningTagStart || last == HtmlTokenType.ClosingTagStart)
                tagName = html.Substring(position, end - position).ToLowerInvariant();
            return Take(end, 0, HtmlTokenType.Name, false);
        }

        private bool IsAt(int index, string text)
        {
            return string.CompareOrdinal(html, index, text, 0, text.Length) == 0;
        }

        /// <summary>
        /// Makes the text from the position up to end the token's value and moves past it and the
        /// skip characters that close it.
        /// </summary>
        private HtmlTokenType Take(int end, int skip, HtmlTokenType type, bool decode)
        {
            Value = html.Substring(position, end - position);
            if (decode)
                Value = WebUtility.HtmlDecode(Value);
            position = Math.Min(html.Length, end + skip);
            return type;
        }
    }
}
