using System;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;

namespace Briradex.DynamicRetail.PosDevices
{
    public class PosExplorer
    {
        PosDeviceCollection devices = new PosDeviceCollection();
        /// <summary>
        /// Clears and refills the same collection each call, so a collection returned earlier
        /// changes too.
        /// </summary>
        public PosDeviceCollection GetDevices(string deviceType)
        {
            devices.Clear();
            // Each subkey under the device type's OPOS key is taken as one installed device name;
            // a missing key yields an empty collection.
            RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\OLEforRetail\ServiceOPOS\" + deviceType);
            if (rootKey != null)
            {
                string[] subKeyNames = rootKey.GetSubKeyNames();
                foreach (string subKeyName in subKeyNames)
                    devices.Add(new PosDevice(deviceType, subKeyName));
                rootKey.Close();
            }
            return devices;
        }
    }

    public class PosDevice 
    {
        private string _DeviceClass;
        public string DeviceClass
        {
            get
            {
                return _DeviceClass;
            }
            set 
            {
                _DeviceClass = value;
            }
        }

        private string _ServiceObjectName;
        public string ServiceObjectName
        {
            get
            {
                return _ServiceObjectName;
            }
            set
            {
                _ServiceObjectName = value;
            }
        }

        public PosDevice()
        {
        }

        public PosDevice(string deviceClass, string serviceObjectName)
        {
            _DeviceClass = deviceClass;
            _ServiceObjectName = serviceObjectName;
        }
    }
    public class PosDeviceCollection : System.Collections.ObjectModel.Collection<PosDevice>
    {
        /// <summary>
        /// Case-insensitive match on ServiceObjectName; a null deviceName throws only when the
        /// collection is not empty.
        /// </summary>
        public bool ContainsDeviceName(string deviceName)
        {
            if (Count > 0)
            {
                foreach (PosDevice d in this)
                {
                    if (d.ServiceObjectName.ToUpperInvariant() == deviceName.ToUpperInvariant())
                        return true;
                }
            }
            return false;
        }
    }
}
