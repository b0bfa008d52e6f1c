// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System;
using System.Collections.Generic;

namespace POS.Devices
{
    /// <summary>
    /// A smart card reader/writer; the card's data is kept by device name. InsertCard plays a card
    /// put in, ReadData reads the card and WriteData stores onto it.
    /// </summary>
    public class OPOSSmartCardRW : OPOSDevice
    {
        private static readonly Dictionary<string, string> Cards = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public OPOSSmartCardRW()
            : base("SmartCardRW")
        {
        }

        public event _IOPOSSmartCardRWEvents_DataEventEventHandler DataEvent;

        /// <summary>
        /// Cleared when a DataEvent is raised, as in OPOS; a card put in while it is false raises
        /// no event.
        /// </summary>
        public bool DataEventEnabled { get; set; }

        /// <summary>
        /// Gives the whole card's data and its length, whatever the action.
        /// </summary>
        public int ReadData(int action, ref int count, ref string data)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            if (!Cards.TryGetValue(DeviceName, out data))
                data = "";
            count = data.Length;
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Stores the first count characters of data as the card's data, whatever the action.
        /// </summary>
        public int WriteData(int action, int count, string data)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            if (count < 0 || count > data.Length)
                return OPOS_E_ILLEGAL;
            Cards[DeviceName] = data.Substring(0, count);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Plays a card holding data put into the named reader; every enabled control object with
        /// data events on raises DataEvent.
        /// </summary>
        public static void InsertCard(string deviceName, string data)
        {
            Cards[deviceName] = data;
            foreach (OPOSSmartCardRW reader in EnabledDevices<OPOSSmartCardRW>(deviceName))
            {
                if (!reader.DataEventEnabled)
                    continue;
                reader.DataEventEnabled = false;
                if (reader.DataEvent != null)
                    reader.DataEvent(0);
            }
        }
    }
}
