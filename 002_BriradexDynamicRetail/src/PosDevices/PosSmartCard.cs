using System;
using System.Collections;


namespace Briradex.DynamicRetail.PosDevices
{
    public class PosSmartCard
    {
        public event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        private string _DeviceName;

        /// <summary>
        /// The OPOS control is static, so every PosSmartCard instance in the process drives the
        /// same reader and the last OpenDevice wins.
        /// </summary>
        private static POS.Devices.OPOSSmartCardRW smartCard;
        public static POS.Devices.OPOSSmartCardRW SmartCard
        {
            get { return PosSmartCard.smartCard; }
            private set { PosSmartCard.smartCard = value; }
        }

        private string lastErrorText;
        public string LastErrorText
        {
            get { return lastErrorText; }
            private set { lastErrorText = value; }
        }

        /// <summary>
        /// Shared by all instances; the most recently added session id receives card data.
        /// </summary>
        private static ArrayList RegisteredSessions = new ArrayList(3);

        public PosSmartCard()
		{
		}

        public bool OpenDevice(string deviceName)
        {
            try
            {
                // On reopen, any claim is released and the device closed before opening again; a
                // COM object that no longer exists is replaced by a new instance instead.
                if (SmartCard == null)
                    SmartCard = new POS.Devices.OPOSSmartCardRW();
                else
                {
                    try
                    {
                        if (SmartCard.Claimed)
                            SmartCard.ReleaseDevice();
                        SmartCard.Close();
                    }
                    catch (System.Runtime.InteropServices.InvalidComObjectException)
                    {
                        SmartCard = new POS.Devices.OPOSSmartCardRW();
                    }
                }
                // Removed first so that reopening does not attach the handler twice.
                SmartCard.DataEvent -= SmartCard_DataEvent;
                SmartCard.DataEvent += SmartCard_DataEvent;
                // Open, claim, enable and then arm data events; any failure stops here, records
                // the message and leaves _DeviceName unchanged.
                int resultCode = SmartCard.Open(deviceName);
                // Waits up to 100 ms for exclusive access before ClaimDevice fails.
                if (resultCode == POS.Devices.Constants.OPOS_SUCCESS)
                    resultCode = SmartCard.ClaimDevice(100);
                if (resultCode != POS.Devices.Constants.OPOS_SUCCESS)
                    throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                                      Properties.Resources.ErrorOpeningDevice,
                                                                      deviceName));
                SmartCard.DeviceEnabled = true;

                SmartCard.DataEventEnabled = true;
            }
            catch (Exception ex)
            {
                LastErrorText = ex.Message;
                return false;
            }
            _DeviceName = deviceName;
            return true;
        }

        public bool WriteData(string data)
        {
            // Writing is refused until a successful OpenDevice has set _DeviceName, and for empty
            // data.
            if (!string.IsNullOrEmpty(_DeviceName) && !string.IsNullOrEmpty(data))
            {
                try
                {
                    SmartCard.WriteData(21, data.Length, data);
                    return true;
                }
                catch (Exception ex)
                {
                    LastErrorText = ex.Message;
                    return false;
                }
            }
            else return false;
        }

        private void SmartCard_DataEvent(int Status)
        {
            string data = string.Empty;
            int count = 0;
            // The second argument receives a count that is not used; only the read text is passed
            // on.
            SmartCard.ReadData(11, ref count, ref data);

            int sessionId = 0;

            if (RegisteredSessions.Count > 0)
            {

                // Only the last registered session is notified; with no sessions the data is read
                // and dropped.
                sessionId = (int)RegisteredSessions[RegisteredSessions.Count - 1];

                if (DataReceivedEvent != null)
                {
                    try
                    {
                        DataReceivedEvent(this, new DataReceivedEventArgs(sessionId, data));
                    }
                    catch (NullReferenceException)
                    {
                        // DO NOTHING
                    }
                }
            }
            // OPOS disables data events after each delivery, so they are re-armed here to get the
            // next card.
            SmartCard.DataEventEnabled = true;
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
            if (!string.IsNullOrEmpty(_DeviceName))
            {
                if (RegisteredSessions.Contains(sessionId))
                    RegisteredSessions.Remove(sessionId);
            }
        }
    }
}
