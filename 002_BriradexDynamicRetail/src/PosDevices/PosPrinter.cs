using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using POS.Devices;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// Collects receipt, journal and slip lines into a Printjob and sends them to one OPOS printer,
    /// which is opened and closed around each print.
    /// </summary>
    public class PosPrinter
    {
        private Printjob printjob;
        private int _LogoID;
        private int _CodePage;

        #region // Private Members

        /// <summary>
        /// Static, so all instances share one printer object; opening a device in one replaces the
        /// other's.
        /// </summary>
        public static OPOSPOSPrinter Printer { get; private set; }

        #endregion
        #region // Public Methods 

        public string LastErrorText { get; private set; }
        private string _DeviceName = "";


        public bool OpenDevice(string deviceName)
        {
            // Stored before the check so OpenPrinter and DeviceReady use this name even if the
            // open then fails.
            _DeviceName = deviceName;
            bool openSuccess = false;
            PosExplorer explorer = new PosExplorer();
            PosDeviceCollection printers = explorer.GetDevices("PosPrinter");
            // An unknown name shows a message and returns false without setting LastErrorText.
            if (printers.ContainsDeviceName(deviceName))
            {
                try
                {
                    if (Printer == null)
                    {
                        Printer = new OPOSPOSPrinter();
                    }
                    else
                    {
                        try
                        {
                            if (Printer.Claimed) Printer.ReleaseDevice();
                            Printer.Close();
                        }
                        catch (InvalidComObjectException)
                        {
                            Printer = new OPOSPOSPrinter();                            
                        }
                    }

                    
                    openSuccess = OpenPrinter();

                    if (!openSuccess) 
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                          Properties.Resources.ErrorOpeningDevice,
                                                                          deviceName));
                    // Any lines collected before reopening are discarded.
                    CreateNewPrintJob(); // resetting printjob object
                    
                    // The open only checks that the device can be claimed; it is closed again and
                    // PrintProcess reopens it for each print.
                    Printer.Close();                    
                }
                catch (Exception ex)
                {
                    General.ShowMessage(string.Format(CultureInfo.InvariantCulture,
                                                      "{0} {1}\n{2}",
                                                      Properties.Resources.ErrorOpeningDevice,
                                                      deviceName,
                                                      ex.Message));
                    LastErrorText = ex.Message;
                    return false;
                }

            }
            else
            {
                General.ShowMessage(string.Format(CultureInfo.InvariantCulture,
                                  Properties.Resources.DeviceDoesNotExist,
                                  deviceName));
            }
            return openSuccess;
        }

        public void CreateNewPrintJob()
        {
            printjob = new Printjob();
        }

        private bool OpenPrinter()
        {
            // OPOS result codes are 0 on success; any other code gives false without throwing. A
            // device that opens but cannot be claimed is closed again.
            int resultCode = Printer.Open(_DeviceName);
            if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
            {
                resultCode = Printer.ClaimDevice(1000);
                if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
                {
                    Printer.DeviceEnabled = true;
                }
                else
                {
                    Printer.Close();
                    return false;
                }
            }
            else return false;

            // Checked again because a successful call alone does not prove the device ended
            // claimed and enabled.
            return Printer.Claimed && Printer.DeviceEnabled;
        }

        public bool CloseDevice()
        {
            bool success = false;
            if (!string.IsNullOrEmpty(_DeviceName))
            {
                try
                {
                    // Close also releases the claim; with an empty name nothing is done and false
                    // is returned.
                    Printer.Close();
                    success = true;
                }
                catch (Exception ex)
                {
                    LastErrorText = ex.Message;
                    success = false;
                }
            }
            return success;
        }

        public void Cut()
        {
            printjob.Cut = true;
        }

        public void AddReceiptLine(string line)
        {
            printjob.AddReceiptLine(line);
        }
        public void AddJournalLine(string line)
        {
            printjob.AddJournalLine(line);
        }
        public void AddSlipLine(string line)
        {
            printjob.AddSlipLine(line);
        }

        public void AddFormattedReceiptLine(string line, 
                                            bool bold, 
                                            bool italic, 
                                            bool underlined, 
                                            bool doubleSize, 
                                            int alignment )
        {
            // Only this overload guards against a missing job; the others throw on null.
            if (printjob == null)
                General.ShowMessage("Printjob not initialized");
            else
            printjob.AddFormattedReceiptLine(line, bold, italic, underlined, doubleSize, alignment, 0);
        }

        public void AddFormattedReceiptLine(string line,
                                            bool bold,
                                            bool italic,
                                            bool underlined,
                                            bool doubleSize,
                                            int alignment,
                                            int font)
        {
            printjob.AddFormattedReceiptLine(line, bold, italic, underlined, doubleSize, alignment, font);
        }

        public void AddBarcodeReceiptLine(string barcode)
        {
            printjob.AddBarcodeReceiptLine(barcode);
        }

        /// <summary>
        /// Returns true when the state cannot be read, so an unknown printer is treated as having
        /// paper.
        /// </summary>
        public bool ReceiptPaperOk
        {
            get
            {
                try
                {
                    // Reading this property may open and claim the device as a side effect.
                    if (DeviceReady)
                    {
                        // check if it has a receipt paper sensor and if there's no receipt paper we return false
                        if (Printer.CapRecEmptySensor) return !Printer.RecEmpty;                        
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LastErrorText = ex.Message;
                }
                return true;
            }
        }

        /// <summary>
        /// Unlike paper, an unknown state reads as closed.
        /// </summary>
        public bool CoverOpen
        {
            get
            {
                try
                {
                    if (DeviceReady)
                    {
                        // check if it has a cover sensor and if so return its state
                        if (Printer.CapCoverSensor) return Printer.CoverOpen;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    LastErrorText = ex.Message;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Reopens and claims a closed device (State 1) before answering, so checking readiness can
        /// change device state.
        /// </summary>
        private bool DeviceReady
        {
            get
            {
                if (!string.IsNullOrEmpty(_DeviceName))
                {
                    if (Printer != null)
                    {
                        if (Printer.State == 1)
                        {
                            // Reopens by the name the device object holds, not the stored name.
                            int result = Printer.Open(Printer.DeviceName);
                            if (result == POS.Devices.Constants.OPOS_SUCCESS)
                            {
                                result = Printer.ClaimDevice(1000);
                                if (result == POS.Devices.Constants.OPOS_SUCCESS)
                                {
                                    Printer.DeviceEnabled = true;
                                    return true;
                                }
                            }
                        }
                        return (Printer.DeviceEnabled && Printer.Claimed);
                    }
                }
                return false;
            }
        }

        public bool Print(int logoId, int codePage)
        {
            try
            {
                // Negative values are made positive; for example -3 becomes 3.
                printjob.PrintLogo = Math.Abs(logoId);
                printjob.CodePage = Math.Abs(codePage);
                PrintProcess(printjob);
                // A fresh job only after a print without an exception; on failure the lines stay
                // for another try.
                printjob = new Printjob();
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                LastErrorText = ex.Message;
                return false;
            }
            return true;
        }

        public bool Preview(string formCaption, int logoId, int codePage, bool printAllowed)
        {
            // Kept so the print button in the preview can print with the same logo and code page.
            _LogoID = logoId;
            _CodePage = codePage;

            PosPrinterPreview preview = new PosPrinterPreview(printjob);
            preview.Title = formCaption;
            preview.PrintBtn.IsEnabled = printAllowed;
            preview.OnPrint += new EventHandler<EventArgs>(preview_OnPrint);
            preview.ShowDialog();
            // The job is replaced after the dialog closes, whether or not it was printed.
            printjob = new Printjob();
            return true;
        }
        
        private void preview_OnPrint(object sender, EventArgs e)
        {
            Print(_LogoID, _CodePage);
        }
        private void PrintProcess(object whatToPrint)
        {
            // The result is ignored; DeviceReady decides whether anything prints, and the print
            // fails when it is not ready.
            OpenPrinter();

            try
            {
                if (DeviceReady)
                {

                    Printjob printjob = (Printjob)whatToPrint;

                    ArrayList receiptLines = printjob.ReceiptLines;
                    ArrayList journalLines = printjob.JournalLines;
                    ArrayList slipLines = printjob.SlipLines;

                    // get supported character sets
                    ArrayList supportedCharSet = new ArrayList(Printer.CharacterSetList.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    
                    // check that our default charSet is valid, if so set codepage ordinal
                    if (supportedCharSet.Contains(printjob.CodePage.ToString(CultureInfo.InvariantCulture)))
                        Printer.CharacterSet = printjob.CodePage;

                    // print receipt 
                    if (receiptLines.Count != 0)
                    {
                        // Logo is printed only when the id is above 0; 0 means no logo.
                        if (printjob.PrintLogo > 0)
                            Printer.PrintImmediate(PosPrinterSettings.PTR_S_RECEIPT, 
                                                   string.Format(CultureInfo.InvariantCulture, "\x1bp\0{0}0\n", printjob.PrintLogo));
                        // Receipt lines are buffered between the transaction start and the normal
                        // call and printed together.
                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_RECEIPT,
                                                 PosPrinterSettings.PTR_TP_TRANSACTION);
                                                 

                        foreach (string line in receiptLines)
                        {
                            Printer.PrintNormal(PosPrinterSettings.PTR_S_RECEIPT, line);
                        }

                        if (printjob.Cut)
                        {
                            // Feeds the lines needed to bring the last text past the cutter before
                            // cutting.
                            for (int i = 0; i < Printer.RecLinesToPaperCut; i++)
                                Printer.PrintNormal(PosPrinterSettings.PTR_S_RECEIPT, "\n");
                            // 90 asks for a partial cut as a percentage.
                            Printer.CutPaper(90);
                        }

                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_RECEIPT,
                                                 PosPrinterSettings.PTR_TP_NORMAL);
                        
                        receiptLines.Clear(); // clear buffer
                    }

                    //print journal
                    if (journalLines.Count > 0 && Printer.CapJrnPresent)
                    {
                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_JOURNAL, PosPrinterSettings.PTR_TP_TRANSACTION);
                        foreach (string line in journalLines)
                        {
                            Printer.PrintNormal(PosPrinterSettings.PTR_S_JOURNAL, line);                        
                        }
                        journalLines.Clear(); // clear buffer
                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_JOURNAL, PosPrinterSettings.PTR_TP_NORMAL);
                    }

                    // print slip
                    if (slipLines.Count > 0 && Printer.CapSlpPresent)
                    {
                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_SLIP, PosPrinterSettings.PTR_TP_TRANSACTION);
                        foreach (string line in slipLines)
                        {
                            Printer.PrintNormal(PosPrinterSettings.PTR_S_SLIP, line);
                        }
                        slipLines.Clear(); // clear buffer
                        Printer.TransactionPrint(PosPrinterSettings.PTR_S_SLIP, PosPrinterSettings.PTR_TP_NORMAL);
                    }

                }
                else
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                      Properties.Resources.ErrorOpeningDevice,
                                                                      _DeviceName));
            }
            catch (Exception ex)
            {
                // The error goes on to Print, which shows it and keeps the lines for another try.
                CloseDevice();
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                  "{0}\n{1}",
                                                  Properties.Resources.ErrorPrinting,
                                                  ex.Message), ex);
            }

            // Always closed afterwards, after an error in the catch above, so the next print opens
            // again.
            CloseDevice();

        }

        #endregion

    }

}
