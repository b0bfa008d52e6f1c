using System.Xml;
using Briradex.Tools.MarkupConverter;
using Xunit;

namespace Briradex.DynamicRetail.Tests
{
    public class MarkupConverterTests
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// Parses converter output and requires a Section root in the WPF presentation namespace.
        /// Output that is not well-formed XML throws XmlException here and fails the test.
        /// </summary>
        private static XmlDocument LoadXaml(string xaml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xaml);
            Assert.Equal("Section", document.DocumentElement.LocalName);
            Assert.Equal(XamlNamespace, document.DocumentElement.NamespaceURI);
            return document;
        }

        [Fact]
        public void HtmlThroughXamlBackToHtmlKeepsTextFormattingParagraphsAndListItems()
        {
            STAMarkupConverter converter = new STAMarkupConverter();

            string html = converter.ConvertXamlToHtml(converter.ConvertHtmlToXaml(
                "<html><body>\n<p>Hello  <b>bold</b>\n and <i>italic</i> </p><p>Second</p>\n<ul><li>one</li> <li>two</li></ul></body></html>"));

            // Whitespace is collapsed. The double space and the newline become single spaces, and
            // the trailing space before </p> and the gaps between list items are dropped.
            Assert.Equal("<html><body><p>Hello <b>bold</b> and <i>italic</i></p><p>Second</p><ul><li>one</li><li>two</li></ul></body></html>", html);

            // Rows outside a tbody are kept even when their cells are empty or hold only an image.
            XmlDocument table = LoadXaml(converter.ConvertHtmlToXaml(
                "<table><tr><td>a</td></tr><tr><td></td></tr><tr><td><img src=\"x.png\"></td></tr><tr><td>b</td></tr></table>"));
            Assert.Equal(4, table.GetElementsByTagName("TableRow").Count);
        }

        [Fact]
        public void MalformedHtmlStillConverts()
        {
            STAMarkupConverter converter = new STAMarkupConverter();

            // The input mixes unclosed, misnested and stray end tags, a bare '<' in text, a
            // missing </head>, and script and title content.
            string xaml = converter.ConvertHtmlToXaml(
                "<!DOCTYPE html><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>T</title><script>if (a<b) x();</script>"
                + "<body><p>one <B>bold <i>both</b> tail</x><p>two <span>x</div> a < b<ul><li>a<li>b</ul>"
                + "<table><tr><td>c<td colspan=2>d</table><b><p>in bold</p></b><font color=\"nonsense\">end");

            // Script and title text must not leak into the XAML.
            Assert.DoesNotContain("x()", xaml);
            Assert.DoesNotContain(">T<", xaml);
            Assert.Contains("<TableCell ColumnSpan=\"2\">", xaml);
            // A paragraph inside an inline b becomes a bold Section rather than splitting the run.
            Assert.Contains("<Section FontWeight=\"Bold\"><Paragraph><Run>in bold</Run></Paragraph></Section>", xaml);
            LoadXaml(xaml);
            // The round trip shows the repairs. i is closed inside b, stray tags are dropped, '<'
            // is re-escaped and a tbody is added. The bold Section returns as a styled div, and
            // trailing text is wrapped in p. The nonsense font colour leaves no trace.
            Assert.Equal("<html><body><p>one <b>bold <i>both</i></b> tail</p><p>two x a &lt; b</p><ul><li>a</li><li>b</li></ul>"
                + "<table><tbody><tr><td>c</td><td colspan=\"2\">d</td></tr></tbody></table>"
                + "<div style=\"font-weight:bold;\"><p>in bold</p></div><p>end</p></body></html>",
                converter.ConvertXamlToHtml(xaml));
        }

        [Fact]
        public void EntitiesComeBackAsCharacters()
        {
            STAMarkupConverter converter = new STAMarkupConverter();

            string xaml = converter.ConvertHtmlToXaml("<p>caf&eacute; &lt;tag&gt; &#8364;&#x41;&nbsp;&copy; <a href='x?a=1&amp;b=2'>link</a></p>");

            // XPath has no default namespace, so the XAML namespace needs a prefix to match
            // Hyperlink.
            XmlNamespaceManager names = new XmlNamespaceManager(new NameTable());
            names.AddNamespace("x", XamlNamespace);
            XmlDocument document = LoadXaml(xaml);
            // Named, decimal and hex entities all decode to characters, and &nbsp; becomes U+00A0
            // rather than a plain space.
            Assert.Equal("caf\u00e9 <tag> \u20acA\u00a0\u00a9 link", document.DocumentElement.InnerText);
            Assert.Equal("x?a=1&b=2", document.SelectSingleNode("//x:Hyperlink/@NavigateUri", names).Value);
            // Going back to HTML, only markup characters are re-escaped; é, €, U+00A0 and © stay
            // literal.
            Assert.Contains("<p>caf\u00e9 &lt;tag&gt; \u20acA\u00a0\u00a9 <a href=\"x?a=1&amp;b=2\">link</a></p>", converter.ConvertXamlToHtml(xaml));
        }

        [Fact]
        public void XamlSavedByATextRangeBecomesHtmlWithItsRunFormatting()
        {
            STAMarkupConverter converter = new STAMarkupConverter();

            string html = converter.ConvertXamlToHtml("<Section xmlns=\"" + XamlNamespace + "\" xml:space=\"preserve\" FontWeight=\"Normal\" FontSize=\"12\" Foreground=\"#FF000000\">"
                + "<Paragraph><Run FontWeight=\"Bold\" Foreground=\"#FFFF0000\">red</Run><Run Foreground=\"#FF000000\"> plain </Run>"
                + "<Bold>b<Run FontWeight=\"Normal\">n</Run></Bold></Paragraph>"
                + "<Table><Table.Columns><TableColumn Width=\"10\" /></Table.Columns><TableRowGroup><TableRow><TableCell><Paragraph FontStyle=\"Italic\">cell</Paragraph></TableCell></TableRow></TableRowGroup></Table>"
                + "<List MarkerStyle=\"Decimal\"><ListItem><Paragraph>x</Paragraph><Paragraph>y</Paragraph></ListItem></List></Section>");

            // Colours lose their alpha byte (#FF000000 becomes #000000), and FontSize 12 becomes
            // 12px. Normal FontWeight on the root adds no style. A run repeating the inherited
            // Foreground gets no span. Column widths are not written, and Decimal markers give ol.
            Assert.Equal("<html><body style=\"color:#000000;font-size:12px;\"><p><b><span style=\"color:#FF0000;\">red</span></b> plain <b>b<span style=\"font-weight:normal;\">n</span></b></p>"
                + "<table><tbody><tr><td style=\"font-style:italic;\">cell</td></tr></tbody></table>"
                + "<ol><li><p>x</p><p>y</p></li></ol></body></html>", html);

            // Without xml:space="preserve" (a FlowDocument) a space-only run is still kept.
            Assert.Equal("<html><body><p>a <b>b</b></p></body></html>", converter.ConvertXamlToHtml("<FlowDocument xmlns=\"" + XamlNamespace + "\">"
                + "<Paragraph><Run>a</Run><Run> </Run><Run FontWeight=\"Bold\">b</Run></Paragraph></FlowDocument>"));

            // XAML cut short fails in the caller, not on the converter's thread.
            Assert.Throws<XmlException>(() => converter.ConvertXamlToHtml("<Section xmlns=\"" + XamlNamespace + "\"><Paragraph>"));
        }
    }
}
