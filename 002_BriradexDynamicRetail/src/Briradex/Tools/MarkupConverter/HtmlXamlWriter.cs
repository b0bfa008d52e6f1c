using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Briradex.Tools.MarkupConverter
{
    /// <summary>
    /// Writes a tree built by HtmlParser as FlowDocument content: one Section, the form in which a
    /// TextRange of a RichTextBox loads and saves XAML. Paragraphs, headings, divs, lists and
    /// tables become blocks; inline content outside a paragraph gets a paragraph of its own.
    /// Formatting (b, i, u, font, style) becomes attributes of Span, Paragraph and the other
    /// blocks; links become Hyperlinks and br LineBreaks. Other tags keep only their text, and
    /// head, script and style are dropped. White space collapses as a browser shows it.
    /// </summary>
    internal class HtmlXamlWriter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string BlockTags = " p h1 h2 h3 h4 h5 h6 div blockquote ul ol li table thead tbody tfoot tr td th ";
        private const string DroppedTags = " head script style title ";
        private static readonly string[] ItemTags = { " li ", " thead tbody tfoot ", " tr ", " td th " };
        private static readonly string[] ItemNames = { "ListItem", "TableRowGroup", "TableRow", "TableCell" };
        private static readonly string[] HeadingSizes = { "32", "24", "18.72", "16", "13.28", "10.72" };
        private static readonly string[] FontSizes = { "10", "13", "16", "18", "24", "32", "48" };

        private readonly XmlWriter writer;
        private readonly StringBuilder run = new StringBuilder();
        private bool paragraphOpen;
        private bool lineStart;
        private bool spacePending;
        private bool inHyperlink;

        private HtmlXamlWriter(XmlWriter writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Returns the XAML of the tree; the Section takes the formatting of the body element.
        /// </summary>
        public static string Write(XmlElement html)
        {
            StringBuilder xaml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xaml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                HtmlXamlWriter htmlWriter = new HtmlXamlWriter(writer);
                XmlElement body = html.GetElementsByTagName("body")[0] as XmlElement;
                htmlWriter.Start("Section", body == null ? new Dictionary<string, string>() : Attributes(body), false);
                writer.WriteAttributeString("xml", "space", null, "preserve");
                htmlWriter.WriteBlocks(html.ChildNodes);
                htmlWriter.ClosePar();
                writer.WriteEndElement();
            }
            return xaml.ToString();
        }

        private void WriteBlocks(IEnumerable nodes)
        {
            foreach (XmlNode node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    if (paragraphOpen || !string.IsNullOrWhiteSpace(node.Value))
                        WriteInline(node);
                    continue;
                }
                string name = " " + element.Name + " ";
                if (DroppedTags.Contains(name))
                    continue;
                if (name == " html " || name == " body ")
                {
                    WriteBlocks(element.ChildNodes);
                    continue;
                }
                if (!BlockTags.Contains(name) && name != " hr " && !HasBlock(element))
                {
                    // Inline content that shows nothing does not start a paragraph.
                    if (paragraphOpen || name == " br " || !string.IsNullOrWhiteSpace(element.InnerText))
                        WriteInline(element);
                    continue;
                }
                ClosePar();
                if (name == " p " || IsHeading(element.Name))
                {
                    OpenPar(Attributes(element));
                    foreach (XmlNode child in element.ChildNodes)
                        WriteInline(child);
                    ClosePar();
                }
                else if (name == " ul " || name == " ol " || name == " table ")
                {
                    Start(name == " table " ? "Table" : "List", Attributes(element), false);
                    if (name != " table ")
                        writer.WriteAttributeString("MarkerStyle", name == " ol " ? "Decimal" : "Disc");
                    WriteItems(element.ChildNodes, name == " table " ? 1 : 0);
                    writer.WriteEndElement();
                }
                else if (name != " hr ")
                {
                    Start("Section", Attributes(element), false);
                    WriteBlocks(element.ChildNodes);
                    ClosePar();
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes list items (level 0), table row groups (1), rows (2) or cells (3). Content that is
        /// not an element of the expected kind is wrapped in an item of its own, so that stray text
        /// in a list or table is kept.
        /// </summary>
        private void WriteItems(IEnumerable nodes, int level)
        {
            List<XmlNode> loose = new List<XmlNode>();
            foreach (XmlNode node in nodes)
            {
                if (node is XmlElement && ItemTags[level].Contains(" " + node.Name + " "))
                {
                    if (loose.Count > 0)
                        WriteItem(loose, level, null);
                    loose.Clear();
                    WriteItem(node.ChildNodes, level, (XmlElement)node);
                }
                else if ((node.Name == "tr" || !string.IsNullOrWhiteSpace(node.InnerText)) && !DroppedTags.Contains(" " + node.Name + " "))
                {
                    loose.Add(node);
                }
            }
            if (loose.Count > 0)
                WriteItem(loose, level, null);
        }

        private void WriteItem(IEnumerable nodes, int level, XmlElement element)
        {
            Start(ItemNames[level], element == null ? new Dictionary<string, string>() : Attributes(element), false);
            if (level == 3 && element != null)
            {
                int span;
                if (int.TryParse(element.GetAttribute("colspan"), out span) && span > 1)
                    writer.WriteAttributeString("ColumnSpan", span.ToString(CultureInfo.InvariantCulture));
                if (int.TryParse(element.GetAttribute("rowspan"), out span) && span > 1)
                    writer.WriteAttributeString("RowSpan", span.ToString(CultureInfo.InvariantCulture));
            }
            if (level == 0 || level == 3)
            {
                WriteBlocks(nodes);
                ClosePar();
            }
            else
            {
                WriteItems(nodes, level + 1);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes inline content, opening a paragraph if none is open. Block elements met here keep
        /// only their content.
        /// </summary>
        private void WriteInline(XmlNode node)
        {
            OpenPar(null);
            XmlElement element = node as XmlElement;
            if (element == null)
            {
                WriteText(node.Value);
                return;
            }
            if (DroppedTags.Contains(" " + element.Name + " "))
                return;
            if (element.Name == "br")
            {
                FlushRun(false);
                writer.WriteStartElement("LineBreak", XamlNamespace);
                writer.WriteEndElement();
                lineStart = true;
                spacePending = false;
                return;
            }
            Dictionary<string, string> attributes = Attributes(element);
            string href = element.GetAttribute("href");
            Uri uri;
            bool link = element.Name == "a" && !inHyperlink && href.Length > 0 && Uri.TryCreate(href, UriKind.RelativeOrAbsolute, out uri);
            if (link || attributes.Count > 0)
            {
                FlushRun(true);
                Start(link ? "Hyperlink" : "Span", attributes, true);
                if (link)
                    writer.WriteAttributeString("NavigateUri", href);
            }
            inHyperlink |= link;
            foreach (XmlNode child in element.ChildNodes)
                WriteInline(child);
            if (link || attributes.Count > 0)
            {
                FlushRun(false);
                writer.WriteEndElement();
            }
            if (link)
                inHyperlink = false;
        }

        /// <summary>
        /// Collects text into the pending run: white space collapses to one space, none at the
        /// start of a line, and a space at the end waits for more text on the line.
        /// </summary>
        private void WriteText(string text)
        {
            foreach (char c in text)
            {
                if (c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\f')
                {
                    spacePending = true;
                }
                else if (c >= ' ')
                {
                    if (spacePending && !lineStart)
                        run.Append(' ');
                    spacePending = lineStart = false;
                    run.Append(c);
                }
            }
        }

        private void FlushRun(bool withPendingSpace)
        {
            if (withPendingSpace && spacePending && !lineStart)
            {
                run.Append(' ');
                spacePending = false;
            }
            if (run.Length > 0)
                writer.WriteElementString("Run", XamlNamespace, run.ToString());
            run.Clear();
        }

        private void OpenPar(Dictionary<string, string> attributes)
        {
            if (paragraphOpen)
                return;
            Start("Paragraph", attributes ?? new Dictionary<string, string>(), true);
            paragraphOpen = lineStart = true;
            spacePending = false;
        }

        private void ClosePar()
        {
            if (!paragraphOpen)
                return;
            FlushRun(false);
            writer.WriteEndElement();
            paragraphOpen = false;
        }

        /// <summary>
        /// Starts an element with formatting attributes; TextDecorations only where the element
        /// has it (Paragraph and inlines).
        /// </summary>
        private void Start(string name, Dictionary<string, string> attributes, bool decorations)
        {
            writer.WriteStartElement(name, XamlNamespace);
            foreach (KeyValuePair<string, string> attribute in attributes)
                if (decorations || attribute.Key != "TextDecorations")
                    writer.WriteAttributeString(attribute.Key, attribute.Value);
        }

        private static bool IsHeading(string name)
        {
            return name.Length == 2 && name[0] == 'h' && name[1] >= '1' && name[1] <= '6';
        }

        private static bool HasBlock(XmlElement element)
        {
            foreach (XmlNode descendant in element.GetElementsByTagName("*"))
                if (BlockTags.Contains(" " + descendant.Name + " "))
                    return true;
            return false;
        }

        /// <summary>
        /// Returns the XAML formatting attributes of an HTML element: those its tag implies (b,
        /// strong, th, headings, i, em, u), the color and size of font, and the CSS properties
        /// font-weight, font-style, text-decoration, color and font-size of its style attribute.
        /// Values that cannot be read are left out.
        /// </summary>
        private static Dictionary<string, string> Attributes(XmlElement element)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            string name = element.Name;
            bool heading = IsHeading(name);
            if (name == "b" || name == "strong" || name == "th" || heading)
                attributes["FontWeight"] = "Bold";
            if (heading)
                attributes["FontSize"] = HeadingSizes[name[1] - '1'];
            if (name == "i" || name == "em")
                attributes["FontStyle"] = "Italic";
            if (name == "u")
                attributes["TextDecorations"] = "Underline";
            if (name == "font")
            {
                int size;
                string value = element.GetAttribute("size").Trim();
                SetColor(attributes, element.GetAttribute("color"));
                if (int.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out size))
                    attributes["FontSize"] = FontSizes[Math.Max(1, Math.Min(7, value[0] == '+' || value[0] == '-' ? 3 + size : size)) - 1];
            }
            foreach (string declaration in element.GetAttribute("style").Split(';'))
            {
                int colon = declaration.IndexOf(':');
                if (colon < 0)
                    continue;
                string value = declaration.Substring(colon + 1).Trim().ToLowerInvariant();
                int weight;
                switch (declaration.Substring(0, colon).Trim().ToLowerInvariant())
                {
                    case "font-weight":
                        bool bold = value == "bold" || value == "bolder" || (int.TryParse(value, out weight) && weight >= 600);
                        attributes["FontWeight"] = bold ? "Bold" : "Normal";
                        break;
                    case "font-style":
                        attributes["FontStyle"] = value == "italic" || value == "oblique" ? "Italic" : "Normal";
                        break;
                    case "text-decoration":
                    case "text-decoration-line":
                        if (value.Contains("underline"))
                            attributes["TextDecorations"] = "Underline";
                        else
                            attributes.Remove("TextDecorations");
                        break;
                    case "color":
                        SetColor(attributes, value);
                        break;
                    case "font-size":
                        SetSize(attributes, value);
                        break;
                }
            }
            return attributes;
        }

        private static void SetColor(Dictionary<string, string> attributes, string value)
        {
            if (value.Trim().Length == 0)
                return;
            try
            {
                Color color = ColorTranslator.FromHtml(value.Trim());
                attributes["Foreground"] = "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
            }
            catch (Exception)
            {
                // A colour the translator does not know: the text keeps the colour around it.
            }
        }

        /// <summary>
        /// Sets FontSize from a CSS size in px, pt or without unit; other units are left out.
        /// XAML sizes are in px (1/96 inch).
        /// </summary>
        private static void SetSize(Dictionary<string, string> attributes, string value)
        {
            double factor = value.EndsWith("pt") ? 96.0 / 72 : 1;
            double size;
            if (value.EndsWith("pt") || value.EndsWith("px"))
                value = value.Substring(0, value.Length - 2);
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size) && size > 0 && size * factor < 1000)
                attributes["FontSize"] = Math.Round(size * factor, 2).ToString(CultureInfo.InvariantCulture);
        }
    }
}
