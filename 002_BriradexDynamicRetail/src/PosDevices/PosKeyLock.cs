using System;
using System.Collections;

namespace Briradex.DynamicRetail.PosDevices
{
    [Serializable]
    public class SessionEventArgs : EventArgs
    {
        private int _sessionId;
        public int SessionId
        {
            get { return _sessionId; }
            private set { _sessionId = value; }
        }
        public SessionEventArgs(int sessionId)
        {
            SessionId = sessionId;
        }

    }

    [Serializable]
    public class KeyPositionChangedEventArgs : SessionEventArgs
    {
        private int _KeyPosition;
        /// <summary>
        /// The property name is spelled KeyPostion; callers bind to it as it stands.
        /// </summary>
        public int KeyPostion
        {
            get { return _KeyPosition; }
            private set { _KeyPosition = value; }
        }
        public KeyPositionChangedEventArgs(int sessionId, int keyPosition)
            :base(sessionId)
        {
            KeyPostion = keyPosition;
        }
    }

    public class PosKeyLock
    {
        public event EventHandler<KeyPositionChangedEventArgs> KeyPositionChanged;

        private string _DeviceName = "";
        /// <summary>
        /// Static, like RegisteredSessions, so all PosKeyLock instances share one keylock.
        /// </summary>
        private static POS.Devices.OPOSKeylock KeyLock;
        private static ArrayList RegisteredSessions = new ArrayList(3);

        public PosKeyLock()
        {

        }
        public bool OpenDevice(string deviceName)
        {
            // Set before opening, so it stays set even when Open or ClaimDevice fails.
            _DeviceName = deviceName;
            if (KeyLock == null)
                KeyLock = new POS.Devices.OPOSKeylock();
            else
            {
                try
                {
                    if (KeyLock.Claimed)
                        KeyLock.ReleaseDevice();
                    KeyLock.Close();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                    KeyLock = new POS.Devices.OPOSKeylock();
                }
            }
            // Removed first so that reopening does not attach the handler twice.
            KeyLock.StatusUpdateEvent -= KeyLock_StatusUpdateEvent;
            KeyLock.StatusUpdateEvent += KeyLock_StatusUpdateEvent;
            // Unlike the smart card, failure is reported by OPOS result codes rather than
            // exceptions; 0 means success.
            int resultCode = KeyLock.Open(deviceName);
            if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
            {
                resultCode = KeyLock.ClaimDevice(100);
                // Enabled even if the claim failed; the return value still reports that failure.
                KeyLock.DeviceEnabled = true;
            }
            return resultCode == POS.Devices.Constants.OPOS_SUCCESS;
        }

        /// <summary>
        /// Returns -1 when no device name has been given or no keylock exists.
        /// </summary>
        public int Position
        {
            get
            {
                if (!string.IsNullOrEmpty(_DeviceName))
                {
                    if (KeyLock != null)
                        return KeyLock.KeyPosition;
                }
                return -1;
            }
        }

        public bool IsElectronic
        {
            get
            {
                // Assumes OpenDevice created KeyLock; CapKeylockType 2 is treated as an electronic
                // key lock.
                if (!string.IsNullOrEmpty(_DeviceName))
                    return KeyLock.CapKeylockType == 2; // electronic
                else
                    return false;
            }
        }

        public string ElectronicKeyValue
        {

            get
            {
                if (IsElectronic)
                {
                    // Disabling and re-enabling the device before reading ElectronicKeyValue.
                    KeyLock.DeviceEnabled = false;
                    KeyLock.DeviceEnabled = true;
                    return KeyLock.ElectronicKeyValue;
                }
                else
                    return "";
            }
        }

        private void KeyLock_StatusUpdateEvent(int Data)
        {
            if (KeyPositionChanged != null)
            {
                int sessionId = 0;
                if (RegisteredSessions.Count > 0)
                {
                    // Only the most recently registered session hears key position changes, and no
                    // event is raised when none are registered.
                    sessionId = (int)RegisteredSessions[RegisteredSessions.Count - 1];
                    try
                    {
                        // The sender is null; handlers must use SessionId in the arguments to find
                        // the caller.
                        KeyPositionChanged(null, new KeyPositionChangedEventArgs(sessionId, Position));
                    }
                    catch (NullReferenceException)
                    {
                        //DO NOTHING
                    }
                }
            }
        }
        /// <summary>
        /// A session that registers again moves to the end and so hears the key position changes.
        /// </summary>
        public void Register(int sessionId)
        {
            if (!string.IsNullOrEmpty(_DeviceName))
            {
                RegisteredSessions.Remove(sessionId);
                RegisteredSessions.Add(sessionId);
            }
        }

        public void Unregister(int sessionId)
        {
            if (!string.IsNullOrEmpty(_DeviceName))
            {
                if (RegisteredSessions.Contains(sessionId))
                    RegisteredSessions.Remove(sessionId);
            }
        }
    }
}
