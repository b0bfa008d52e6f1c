using System.Collections.Generic;
using System.Xml;

namespace Briradex.Tools.MarkupConverter
{
    /// <summary>
    /// Builds an XML tree from HTML and tolerates what browsers tolerate: names become lower case,
    /// elements left open end with the input, a closing tag with no open element of its name is
    /// dropped and one that has closes every element opened after it, and a new paragraph, list
    /// item, table row or cell closes the one still open. Comments are dropped.
    /// </summary>
    internal static class HtmlParser
    {
        private const string VoidTags = " area base br col embed hr img input link meta param source wbr ";
        private const string ParagraphClosers = " p h1 h2 h3 h4 h5 h6 div blockquote ul ol li table hr ";

        /// <summary>
        /// Returns a root element named html that holds the whole input; an html tag in the input
        /// becomes an element inside it.
        /// </summary>
        public static XmlElement Parse(string html)
        {
            XmlDocument document = new XmlDocument();
            List<XmlElement> open = new List<XmlElement> { document.CreateElement("html") };
            document.AppendChild(open[0]);
            HtmlScanner scanner = new HtmlScanner(html);
            for (HtmlTokenType token = scanner.NextToken(); token != HtmlTokenType.EOF; token = scanner.NextToken())
            {
                if (token == HtmlTokenType.Text)
                {
                    open[open.Count - 1].AppendChild(document.CreateTextNode(scanner.Value));
                }
                else if (token == HtmlTokenType.OpeningTagStart || token == HtmlTokenType.ClosingTagStart)
                {
                    bool opening = token == HtmlTokenType.OpeningTagStart;
                    scanner.NextToken();
                    XmlElement element = document.CreateElement(XmlConvert.EncodeLocalName(scanner.Value.ToLowerInvariant()));
                    string attribute = null;
                    while ((token = scanner.NextToken()) == HtmlTokenType.Name || token == HtmlTokenType.EqualSign || token == HtmlTokenType.Atom)
                    {
                        if (token == HtmlTokenType.Name)
                        {
                            attribute = XmlConvert.EncodeLocalName(scanner.Value.ToLowerInvariant());
                            element.SetAttribute(attribute, "");
                        }
                        else if (token == HtmlTokenType.Atom && attribute != null)
                        {
                            element.SetAttribute(attribute, scanner.Value);
                        }
                    }
                    if (opening)
                        Open(open, element, token == HtmlTokenType.EmptyTagEnd);
                    else
                        CloseTo(open, " " + element.Name + " ", "");
                    if (token == HtmlTokenType.EOF)
                        break;
                }
            }
            return open[0];
        }

        private static void Open(List<XmlElement> open, XmlElement element, bool empty)
        {
            string name = " " + element.Name + " ";
            if (ParagraphClosers.Contains(name))
                CloseTo(open, " p ", " li td th table div blockquote ");
            if (name == " li ")
                CloseTo(open, " li ", " ul ol ");
            else if (name == " tr ")
                CloseTo(open, " tr ", " table ");
            else if (name == " td " || name == " th ")
                CloseTo(open, " td th ", " tr table ");
            else if (name == " body ")
                CloseTo(open, " head ", "");
            open[open.Count - 1].AppendChild(element);
            if (!empty && !VoidTags.Contains(name))
                open.Add(element);
        }

        /// <summary>
        /// Closes the innermost open element named in names, with all elements opened after it,
        /// unless an element named in barriers is found first.
        /// </summary>
        private static void CloseTo(List<XmlElement> open, string names, string barriers)
        {
            for (int i = open.Count - 1; i > 0; i--)
            {
                string name = " " + open[i].Name + " ";
                if (names.Contains(name))
                {
                    open.RemoveRange(i, open.Count - i);
                    return;
                }
                if (barriers.Contains(name))
                    return;
            }
        }
    }
}
