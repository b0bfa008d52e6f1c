// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System;
using System.Collections.Generic;

namespace POS.Devices
{
    /// <summary>
    /// A pole display of two rows of 20 columns, kept by device name; Rows reads them back.
    /// </summary>
    public class OPOSLineDisplay : OPOSDevice
    {
        private const int Columns = 20;

        private static readonly Dictionary<string, string[]> Screens = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public OPOSLineDisplay()
            : base("LineDisplay")
        {
        }

        public int DeviceRows { get { return 2; } }

        /// <summary>
        /// Writes over the row from the column on; text past the last column is lost. The
        /// attribute (blinking) is not shown.
        /// </summary>
        public int DisplayTextAt(int row, int column, string data, int attribute)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            if (row < 0 || row >= DeviceRows || column < 0 || column >= Columns)
                return OPOS_E_ILLEGAL;
            string[] rows = Rows(DeviceName);
            char[] line = rows[row].ToCharArray();
            for (int i = 0; i < data.Length && column + i < Columns; i++)
                line[column + i] = data[i];
            rows[row] = new string(line);
            return Constants.OPOS_SUCCESS;
        }

        public int ClearText()
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            string[] rows = Rows(DeviceName);
            for (int i = 0; i < rows.Length; i++)
                rows[i] = new string(' ', Columns);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Read-back: the rows the named display shows, each 20 characters wide.
        /// </summary>
        public static string[] Rows(string deviceName)
        {
            string[] rows;
            if (!Screens.TryGetValue(deviceName, out rows))
            {
                Screens[deviceName] = rows = new string[] { new string(' ', Columns), new string(' ', Columns) };
            }
            return rows;
        }
    }
}
