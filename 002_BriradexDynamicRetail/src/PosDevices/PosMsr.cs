using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using POS.Devices;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// Wraps one OPOS magnetic stripe reader and raises the card data to the session that
    /// registered last.
    /// </summary>
    public class PosMsr
    {
        public event EventHandler<ReadTracksEventArgs> ReadTracks;
        public event EventHandler<ReadDataEventArgs> ReadData; 

        #region // Private Members

        /// <summary>
        /// Static, so every PosMsr instance shares one device object and reopening from any
        /// instance closes the other's claim.
        /// </summary>
        private static OPOSMSR Msr;        
        /// <summary>
        /// Session ids in registration order; a read always goes to the last entry, so the most
        /// recent session takes the card.
        /// </summary>
        private static readonly ArrayList RegisteredSessions = new ArrayList(3);
        #endregion

        #region // Public Methods 
        private string _DeviceName = "";
        public string LastErrorText { get; private set; }
        public bool OpenDevice(string deviceName)
        {
            try
            {
                if (Msr == null)
                {                    
                    Msr = new OPOSMSR();
                }
                else
                {
                    // Releasing and closing before reopening lets the shared device be opened
                    // again; a COM object that is already gone throws here and is replaced.
                    try
                    {
                        if (Msr.Claimed) Msr.ReleaseDevice();
                        Msr.Close();
                    }
                    catch (InvalidComObjectException )
                    {
                        Msr = new OPOSMSR();
                    }
                }
                // Removed first so that reopening does not attach the handler twice.
                Msr.DataEvent -= Msr_DataEvent;
                Msr.DataEvent += Msr_DataEvent;
                int resultCode = Msr.Open(deviceName);
                // Claim waits up to 100 ms; a failed open or claim throws and OpenDevice returns
                // false with the message in LastErrorText.
                if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
                    resultCode = Msr.ClaimDevice(100);
                if (resultCode != POS.Devices.Constants.OPOS_SUCCESS)
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                      Properties.Resources.ErrorOpeningDevice,
                                                                      deviceName));
                Msr.DeviceEnabled = true;
                Msr.DataEventEnabled = true;
                Msr.DataEventEnabled = true;
                Msr.DecodeData = true;
                Msr.DataEventEnabled = true;
                
            }
            catch (Exception ex)
            {
                General.ShowMessage(ex);
                LastErrorText = ex.Message;
                return false;
            }
            
            // Set only after a full open; an empty name makes WriteTracks, the data handler and
            // Unregister do nothing.
            _DeviceName = deviceName;
            return true;
        }

        public bool WriteTracks(string track1, string track2, string track3, string track4, int timeOut)
        {
            if (!string.IsNullOrEmpty(_DeviceName))
            {
                // Null tracks become empty strings so the array passed to the device never holds
                // null.
                if (string.IsNullOrEmpty(track1)) track1 = string.Empty;
                if (string.IsNullOrEmpty(track2)) track2 = string.Empty;
                if (string.IsNullOrEmpty(track3)) track3 = string.Empty;
                if (string.IsNullOrEmpty(track4)) track4 = string.Empty;
                try
                {
                    Msr.WriteTracks(new string[] { track1, track2, track3, track4 }, timeOut);
                    return true;
                }
                catch (Exception ex)
                {
                    General.ShowMessage(ex);
                    LastErrorText = ex.Message;
                    return false;
                }
            }
            return false;
        }


        #endregion

        #region // Events

        /// <summary>
        /// Runs for every card read; with no registered session the data is dropped, yet reading is
        /// still re-armed below.
        /// </summary>
        private void Msr_DataEvent(int Status)
        {
            int sessionId = 0;
            if (string.IsNullOrEmpty(_DeviceName)) // don't do anything
            {}
            else
            {
                if (RegisteredSessions.Count > 0)
                {
                    // The list holds boxed ints, so this cast fails if anything else was added.
                    sessionId = (int)RegisteredSessions[RegisteredSessions.Count - 1];
                    try
                    {
                        if (ReadTracks != null)
                        {
                            ReadTracks(Msr,
                                       new ReadTracksEventArgs(sessionId,
                                                               Msr.Track1Data,
                                                               Msr.Track2Data,
                                                               Msr.Track3Data,
                                                               Msr.Track4Data));
                        }
                    }
                    catch (NullReferenceException ex) { LastErrorText = ex.Message; }
                    // The two events are raised independently, so a failure in the first does not
                    // stop the second.
                    try
                    {
                        if (ReadData != null)
                        {
                            ReadData(Msr,
                                     new ReadDataEventArgs(sessionId,
                                                           Msr.AccountNumber,
                                                           Msr.ExpirationDate,
                                                           Msr.FirstName,
                                                           Msr.Surname));

                        }
                    }
                    catch (NullReferenceException ex) { LastErrorText = ex.Message; }
                }
            }
            // The device turns off data events after each one it delivers; without this line only
            // the first card would be read.
            Msr.DataEventEnabled = true;
        }

        /// <summary>
        /// A session that registers again moves to the end and so takes the card data.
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
            if (string.IsNullOrEmpty(_DeviceName)) // don't do anything
            {}
            else
            {
                if (RegisteredSessions.Contains(sessionId))
                {
                    RegisteredSessions.Remove(sessionId);
                }
            }
        }
        #endregion
    }
}
