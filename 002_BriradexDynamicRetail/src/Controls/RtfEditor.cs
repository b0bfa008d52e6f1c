using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Briradex.Tools.MarkupConverter;

namespace Briradex.DynamicRetail.Controls
{
    /// <summary>
    /// The editor that the note editor add-ins host: a RichTextBox whose document is read and
    /// written as plain text, as one-byte text, or as HTML, RTF or XAML bytes. RTF and XAML go
    /// through a TextRange over the whole document; HTML is converted from and to its XAML.
    /// </summary>
    public class RtfEditor : UserControl
    {
        private readonly RichTextBox richTextBox = new RichTextBox();
        private readonly STAMarkupConverter converter = new STAMarkupConverter();

        public RtfEditor()
        {
            richTextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Content = richTextBox;
        }

        /// <summary>
        /// The plain text of the document; each paragraph ends with CR LF.
        /// </summary>
        public string Text
        {
            get { return DocumentRange.Text; }
        }

        /// <summary>
        /// Replaces the document with the text of the bytes, one character a byte (the inverse of
        /// General.String2ByteArray).
        /// </summary>
        public byte[] AnsiText
        {
            set { DocumentRange.Text = Encoding.GetEncoding(28591).GetString(value); }
        }

        /// <summary>
        /// The document as UTF-8 HTML.
        /// </summary>
        public byte[] HtmlText
        {
            get { return Encoding.UTF8.GetBytes(converter.ConvertXamlToHtml(ReadText(XamlText))); }
            set { XamlText = Encoding.UTF8.GetBytes(converter.ConvertHtmlToXaml(ReadText(value))); }
        }

        public byte[] RtfText
        {
            get { return Save(DataFormats.Rtf); }
            set { Load(value, DataFormats.Rtf); }
        }

        public byte[] XamlText
        {
            get { return Save(DataFormats.Xaml); }
            set { Load(value, DataFormats.Xaml); }
        }

        public void ClearEditor()
        {
            richTextBox.Document.Blocks.Clear();
        }

        private TextRange DocumentRange
        {
            get { return new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd); }
        }

        private byte[] Save(string dataFormat)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                DocumentRange.Save(stream, dataFormat);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Replaces the document with the data; no bytes clear it.
        /// </summary>
        private void Load(byte[] data, string dataFormat)
        {
            if (data.Length == 0)
            {
                ClearEditor();
                return;
            }
            using (MemoryStream stream = new MemoryStream(data))
                DocumentRange.Load(stream, dataFormat);
        }

        /// <summary>
        /// Decodes UTF-8 text; a byte order mark is dropped.
        /// </summary>
        private static string ReadText(byte[] data)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
