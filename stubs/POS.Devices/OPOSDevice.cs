// Device stand-in for the OPOS control objects (POS.Devices): not OPOS itself, only the members that
// Briradex.DynamicRetail uses, so that its device wrappers build and run without OPOS and hardware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace POS.Devices
{
    /// <summary>
    /// OPOS result codes.
    /// </summary>
    public static class Constants
    {
        public const int OPOS_SUCCESS = 0;
    }

    /// <summary>
    /// What the control objects share: Open, ClaimDevice, DeviceEnabled, ReleaseDevice and Close,
    /// answered with OPOS result codes. A device exists when its name is a subkey of
    /// HKLM\SOFTWARE\OLEforRetail\ServiceOPOS\(device class), where OPOS service objects are
    /// registered. What a device holds itself (paper, drawer, rows, key, card) is kept by its name,
    /// so every control object opened on that name sees it.
    /// </summary>
    public abstract class OPOSDevice
    {
        protected const int OPOS_E_CLOSED = 101;
        protected const int OPOS_E_NOTCLAIMED = 103;
        protected const int OPOS_E_DISABLED = 105;
        protected const int OPOS_E_ILLEGAL = 106;
        protected const int OPOS_E_NOEXIST = 109;

        /// <summary>
        /// The control objects that are open, so that a device's own calls (a swipe, a key turn, a
        /// card) reach every object opened on its name.
        /// </summary>
        private static readonly List<OPOSDevice> OpenDevices = new List<OPOSDevice>();

        private readonly string deviceClass;
        private bool deviceEnabled;

        protected OPOSDevice(string deviceClass)
        {
            this.deviceClass = deviceClass;
        }

        /// <summary>
        /// The name given to the last Open, also when it failed; kept after Close.
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// 1 (closed) or 2 (idle).
        /// </summary>
        public int State { get; private set; } = 1;

        public bool Claimed { get; private set; }

        /// <summary>
        /// Only a claimed device can be enabled or disabled; otherwise the value stays as it is.
        /// </summary>
        public bool DeviceEnabled
        {
            get { return deviceEnabled; }
            set { if (Claimed) deviceEnabled = value; }
        }

        public int Open(string deviceName)
        {
            if (State != 1)
                return OPOS_E_ILLEGAL;
            DeviceName = deviceName;
            if (string.IsNullOrEmpty(deviceName))
                return OPOS_E_NOEXIST;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\OLEforRetail\ServiceOPOS\" + deviceClass + @"\" + deviceName))
            {
                if (key == null)
                    return OPOS_E_NOEXIST;
            }
            State = 2;
            lock (OpenDevices)
                OpenDevices.Add(this);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Unlike OPOS, which answers OPOS_E_CLOSED, claiming a device that is not open throws, so
        /// that a caller that does not check Open's result learns there that the device is missing.
        /// </summary>
        public int ClaimDevice(int timeout)
        {
            if (State == 1)
                throw new COMException(string.Format(CultureInfo.InvariantCulture, "{0} device '{1}' is not open.", deviceClass, DeviceName));
            Claimed = true;
            return Constants.OPOS_SUCCESS;
        }

        public int ReleaseDevice()
        {
            if (!Claimed)
                return OPOS_E_NOTCLAIMED;
            Claimed = deviceEnabled = false;
            return Constants.OPOS_SUCCESS;
        }

        public int Close()
        {
            if (State == 1)
                return OPOS_E_CLOSED;
            Claimed = deviceEnabled = false;
            State = 1;
            lock (OpenDevices)
                OpenDevices.Remove(this);
            return Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// The enabled control objects of type T opened on deviceName.
        /// </summary>
        protected static List<T> EnabledDevices<T>(string deviceName) where T : OPOSDevice
        {
            lock (OpenDevices)
                return OpenDevices.FindAll(d => d is T && d.DeviceEnabled && string.Equals(d.DeviceName, deviceName, StringComparison.OrdinalIgnoreCase)).ConvertAll(d => (T)d);
        }
    }
}
