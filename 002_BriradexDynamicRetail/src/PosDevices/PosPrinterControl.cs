using System;
using System.Windows.Forms;
using Microsoft.Dynamics.Framework.UI.Extensibility;
using Microsoft.Dynamics.Framework.UI.Extensibility.WinForms;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// The string is the add-in name the client uses to find this control.
    /// </summary>
    [ControlAddInExport("Briradex.DynamicRetail.PosDevices.PosPrinterControl")]
    public class PosPrinterControl : WinFormsControlAddInBase
    {
        /// <summary>
        /// Stays null until OpenDevice; the line, preview, print and cut methods use it without
        /// checking and throw before it.
        /// </summary>
        private PosPrinter _Printer;
        Control c = null;

        [ApplicationVisible]
        public event EventHandler LoadFinished;

        /// <summary>
        /// The host gets an empty control; its handle creation is the signal that the add-in is
        /// loaded.
        /// </summary>
        protected override System.Windows.Forms.Control CreateControl()
        {
            c = new System.Windows.Forms.Control();
            c.HandleCreated += new EventHandler(c_HandleCreated);
            return c;
        }

        public override bool AllowCaptionControl
        {
            get
            {
                return false;
            }
        }
        private void c_HandleCreated(object sender, EventArgs e)
        {
            if (LoadFinished != null) LoadFinished(sender, e);
        }


        #region Service Methods

        [ApplicationVisible]
        public string LastErrorText { get; private set; }
        /// <summary>
        /// Returns false rather than throwing; the reason is in LastErrorText here or on Printer.
        /// </summary>
        [ApplicationVisible]
        public bool OpenDevice(string deviceName)
        {
            try
            {
                if (_Printer == null) _Printer = new PosPrinter();
                return _Printer.OpenDevice(deviceName);
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
        }
        [ApplicationVisible]
        public bool CloseDevice()
        {
            // Closing before any open counts as success.
            if (_Printer == null) return true;
            return _Printer.CloseDevice();
        }

        [ApplicationVisible]
        public bool ReceiptPaperOk
        {
            get
            {
                // Without a printer both paper and cover read false, so a caller cannot tell a
                // missing device from an empty roll.
                if (_Printer == null) return false;
                return _Printer.ReceiptPaperOk;
            }
        }

        [ApplicationVisible]
        public bool CoverOpen
        {
            get
            {
                if (_Printer == null) return false;
                return _Printer.CoverOpen;
            }
        }

        [ApplicationVisible]
        public PosPrinter Printer
        {
            get { return this._Printer; }
            
        }

        [ApplicationVisible]
        public void AddReceiptLine(string line)
        {
            _Printer.AddReceiptLine(line);
        }
        [ApplicationVisible]
        public void AddJournalLine(string line)
        {
            _Printer.AddJournalLine(line);
        }
        
        [ApplicationVisible]
        public void AddBarcodeReceiptLine(string line)
        {
            _Printer.AddBarcodeReceiptLine(line);
        }
        [ApplicationVisible]
        public void AddFormattedReceiptLine(string line,
                                            bool bold,
                                            bool italic,
                                            bool underlined,
                                            bool doubleSize, 
                                            int alignment)
        {
            _Printer.AddFormattedReceiptLine(line,bold,italic, underlined, doubleSize, alignment);
        }

        [ApplicationVisible]
        public void AddSlipLine(string line)
        {
            _Printer.AddSlipLine(line);
        }

        [ApplicationVisible]
        public void Preview(string formCaption, int logoId, int codePage, bool printAllowed)
        {
            _Printer.Preview(formCaption, logoId, codePage, printAllowed);
        }

        [ApplicationVisible]
        public void Print(int logoId, int codePage)
        {
            _Printer.Print(logoId, codePage);
        }

        [ApplicationVisible]
        public void Cut()
        {
            _Printer.Cut();
        }

        #endregion

    }
}
