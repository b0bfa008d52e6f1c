using Briradex.DynamicRetail.Properties;
using System;
using System.Windows.Forms;
using POS.Devices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using System.Timers;

namespace Briradex.DynamicRetail.PosDevices {
    public class PosCashDrawer {
        const int OPOS_SUCCESS = 0;
        private string _DeviceName = "";
        /// <summary>
        /// Static, so all PosCashDrawer instances share one OPOS object; opening a device through
        /// one instance affects the others.
        /// </summary>
        static OPOSCashDrawer CashDrawer;
        string _lastErrorText;
        public string LastErrorText { get { return _lastErrorText; } private set { _lastErrorText = value; } }
        static ThreadStart closeThread;
        public PosCashDrawer() {
        }
        /// <summary>
        /// Trial open: releases and closes any earlier session, then opens, claims, enables and
        /// closes again. Returns true only if the whole sequence succeeds. A COM object detached
        /// from its wrapper is replaced.
        /// </summary>
        public bool OpenDevice(string deviceName) {
            _DeviceName = deviceName;
            if (CashDrawer == null)
                CashDrawer = new OPOSCashDrawer();
            else {
                try {
                    if (CashDrawer.Claimed)
                        CashDrawer.ReleaseDevice();
                    CashDrawer.Close();
                }
                catch (InvalidComObjectException) {
                    CashDrawer = new OPOSCashDrawer();
                }
            }

            // OpenCashDrawer opens the device itself; a device already open refuses a second Open.
            if (OpenCashDrawer())
                if (CloseDevice()) return true;
            return false;
        }
        private bool OpenCashDrawer() {
            int resultCode = CashDrawer.Open(_DeviceName);
            if (resultCode == OPOS_SUCCESS) {
                // Function: ClaimDevice
                resultCode = CashDrawer.ClaimDevice(1000);
                if (resultCode == OPOS_SUCCESS) {
                    // Function: DeviceEnabled
                    CashDrawer.DeviceEnabled = true;
                }
                else {
                    CashDrawer.Close();
                    return false;
                }
            }
            else
                return false;
            return CashDrawer.Claimed && CashDrawer.DeviceEnabled;

        }
        public bool CloseDevice() {
            // Steps run in the reverse order of opening: disable, release, close. No device name
            // or no object means nothing to close, reported as true.
            if (!string.IsNullOrEmpty(_DeviceName))
                if (CashDrawer != null) {
                    try {
                        // Function: DeviceEnabled
                        if (CashDrawer.DeviceEnabled)
                            CashDrawer.DeviceEnabled = false;
                        // Function: ReleaseDevice
                        if (CashDrawer.Claimed)
                            CashDrawer.ReleaseDevice();
                        // Function: Close
                        CashDrawer.Close();
                    }
                    catch (Exception ex) {
                        LastErrorText = ex.Message;
                        return false;
                    }
                }
            return true;
        }
        /// <summary>
        /// Each step runs only if the previous one returned OPOS_SUCCESS; when one fails, the
        /// device is closed again and false is returned. The device is fully closed before waiting,
        /// because WaitForDrawerClosed opens and claims it again.
        /// </summary>
        public bool KickOut(bool waitForDrawerClosed) {
            int resultCode = CashDrawer.Open(_DeviceName);
            if (resultCode == OPOS_SUCCESS) {
                // Function: ClaimDevice
                resultCode = CashDrawer.ClaimDevice(1000);
                if (resultCode == OPOS_SUCCESS) {
                    // Function: DeviceEnabled
                    CashDrawer.DeviceEnabled = true;
                    // Function: OpenDrawer
                    resultCode = CashDrawer.OpenDrawer();
                    if (resultCode == OPOS_SUCCESS) {
                        // Function: DeviceEnabled
                        CashDrawer.DeviceEnabled = false;
                        // Function: ReleaseDevice
                        resultCode = CashDrawer.ReleaseDevice();
                        if (resultCode == OPOS_SUCCESS) {
                            // Function: Close
                            resultCode = CashDrawer.Close();
                            if (resultCode == OPOS_SUCCESS) {
                                if (waitForDrawerClosed)
                                    WaitForDrawerClosed();
                            }
                        }
                    }
                }
            }
            if (resultCode == OPOS_SUCCESS)
                return true;
            CloseDevice();
            return false;
        }

        public bool WaitForDrawerClosed()
        {
            OpenCashDrawer();
            try
            { 
                // WaitForDrawerClose blocks until the drawer closes, so it runs on its own thread.
                // Per OPOS it beeps at 1500 Hz for 100 ms every 1000 ms once the drawer has been
                // open 10 s.
                var t = new Thread(
                    () => {
                        try {
                        CashDrawer.WaitForDrawerClose(10000, 1500, 100, 1000);
                        } catch (COMException)
                        {
                        }
                    });
                t.Start();
                // Polls the drawer state. DoEvents lets UI events, including re-entrant calls, run
                // between polls, and the native wait sleeps up to 250 ms.
                while (CashDrawer.DrawerOpened == true)
                {
                    Application.DoEvents();
                    NativeMethods.MsgWaitForMultipleObjects(
                        0, IntPtr.Zero, true, 250, 0xff);
                }
            }
            catch (Exception ex)
            {
                CloseDevice();
                LastErrorText = ex.Message;
                return false;
            }
            return CloseDevice();
        }
    }
}
