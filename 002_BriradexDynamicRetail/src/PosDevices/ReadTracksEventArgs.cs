using System;
namespace Briradex.DynamicRetail.PosDevices
{
	/// <summary>
	/// Serializable so the arguments can pass to the host; track values are stored as given,
	/// including null.
	/// </summary>
	[Serializable]
	public class ReadTracksEventArgs : SessionEventArgs
	{
		public string Track1
		{
			get;
			private set;
		}
		public string Track2
		{
			get;
			private set;
		}
        public string Track3
        {
            get;
            private set;
        }
        public string Track4
        {
            get;
            private set;
        }
        public ReadTracksEventArgs(int sessionId, string track1, string track2, string track3, string track4)
            : base(sessionId)
        {
            this.Track1 = track1;
            this.Track2 = track2;
            this.Track3 = track3;
            this.Track4 = track4;
        }
    }
}
