using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Xml;

namespace Briradex.Tools.MarkupConverter
{
    /// <summary>
    /// Converts RTF, HTML and XAML into one another. XAML is FlowDocument content as a TextRange
    /// loads and saves it, with a Section root (XAML to HTML also reads a FlowDocument root). HTML
    /// and XAML are converted here without WPF; RTF goes through a FlowDocument, so the
    /// conversions with RTF need an STA thread (see STAMarkupConverter). No WPF object is kept
    /// between calls.
    /// </summary>
    internal class MarkupConverter
    {
        private static readonly Dictionary<string, string> BlockTags = new Dictionary<string, string>
        {
            { "Paragraph", "p" }, { "Section", "div" }, { "List", "ul" }, { "ListItem", "li" },
            { "Table", "table" }, { "TableRowGroup", "tbody" }, { "TableRow", "tr" }, { "TableCell", "td" },
        };

        public string ConvertHtmlToXaml(string htmlText)
        {
            return HtmlXamlWriter.Write(HtmlParser.Parse(htmlText));
        }

        /// <summary>
        /// Writes the XAML as an HTML document. Blocks become p, div, ul or ol, li, table, tbody,
        /// tr and td, with their formatting in a style attribute; the root's formatting goes to
        /// body. Inline formatting becomes b, i, u and a span with color and font-size, written
        /// only where it differs from the formatting around it. Hyperlinks become a, LineBreaks
        /// br; property elements such as Table.Columns are skipped.
        /// </summary>
        public string ConvertXamlToHtml(string xamlText)
        {
            XmlDocument xaml = new XmlDocument { PreserveWhitespace = true };
            xaml.LoadXml(xamlText);
            Format format = Format.Read(xaml.DocumentElement, new Format());
            StringBuilder html = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(html, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("html");
                writer.WriteStartElement("body");
                WriteStyle(writer, format, new Format(), false);
                WriteHtml(writer, xaml.DocumentElement, format);
                writer.WriteFullEndElement();
                writer.WriteFullEndElement();
            }
            return html.ToString();
        }

        public string ConvertRtfToXaml(string rtfText)
        {
            return ConvertThroughDocument(rtfText, DataFormats.Rtf, DataFormats.Xaml);
        }

        public string ConvertXamlToRtf(string xamlText)
        {
            return ConvertThroughDocument(xamlText, DataFormats.Xaml, DataFormats.Rtf);
        }

        public string ConvertRtfToHtml(string rtfText)
        {
            return ConvertXamlToHtml(ConvertRtfToXaml(rtfText));
        }

        public string ConvertHtmlToRtf(string htmlText)
        {
            return ConvertXamlToRtf(ConvertHtmlToXaml(htmlText));
        }

        /// <summary>
        /// Loads the text into a new FlowDocument in one data format and saves the document in the
        /// other; both texts travel as UTF-8.
        /// </summary>
        private static string ConvertThroughDocument(string text, string sourceFormat, string targetFormat)
        {
            FlowDocument document = new FlowDocument();
            using (MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                new TextRange(document.ContentStart, document.ContentEnd).Load(source, sourceFormat);
            using (MemoryStream target = new MemoryStream())
            {
                new TextRange(document.ContentStart, document.ContentEnd).Save(target, targetFormat);
                target.Position = 0;
                return new StreamReader(target).ReadToEnd();
            }
        }

        private static void WriteHtml(XmlWriter writer, XmlElement parent, Format inherited)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    if (node is XmlCharacterData && !(node is XmlComment))
                        writer.WriteString(node.Value);
                    continue;
                }
                string name = element.LocalName;
                if (name.Contains("."))
                    continue;
                if (name == "LineBreak")
                {
                    writer.WriteStartElement("br");
                    writer.WriteEndElement();
                    continue;
                }
                Format format = Format.Read(element, inherited);
                string tag;
                if (BlockTags.TryGetValue(name, out tag))
                {
                    string marker = element.GetAttribute("MarkerStyle");
                    writer.WriteStartElement(tag == "ul" && (marker == "Decimal" || marker.EndsWith("Latin") || marker.EndsWith("Roman")) ? "ol" : tag);
                    if (element.GetAttribute("ColumnSpan").Length > 0)
                        writer.WriteAttributeString("colspan", element.GetAttribute("ColumnSpan"));
                    if (element.GetAttribute("RowSpan").Length > 0)
                        writer.WriteAttributeString("rowspan", element.GetAttribute("RowSpan"));
                    // A list item or cell of one paragraph is written without the p.
                    XmlElement content = element;
                    if ((tag == "li" || tag == "td") && element.ChildNodes.Count == 1 && element.FirstChild.LocalName == "Paragraph")
                    {
                        content = (XmlElement)element.FirstChild;
                        format = Format.Read(content, format);
                    }
                    WriteStyle(writer, format, inherited, false);
                    WriteHtml(writer, content, format);
                    writer.WriteFullEndElement();
                    continue;
                }
                int depth = 0;
                if (name == "Hyperlink")
                {
                    Open(writer, "a", ref depth);
                    writer.WriteAttributeString("href", element.GetAttribute("NavigateUri"));
                }
                if (format.Bold && !inherited.Bold)
                    Open(writer, "b", ref depth);
                if (format.Italic && !inherited.Italic)
                    Open(writer, "i", ref depth);
                if (format.Underline && !inherited.Underline)
                    Open(writer, "u", ref depth);
                if (WriteStyle(null, format, inherited, true))
                {
                    Open(writer, "span", ref depth);
                    WriteStyle(writer, format, inherited, true);
                }
                writer.WriteString(element.GetAttribute("Text"));
                WriteHtml(writer, element, format);
                for (; depth > 0; depth--)
                    writer.WriteFullEndElement();
            }
        }

        private static void Open(XmlWriter writer, string tag, ref int depth)
        {
            writer.WriteStartElement(tag);
            depth++;
        }

        /// <summary>
        /// Writes a style attribute with the formatting that differs from the inherited one and
        /// tells whether there is any; with a null writer it only tells. For inline elements bold,
        /// italic and underline being switched on are left to the b, i and u tags.
        /// </summary>
        private static bool WriteStyle(XmlWriter writer, Format format, Format inherited, bool inline)
        {
            StringBuilder style = new StringBuilder();
            if (format.Bold != inherited.Bold && !(inline && format.Bold))
                style.Append(format.Bold ? "font-weight:bold;" : "font-weight:normal;");
            if (format.Italic != inherited.Italic && !(inline && format.Italic))
                style.Append(format.Italic ? "font-style:italic;" : "font-style:normal;");
            if (format.Underline != inherited.Underline && !(inline && format.Underline))
                style.Append(format.Underline ? "text-decoration:underline;" : "text-decoration:none;");
            if (format.Color != inherited.Color)
                style.Append("color:").Append(format.Color).Append(';');
            if (format.Size != inherited.Size)
                style.Append("font-size:").Append(format.Size).Append(';');
            if (writer != null && style.Length > 0)
                writer.WriteAttributeString("style", style.ToString());
            return style.Length > 0;
        }

        /// <summary>
        /// Text formatting of a XAML element, taken over from its parent and changed by the
        /// element's kind (Bold, Italic, Underline) and its attributes FontWeight, FontStyle,
        /// TextDecorations, Foreground and FontSize. Colour and size are kept in CSS form.
        /// </summary>
        private class Format
        {
            public bool Bold;
            public bool Italic;
            public bool Underline;
            public string Color;
            public string Size;

            public static Format Read(XmlElement element, Format inherited)
            {
                Format format = (Format)inherited.MemberwiseClone();
                string value = element.GetAttribute("FontWeight");
                if (value.Length > 0)
                    format.Bold = value.Contains("Bold") || value.Contains("Black") || value == "Heavy";
                value = element.GetAttribute("FontStyle");
                if (value.Length > 0)
                    format.Italic = value != "Normal";
                if (element.HasAttribute("TextDecorations"))
                    format.Underline = element.GetAttribute("TextDecorations").Contains("Underline");
                format.Bold |= element.LocalName == "Bold";
                format.Italic |= element.LocalName == "Italic";
                format.Underline |= element.LocalName == "Underline";
                // #AARRGGBB loses its alpha; a markup extension such as {x:Null} is not a colour.
                value = element.GetAttribute("Foreground");
                if (value.Length > 0 && value[0] != '{')
                    format.Color = value.Length == 9 && value[0] == '#' ? "#" + value.Substring(3) : value;
                value = element.GetAttribute("FontSize");
                double size;
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                    format.Size = Math.Round(size, 2).ToString(CultureInfo.InvariantCulture) + "px";
                else if (value.Length > 0)
                    format.Size = value;
                return format;
            }
        }
    }
}
