// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
namespace POS.Devices
{
    /// <summary>
    /// A magnetic stripe reader; Swipe plays a card swiped through it.
    /// </summary>
    public class OPOSMSR : OPOSDevice
    {
        public OPOSMSR()
            : base("MSR")
        {
        }

        public event _IOPOSMSREvents_DataEventEventHandler DataEvent;

        /// <summary>
        /// Cleared when a DataEvent is raised, as in OPOS; a swipe while it is false is lost.
        /// </summary>
        public bool DataEventEnabled { get; set; }

        /// <summary>
        /// When true, a swipe fills AccountNumber, ExpirationDate, FirstName and Surname from track 1.
        /// </summary>
        public bool DecodeData { get; set; }

        public string Track1Data { get; private set; }
        public string Track2Data { get; private set; }
        public string Track3Data { get; private set; }
        public string Track4Data { get; private set; }
        public string AccountNumber { get; private set; }
        public string ExpirationDate { get; private set; }
        public string FirstName { get; private set; }
        public string Surname { get; private set; }

        /// <summary>
        /// The stand-in writes no card; only the result code is given.
        /// </summary>
        public int WriteTracks(string[] data, int timeout)
        {
            return DeviceEnabled ? Constants.OPOS_SUCCESS : OPOS_E_DISABLED;
        }

        /// <summary>
        /// Plays a card swiped through the named reader: every enabled control object with data
        /// events on takes the tracks and raises DataEvent. Track 1 is read in the bank card format
        /// "%B(account)^(surname)/(first name)^(YYMM)...?".
        /// </summary>
        public static void Swipe(string deviceName, string track1, string track2, string track3, string track4)
        {
            foreach (OPOSMSR msr in EnabledDevices<OPOSMSR>(deviceName))
            {
                if (!msr.DataEventEnabled)
                    continue;
                msr.Track1Data = track1 ?? "";
                msr.Track2Data = track2 ?? "";
                msr.Track3Data = track3 ?? "";
                msr.Track4Data = track4 ?? "";
                string[] fields = msr.Track1Data.TrimStart('%').TrimEnd('?').Split('^');
                bool decode = msr.DecodeData && fields.Length == 3 && fields[0].StartsWith("B", System.StringComparison.Ordinal);
                string[] name = decode ? fields[1].Split('/') : new string[0];
                msr.AccountNumber = decode ? fields[0].Substring(1) : "";
                msr.Surname = decode ? name[0].Trim() : "";
                msr.FirstName = decode && name.Length > 1 ? name[1].Trim() : "";
                msr.ExpirationDate = decode && fields[2].Length >= 4 ? fields[2].Substring(0, 4) : "";
                msr.DataEventEnabled = false;
                if (msr.DataEvent != null)
                    msr.DataEvent(0);
            }
        }
    }
}
