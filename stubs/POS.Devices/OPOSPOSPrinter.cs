// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace POS.Devices
{
    /// <summary>
    /// A receipt, journal and slip printer with paper and closed cover. What it prints is kept by
    /// device name and station as sent, escape sequences included; a cut is kept as its escape
    /// sequence ESC|#P at its place on the receipt. Printed reads it back.
    /// </summary>
    public class OPOSPOSPrinter : OPOSDevice
    {
        private const int PTR_S_RECEIPT = 2;
        private const int PTR_TP_TRANSACTION = 11;

        private static readonly Dictionary<string, StringBuilder> Paper = new Dictionary<string, StringBuilder>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Text held back by TransactionPrint, by station, until the transaction ends.
        /// </summary>
        private readonly Dictionary<int, StringBuilder> transactions = new Dictionary<int, StringBuilder>();

        public OPOSPOSPrinter()
            : base("PosPrinter")
        {
        }

        public bool CapRecEmptySensor { get { return true; } }
        public bool RecEmpty { get { return false; } }
        public bool CapCoverSensor { get { return true; } }
        public bool CoverOpen { get { return false; } }
        public bool CapJrnPresent { get { return true; } }
        public bool CapSlpPresent { get { return true; } }
        public string CharacterSetList { get { return "437,850,858,1252"; } }
        public int CharacterSet { get; set; }
        public int RecLinesToPaperCut { get { return 4; } }

        /// <summary>
        /// Prints at once, also inside a transaction.
        /// </summary>
        public int PrintImmediate(int station, string data)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            Output(DeviceName, station).Append(data);
            return Constants.OPOS_SUCCESS;
        }

        public int PrintNormal(int station, string data)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            StringBuilder held;
            if (!transactions.TryGetValue(station, out held))
                held = Output(DeviceName, station);
            held.Append(data);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// PTR_TP_TRANSACTION (11) starts holding back the station's text; PTR_TP_NORMAL (12)
        /// prints what was held.
        /// </summary>
        public int TransactionPrint(int station, int control)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            StringBuilder held;
            if (control == PTR_TP_TRANSACTION)
                transactions[station] = new StringBuilder();
            else if (transactions.TryGetValue(station, out held))
            {
                transactions.Remove(station);
                Output(DeviceName, station).Append(held);
            }
            return Constants.OPOS_SUCCESS;
        }

        public int CutPaper(int percentage)
        {
            return PrintNormal(PTR_S_RECEIPT, string.Format(CultureInfo.InvariantCulture, "\x1b|{0}P", percentage));
        }

        /// <summary>
        /// Read-back: all that the named printer has printed on the station so far.
        /// </summary>
        public static string Printed(string deviceName, int station)
        {
            return Output(deviceName, station).ToString();
        }

        private static StringBuilder Output(string deviceName, int station)
        {
            string key = deviceName + "/" + station.ToString(CultureInfo.InvariantCulture);
            StringBuilder text;
            lock (Paper)
            {
                if (!Paper.TryGetValue(key, out text))
                    Paper[key] = text = new StringBuilder();
            }
            return text;
        }
    }
}
