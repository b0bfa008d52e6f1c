// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System;
using System.Collections.Generic;

namespace POS.Devices
{
    /// <summary>
    /// A standard (not electronic) keylock, kept by device name; TurnKey plays the key being turned.
    /// Positions are 1 locked (the start), 2 normal and 3 supervisor.
    /// </summary>
    public class OPOSKeylock : OPOSDevice
    {
        private static readonly Dictionary<string, int> Positions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public OPOSKeylock()
            : base("Keylock")
        {
        }

        public event _IOPOSKeylockEvents_StatusUpdateEventEventHandler StatusUpdateEvent;

        public int KeyPosition
        {
            get
            {
                int position;
                return Positions.TryGetValue(DeviceName ?? "", out position) ? position : 1;
            }
        }

        /// <summary>
        /// 1, a standard keylock.
        /// </summary>
        public int CapKeylockType { get { return 1; } }

        public string ElectronicKeyValue { get { return ""; } }

        /// <summary>
        /// Plays the named keylock's key being turned; every enabled control object raises
        /// StatusUpdateEvent with the new position.
        /// </summary>
        public static void TurnKey(string deviceName, int position)
        {
            Positions[deviceName] = position;
            foreach (OPOSKeylock keylock in EnabledDevices<OPOSKeylock>(deviceName))
            {
                if (keylock.StatusUpdateEvent != null)
                    keylock.StatusUpdateEvent(position);
            }
        }
    }
}
