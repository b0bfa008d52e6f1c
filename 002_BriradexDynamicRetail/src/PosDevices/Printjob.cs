using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// The lines of one print job by station, as sent to the printer: each line ends with a line
    /// feed, and formatting is written as the printer's escape sequences (ESC|...). PreView holds the
    /// receipt lines with their formatting for showing the job as it will print.
    /// </summary>
    public class Printjob
    {
        private const string ESC = "\x1b";
        private readonly List<PrintJobLine> preView = new List<PrintJobLine>();

        public Printjob()
        {
            ReceiptLines = new ArrayList();
            JournalLines = new ArrayList();
            SlipLines = new ArrayList();
        }

        public ArrayList ReceiptLines { get; private set; }
        public ArrayList JournalLines { get; private set; }
        public ArrayList SlipLines { get; private set; }

        /// <summary>
        /// The logo stored in the printer to print before the receipt; 0 prints none.
        /// </summary>
        public int PrintLogo { get; set; }

        /// <summary>
        /// The character set (code page) to print with, when the printer has it.
        /// </summary>
        public int CodePage { get; set; }

        /// <summary>
        /// Cut the receipt after its last line.
        /// </summary>
        public bool Cut { get; set; }

        public IEnumerable<PrintJobLine> PreView
        {
            get { return preView; }
        }

        public void AddReceiptLine(string line)
        {
            ReceiptLines.Add(line + "\n");
            preView.Add(new PrintJobLine(line, false, false, false, false, 0));
        }

        public void AddJournalLine(string line)
        {
            JournalLines.Add(line + "\n");
        }

        public void AddSlipLine(string line)
        {
            SlipLines.Add(line + "\n");
        }

        /// <summary>
        /// Starts from normal print (ESC|N), then sets the font (ESC|#fT, for a font above 0), the
        /// alignment (1 ESC|cA centred, 2 ESC|rA right, else left), bold (ESC|bC), italic (ESC|iC),
        /// underline (ESC|uC) and double size (ESC|4C).
        /// </summary>
        public void AddFormattedReceiptLine(string line, bool bold, bool italic, bool underlined, bool doubleSize, int alignment, int font)
        {
            StringBuilder text = new StringBuilder(ESC + "|N");
            if (font > 0)
                text.AppendFormat(CultureInfo.InvariantCulture, ESC + "|{0}fT", font);
            if (alignment == 1)
                text.Append(ESC + "|cA");
            else if (alignment == 2)
                text.Append(ESC + "|rA");
            if (bold)
                text.Append(ESC + "|bC");
            if (italic)
                text.Append(ESC + "|iC");
            if (underlined)
                text.Append(ESC + "|uC");
            if (doubleSize)
                text.Append(ESC + "|4C");
            ReceiptLines.Add(text.Append(line).Append('\n').ToString());
            preView.Add(new PrintJobLine(line, bold, italic, underlined, doubleSize, alignment));
        }

        /// <summary>
        /// A centred Code 128 barcode with its text below, as the barcode escape sequence
        /// ESC|#R (# the length of the parameters s, h, w, a, t and d up to e).
        /// </summary>
        public void AddBarcodeReceiptLine(string barcode)
        {
            // Symbology 110 is Code 128, alignment -2 centred, text position -13 below the bars.
            string parameters = string.Format(CultureInfo.InvariantCulture, "s110h80w2a-2t-13d{0}e", barcode);
            ReceiptLines.Add(string.Format(CultureInfo.InvariantCulture, ESC + "|{0}R{1}\n", parameters.Length, parameters));
            preView.Add(new PrintJobLine(barcode, false, false, false, false, 1));
        }
    }

    /// <summary>
    /// One receipt line of a print job with its formatting; Alignment is 0 left, 1 centred, 2 right.
    /// </summary>
    public class PrintJobLine
    {
        internal PrintJobLine(string text, bool bold, bool italic, bool underlined, bool doubleSize, int alignment)
        {
            Text = text;
            Bold = bold;
            Italic = italic;
            Underlined = underlined;
            DoubleSize = doubleSize;
            Alignment = alignment;
        }

        public string Text { get; private set; }
        public bool Bold { get; private set; }
        public bool Italic { get; private set; }
        public bool Underlined { get; private set; }
        public bool DoubleSize { get; private set; }
        public int Alignment { get; private set; }
    }
}
