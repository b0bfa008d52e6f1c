using System;

namespace Briradex.DynamicRetail.PosDevices
{
    /// <summary>
    /// Data read or entered for a session, such as a smart card's data or a scanned text.
    /// </summary>
    [Serializable]
    public class DataReceivedEventArgs : SessionEventArgs
    {
        public string Data { get; private set; }

        public DataReceivedEventArgs(int sessionId, string data)
            : base(sessionId)
        {
            this.Data = data;
        }
    }
}
