// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System;
using System.Collections.Generic;
using System.Threading;

namespace POS.Devices
{
    /// <summary>
    /// A cash drawer: OpenDrawer opens it, and it stays open until CloseDrawer plays someone
    /// pushing it shut.
    /// </summary>
    public class OPOSCashDrawer : OPOSDevice
    {
        /// <summary>
        /// The names of the drawers that stand open.
        /// </summary>
        private static readonly HashSet<string> OpenDrawers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public OPOSCashDrawer()
            : base("CashDrawer")
        {
        }

        public bool DrawerOpened
        {
            get
            {
                lock (OpenDrawers)
                    return OpenDrawers.Contains(DeviceName ?? "");
            }
        }

        public int OpenDrawer()
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            lock (OpenDrawers)
                OpenDrawers.Add(DeviceName);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Returns once the drawer is closed; the stand-in does not beep.
        /// </summary>
        public int WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay)
        {
            if (!DeviceEnabled)
                return OPOS_E_DISABLED;
            while (DrawerOpened)
                Thread.Sleep(100);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Plays the named drawer being pushed shut.
        /// </summary>
        public static void CloseDrawer(string deviceName)
        {
            lock (OpenDrawers)
                OpenDrawers.Remove(deviceName);
        }
    }
}
