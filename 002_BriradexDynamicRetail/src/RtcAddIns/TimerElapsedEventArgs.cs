using System;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Provides data for an event raised when a timer elapses.
    /// </summary>
    [Serializable]
    public class TimerElapsedEventArgs : EventArgs
    {
        /// <summary>Gets the timer name.</summary>
        public string TimerName { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="TimerElapsedEventArgs" /> class.</summary>
        /// <param name="timerName">Name of the timer.</param>
        public TimerElapsedEventArgs(string timerName)
        {
            // The name is stored as given, and null or duplicate names are not checked; it can
            // only be set here.
            this.TimerName = timerName;
        }
    }
}
